using UnityEngine;

/// <summary>
/// Put on a camera by MaterialAppear while a model appears: holds the shader that draws the camera's
/// depth for the appear effect, and is destroyed again when the effect ends.
/// </summary>
public class DepthTexture : MonoBehaviour
{
	public Shader cameraDepthShader;
}
