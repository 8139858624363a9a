/*
 * Handles the back button on UI pages. A current page's RevertiblePage goBackEvent takes
 * precedence. Otherwise an open popup is hidden, or else the current page is deactivated and
 * UIPageManager.prevPage is reactivated. Awake stores the most recently awakened instance in the
 * static Instance.
 */
using UnityEngine;

//! UI Page 상에서 뒤로 가기 버튼
public class GoBackButton : MonoBehaviour
{
    public static GoBackButton Instance;
	void Awake()
    {
        Instance = this;
    }


	void OnClick()
	{
        if (enabled == false)
            return;

		if( UIPageManager.currentPage != null )
		{
			RevertiblePage revertiblePage = UIPageManager.currentPage.GetComponent<RevertiblePage>();
			if (revertiblePage != null && revertiblePage.goBackEvent != null)
			{
				revertiblePage.goBackEvent();
				return;
			}
		}
		DoClick();

        // This runs after DoClick, so the popup count and current page it checks are those left
        // after going back.
        if (
                (LobbyPage.PopupStackCount() == 0) && 
                (UIPageManager.currentPage.GetComponent<RevertiblePage>() == null) &&
                (GuideQuestPage.Instance != null)
            )
        {
            GuideQuestPage.Instance.PageCloseOpenPage();
        }
	}

	public void DoClick()
	{
        DoGoBack();
	}

    public void DoClickNoDelay()
    {
        DoGoBack();
    }

    void DoGoBack()
    {
        if (LobbyPage.PopupStackCount() > 0)
        {
            TweenManager popTween = LobbyPage.GetPopupWindow();
            if (popTween) popTween.gameObject.SetActive(false);
            return;
        }

        NGUITools.SetActive(UIPageManager.currentPage, false);
        RevertiblePage back = UIPageManager.prevPage.GetComponent<RevertiblePage>();
        if (back == null)
        {
            NGUITools.SetActive(UIPageManager.prevPage, true);
            return;
        }

        // For a multiAccess page, currentPage is set to that page's own prevPage before the
        // previous page is reactivated.
        if (back.multiAccess)
        {
            UIPageManager.currentPage = back.prevPage;
        }

        NGUITools.SetActive(UIPageManager.prevPage, true);
    }

    public void ReturnBackPage()
    {
        OnClick();
    }
}
