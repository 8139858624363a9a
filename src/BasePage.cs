/*
 * Base for full UI pages, whose subclasses override OnOpenPage and RefreshAll. Both
 * OpenPageWithBlur coroutines ask BackgroundBlur for a blurred texture at the fixed depth of 0 and
 * wait for the end of the frame. They then hand the texture to a callback or to the page's
 * OnOpenPage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BasePage : MonoBehaviour 
{
	protected const float blurDepth_ = 0f;

	protected virtual void Awake()
	{
	}

    //! 페이지가 다시 열리는 경우. 이 function으로 다시 최신화.
    public virtual void RefreshAll()
    {
        if (GuideQuestPage.Instance != null)
            GuideQuestPage.Instance.OnClosePage();
    }

	public float GetBlurDepth()
	{
		return blurDepth_;
	}

	public bool IsShow()
	{
		return gameObject.activeSelf;
	}

	public virtual void OnOpenPage(Texture blurTexture)
	{

	}

	public delegate void BlurCallBack(Texture tex);

	public IEnumerator OpenPageWithBlur(BlurCallBack func)
	{
		var tex = BackgroundBlur.Instance.CreateBlurImage(blurDepth_);
		yield return new WaitForEndOfFrame();
		func(tex);
	}

	public IEnumerator OpenPageWithBlur(GameObject obj, string className)
	{
		// The component is looked up by type name, and the coroutine ends without blurring if it
		// is missing or is not a BasePage.
		var page = obj.GetComponent(className) as BasePage;

		if (page == null)
			yield break;

		var tex = BackgroundBlur.Instance.CreateBlurImage(blurDepth_);
		yield return new WaitForEndOfFrame();
		page.OnOpenPage(tex);
	}
}
