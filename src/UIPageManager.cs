/*
 * Provides static helpers that find UI pages by name under a named root object, switch the active
 * page, report whether a page is active, and refresh visible pages or hide popups. Page lookup
 * first tries a direct child of the root. It then tries the direct children of each active
 * Transform beneath the root. Refreshing and hiding use FindObjectsOfType over the base page and
 * popup types.
 */
using UnityEngine;

public class UIPageManager : ISingletonDontDestroy<UIPageManager>
{
    [HideInInspector]
	public static GameObject prevPage = null;

	[HideInInspector]
	public static GameObject currentPage = null;

	

	
	/// <summary>
	/// _pageName과 일치하는 GameObject를 활성화 한다.
	/// </summary>
	public static void SetPage(string _pageName)
	{
		GameObject newPage = GetPage(_pageName, "UI_Page");
        
		// Returns early if the page is already active. A missing page still deactivates
		// currentPage, leaving no page active.
		if(newPage != null && newPage.activeSelf == true)
			return;

        if (currentPage != null)
        {
            NGUITools.SetActive(currentPage.gameObject, false);
        }
		
		if(newPage != null)
		{
            NGUITools.SetActive(newPage, true);
		}
	}

	/// <summary>
	/// _pageName과 일치하는 GameObject를 찾아서 반환한다.
	/// </summary>
	public static GameObject GetPage(string _pageName, string _rootPageName)
	{
		GameObject rootPage = GameObject.Find(_rootPageName);

		if(rootPage == null)
			return null;

		// First tries a direct child of the root.
		Transform newPage = rootPage.transform.FindChild(_pageName);

		if(newPage == null)
		{
			// GetComponentsInChildren includes the root and skips inactive objects, so a page
			// whose parent is inactive is not found. The first match in hierarchy order wins, so
			// duplicate names resolve to the earliest one.
			Component[] trans = rootPage.GetComponentsInChildren<Transform>();
			foreach(Transform t in trans)
			{
				newPage = t.FindChild(_pageName);

				if(newPage != null)
					return newPage.gameObject;
			}
		}
		else
			return newPage.gameObject;

		return null;
	}

	/// <summary>
	/// _pageName과 일치하는 currentPage의 컴포넌트에 bool을 확인한다.
	/// </summary>
	public static bool IsCurrentPage(string _pageName)
	{
		// This uses the same search as GetPage, fixed to the UI_Page root, and returns false when
		// no root or page is found.
		GameObject rootPage = GameObject.Find("UI_Page");

		if(rootPage == null)
			return false;

		Transform newPage = rootPage.transform.FindChild(_pageName);

		if(newPage == null)
		{
			Component[] trans = rootPage.GetComponentsInChildren<Transform>();
			foreach(Transform t in trans)
			{
				newPage = t.FindChild(_pageName);

				if(newPage != null)
					return newPage.gameObject.activeSelf;
			}
		}
		else
			return newPage.gameObject.activeSelf ;

		return false;
	}

	/// <summary>
	/// 열려있는 모든 창(Window의 startMenu를 제외한)을 새로고침한다.
	/// </summary>
	public static void RefreshAllShowingWindow()
	{
		// FindObjectsOfType returns only active objects. Pages are refreshed only when IsShow
		// reports them as shown.
		BasePage[] pages = (BasePage[])FindObjectsOfType(typeof(BasePage));

		foreach(BasePage page in pages)
		{
			if(page.IsShow())
			{
				page.RefreshAll();
			}
		}

		BaseTabPage[] tabPages = (BaseTabPage[])FindObjectsOfType(typeof(BaseTabPage));
		
		foreach(BaseTabPage page in tabPages)
		{
			if(page.IsShow())
			{
				page.RefreshAll();
			}
		}

		// Visible popups are hidden rather than refreshed.
		BasePopup[] popups = (BasePopup[])FindObjectsOfType(typeof(BasePopup));
		
		foreach(BasePopup popup in popups)
		{
			if(popup.IsShow())
			{
				popup.Hide();
			}
		}

		// 내부의 모든 페이지를 자동으로 갱신하기 불편해서 따로 재정의.
		if(GuideQuestPage.Instance != null)
			GuideQuestPage.Instance.RefreshAll();
	}

	/// <summary>
	/// 열려있는 모든 팝업(Window의 startMenu를 제외한)을 Hide한다.
	/// </summary>
	public static void HideAllPopup()
	{
		BasePopup[] popups = (BasePopup[])FindObjectsOfType(typeof(BasePopup));
		
		foreach(BasePopup popup in popups)
		{
			if(popup.IsShow())
				popup.Hide();
		}
		// After hiding the popups, the dialog held by the Main singleton is hidden as well.
		ISingletonDontDestroy<Main>.Instance.HidePopupDialog();
	}

	public static AdventurerRequestPage GetAdventurerRequestPage()
	{
		GameObject obj = GetPage("AdventurerRequestPage", "UI_Page");

		if(obj != null)
		{
			return obj.GetComponent<AdventurerRequestPage>();
		}

		return null;
	}

	protected override void OnDestroy()
	{
	}
}
