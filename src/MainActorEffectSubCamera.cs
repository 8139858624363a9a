/*
 * Renders this camera into a screen-sized temporary ARGB32 render texture with a 24-bit depth
 * buffer, reassigned as its target every frame and released when the component is destroyed.
 */
using UnityEngine;

public class MainActorEffectSubCamera : MonoBehaviour {

	[HideInInspector]
	public Camera parentCamera;
	private Camera thisCamera;
	private int width;
	private int height;

	[HideInInspector]
	public RenderTexture rt;

	// Use this for initialization
	void Start () {
		thisCamera = GetComponent<Camera>();
		// Screen size is read only once, so later resolution changes don't resize rt.
		width = Screen.width;
		height = Screen.height;

		rt = RenderTexture.GetTemporary(width, height, 24, RenderTextureFormat.ARGB32);
	}
	
	// Update is called once per frame
	void Update () {
		thisCamera.targetTexture = rt;
	}
	
	void OnDestroy()
	{
		RenderTexture.ReleaseTemporary(rt);
	}
}
