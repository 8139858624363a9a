/*
 * A friends page that shows a blurred background behind itself. On enable it uses its own
 * UITexture if none is assigned and fills it with a new blur image; OnOpenPage instead shows a
 * texture it is given. RefreshAll shows prevPage again and hides this page.
 */
using UnityEngine;

public class FriendPage : RevertiblePage
{
	public UITexture blurTexture_;
	protected override void OnEnable()
	{
		base.OnEnable();

		if (blurTexture_ == null)
		{
			blurTexture_ = this.gameObject.GetComponent<UITexture>();
		}

		blurTexture_.mainTexture = BackgroundBlur.Instance.CreateBlurImage(9f, null);
	}

	public override void ResourceMenuShow()
	{
		// The resource menu is switched to the friend goods group only when one exists.
		if (ResourceMenu.Instance != null)
		{
			ResourceMenu.Instance.SetDisplayType(this, ResourceMenu.GoodsGroup.Friend);
		}
	}
	
	private void OnDisable()
	{
		RenderTexture blurTexture = blurTexture_.mainTexture as RenderTexture;
		if (blurTexture != null) {
		}
	}

	public override void OnOpenPage (Texture blurTexture)
	{
		gameObject.SetActive (true);
		blurTexture_.mainTexture = blurTexture;
	}

	
	public override void RefreshAll()
	{
		base.RefreshAll();
		NGUITools.SetActive(prevPage, true);
		NGUITools.SetActive (gameObject, false);
	}
}
