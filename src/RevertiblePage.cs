/*
 * Base for pages that remember where they were opened from. Enabling a page sets up the resource
 * bar, records the page as current in UIPageManager, hides its previous page and notifies the
 * guide quest page.
 */
using UnityEngine;

public class RevertiblePage : BasePage
{
	public GameObject prevPage;

	public ClientGlobalDefine.OnEvent goBackEvent;

	public ClientGlobalDefine.OnEvent goToLobbyEvent;

	public bool multiAccess;

	protected virtual void OnEnable()
	{
		ResourceMenuShow();
		OpenWindow();
		if (GuideQuestPage.Instance != null)
		{
			GuideQuestPage.Instance.OnClosePage();
		}
	}

    // 该方法商层会被复写，顶部菜单栏
	public virtual void ResourceMenuShow()
	{
		// Uses the default group; subclasses override this to pick another group.
		if (ResourceMenu.Instance != null)
		{
			ResourceMenu.Instance.SetDisplayType(this);
		}
	}

    // 打开页面逻辑
	public void OpenWindow()
	{
		// A multi-access page takes the caller as its previous page, unless the recorded previous
		// page has this page's name. In that case any other current page is hidden and the
		// configured previous page is restored.
		if (multiAccess)
		{
			if (UIPageManager.prevPage == null)
			{
				UIPageManager.prevPage = prevPage;
			}
			if (base.name != UIPageManager.prevPage.name)
			{
				UIPageManager.prevPage = UIPageManager.currentPage;
				prevPage = UIPageManager.currentPage;
			}
			else
			{
				if (UIPageManager.currentPage.name != base.name)
				{
					UIPageManager.currentPage.SetActive(false);
				}
				UIPageManager.prevPage = prevPage;
			}
		}
		else
		{
			UIPageManager.prevPage = prevPage;
		}
		UIPageManager.currentPage = base.gameObject;
		TweenScale component = GetComponent<TweenScale>();
		if ((bool)component)
		{
			component.ResetToBeginning();
			component.PlayForward();
		}
		if ((bool)prevPage)
		{
			prevPage.SetActive(false);
		}
	}

	public virtual void OnClickOpenPage()
	{
		base.gameObject.SetActive(true);
	}

	public virtual void OnClickClosePage()
	{
		base.gameObject.SetActive(false);
	}
}
