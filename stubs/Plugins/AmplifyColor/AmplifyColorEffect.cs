// Stand-in for Amplify Color (camera color-grading effect): AmplifyColorEffect holds its look-up
// texture and blend amount; nothing is drawn, so they are only state.
using UnityEngine;

public class AmplifyColorEffect : MonoBehaviour
{
	/// <summary>The color look-up table graded toward.</summary>
	public Texture LutTexture;

	/// <summary>How much of the grading is applied (0 none, 1 full).</summary>
	public float BlendAmount = 0f;
}
