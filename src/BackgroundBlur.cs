/*
 * Produces a blurred, downscaled copy of the current screen. CreateBlurImage sizes a temporary
 * render texture and adds a camera that draws nothing of its own. It hands the texture, material
 * and callback to that camera's BackgroundBlurCamera, which fills the texture while the frame
 * renders. A coroutine destroys the camera at the end of that same frame, so each call captures
 * one frame. Awake must run first, since it loads the shader, builds the material and sets the
 * support flag.
 */
using UnityEngine;
using System.Collections;

public class BackgroundBlur : ISingletonDontDestroy<BackgroundBlur>
{ 
	/// <summary>
	/// Returns null when unsupported. Otherwise the caller owns the returned temporary texture and
	/// should release it through DeleteBlurImage.
	/// </summary>
	public RenderTexture CreateBlurImage(float _cameraDepth, ClientGameDefine.CallFunc callBack = null)
	{
		if(!support)
		{
			return null;
		}

		float renderWidth	= Screen.width;
		float renderHeight	= Screen.height;

		// 720p보다 크면 720p급으로 줄인다..
		float aspectRatio	= 720f / renderHeight;
		if(renderHeight > 720f)
		{
			renderWidth		*= aspectRatio;
			renderHeight	*= aspectRatio;
		}

		// Example: a 1920x1080 screen gives a ratio of 0.667, scaling to 1280x720, and dividing by
		// 8 makes a 160x90 texture. Screens 720 or less high are not scaled first.
		width	= (int)renderWidth	/ 8;
		height	= (int)renderHeight	/ 8;
		StartCoroutine(WaitForMakeBlur());

		// A camera from an earlier call in the same frame is reused; otherwise it was destroyed at
		// its frame's end and is created again.
		if (blurCamera == null)
		{
			GameObject newCam = new GameObject("BackgroundBlurCamera", typeof(Camera));

			blurCamera = newCam.AddComponent<BackgroundBlurCamera>();

			blurCam	= newCam.GetComponent<Camera>();
		}

		blurCam.cullingMask			= 0;	// 렌더링 하지마...
		blurCam.depth				= _cameraDepth;
		// Culling and clearing nothing leaves the frame drawn by earlier cameras in place, so the
		// image effect receives that frame as its source; depth decides where in the camera order
		// it is taken.
		blurCam.clearFlags			= CameraClearFlags.Nothing;
		blurCam.backgroundColor		= new Color(0, 0, 0, 1);

		cameraDepth					= _cameraDepth;
		rt							= RenderTexture.GetTemporary(width, height, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Linear);
		rt.DiscardContents();

		rt.wrapMode					= TextureWrapMode.Clamp;

		blurCamera.SetRenderTexture(rt);
		blurCamera.SetMaterial(blurMaterial);
		blurCamera.SetCallBack(callBack);

		return rt;
	}

	public void DeleteBlurImage(RenderTexture _rt)
	{
		RenderTexture.ReleaseTemporary(_rt);
	}

	private bool CheckSupport()
	{
		bool check = true;
		if (!SystemInfo.supportsImageEffects || !SystemInfo.supportsRenderTextures || !SystemInfo.SupportsRenderTextureFormat(RenderTextureFormat.ARGB32) || !blurShader.isSupported)
		{
			check = false;
		}

		return check;
	}

	IEnumerator WaitForMakeBlur()
	{
		yield return new WaitForEndOfFrame();

		if (blurCamera != null)
		{
			Destroy(blurCamera.gameObject);
			blurCamera = null;
		}
	}

    protected override void OnDestroy()
    {
        // Do nothing
    }

    void Awake()
	{
		blurShader		= Shader.Find("Hidden/BackgroundBlur");
		blurMaterial	= new Material(blurShader);
		blurMaterial.hideFlags = HideFlags.HideAndDontSave;
		support = CheckSupport();
	}

	private float	cameraDepth;

	private int		width;
	private int		height;

	private RenderTexture rt;

	private Shader blurShader;
	private BackgroundBlurCamera blurCamera;
	private Camera blurCam;
	private Material blurMaterial;
	private bool support;
}
