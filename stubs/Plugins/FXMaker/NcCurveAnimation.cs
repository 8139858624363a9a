// Stand-in for FX Maker (effect tool kit): NcCurveAnimation, the component that animates an effect
// object along curves. No curve data exists here (the effect prefabs are not present), so it animates
// nothing, and restarting the animation (ResetAnimation) leaves the object as it is.
using UnityEngine;

public class NcCurveAnimation : MonoBehaviour
{
	public void ResetAnimation()
	{
	}
}
