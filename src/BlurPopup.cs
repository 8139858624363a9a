/*
 * Shows a blurred background image in a UI texture while the popup is enabled, getting and
 * releasing render textures through the BackgroundBlur singleton.
 */
using UnityEngine;

public class BlurPopup :MonoBehaviour
{
	protected const float blurDepth_ = 9.0f;
	public UITexture blurTexture;           //블러 텍스처
	public bool alwaysCreateBlur_;          //매번 블러를 생성하냐, (r)텍스처가 null일 경우만 생성하냐

	protected bool quit;

	void Start()
	{
		if(blurTexture)
		{
			blurTexture.width=1380;
			blurTexture.height=820;
		}
	}

	protected virtual void OnEnable()
	{
		// BlurTexture가 없으면 패스
		if (blurTexture == null)
			return;
		
		// With alwaysCreateBlur_ set, every enable makes a new image; otherwise an image kept from
		// an earlier enable is reused.
		if (alwaysCreateBlur_)
		{
			blurTexture.mainTexture = BackgroundBlur.Instance.CreateBlurImage(blurDepth_);
		}
		else if (blurTexture.mainTexture == null)
		{
			blurTexture.mainTexture = BackgroundBlur.Instance.CreateBlurImage(blurDepth_);
		}
	}

	protected virtual void OnDisable()
	{
		// BlurTexture가 없으면 패스
		if (blurTexture == null)
			return;

		// 매번 생성이 아닐경우
		if (alwaysCreateBlur_ == false)
		{
			// In reuse mode a live image is kept across disable, so ClearBlur runs here only when
			// nothing is assigned.
			if (blurTexture.mainTexture != null)
				return;
		}

		ClearBlur();
	}
	
	public virtual void ClearBlur()
	{
		if (quit == true)
			return;

		// RenderComponent가 없으면 패스
		if (blurTexture.mainTexture == null)
			return;

		// Only an exact RenderTexture is released; other texture types stay assigned.
		if (blurTexture.mainTexture.GetType().Equals(typeof(RenderTexture)))
		{
			RenderTexture rt = (RenderTexture)blurTexture.mainTexture;
			if (rt != null)
			{
				BackgroundBlur.Instance.DeleteBlurImage(rt);
				blurTexture.mainTexture = null;
			}
		}
	}

	void OnApplicationQuit()
	{
		quit = true;
	}
}
