/*
 * Ranking popup with three tabs: league ranking, high ranking and battle record. It owns the
 * current page number, from 0 to 3, which the two ranking tab pages read through GetPage. Choosing
 * a tab sets the toggles and, outside client-only mode, sends the request for that tab's data. The
 * paging buttons clamp the page and call RefreshAll, which refreshes only the active tab page,
 * updates the page label and resets the scroll position. Each enable returns to page 0 on the
 * ranking tab.
 */
using UnityEngine;

public class ArenaRankingPopup : LobbyPopup
{
	private enum Tab
	{
		Ranking,
		HighRanking,
		Record,
	}

	public ArenaRankingTabPage rankingTabPage;
	public ArenaHighRankingTabPage highRankingTabPage;
	public ArenaRecordTabPage recordTabPage;
	public GameObject pageController;

	public UIToggleEX rankingTab;
	public UIToggleEX highRankingTab;
	public UIToggleEX recordTab;

	public UILabel pageLabel;

	private int page;
	private Tab tab;

	private UIScrollView uiScrollView;

	public static ArenaRankingPopup Instance = null;

	public int GetPage()
	{
		return page;
	}

	private void Awake()
	{
		Instance = this;
		uiScrollView = GetComponentInChildren<UIScrollView>();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		page = 0;
		OnClickRankingTab();
	}

	public override void RefreshAll()
	{
		base.RefreshAll();

		if (tab == Tab.Ranking)
		{
			rankingTabPage.RefreshAll();
		}
		else if (tab == Tab.HighRanking)
		{
			highRankingTabPage.RefreshAll();
		}
		else if (tab == Tab.Record)
		{
			recordTabPage.RefreshAll();
		}

		// The label is one-based, so page 0 shows 1.
		pageLabel.text = (page + 1).ToString();

		uiScrollView.ResetPosition();
	}

	public void OnClickRankingTab()
	{
		tab = Tab.Ranking;
		rankingTab.Set(true);
		highRankingTab.Set(false);
		recordTab.Set(false);

		// Both ranking tabs are paged, so the page controller is shown.
		pageController.SetActive(true);

		if (ClientGlobalDefine.clientOnly == false)
			ArenaManager.SendLeagueRankingInfoReq();
	}

	public void OnClickHighRankingTab()
	{
		tab = Tab.HighRanking;
		rankingTab.Set(false);
		highRankingTab.Set(true);
		recordTab.Set(false);

		pageController.SetActive(true);

		if (ClientGlobalDefine.clientOnly == false)
			ArenaManager.SendHighRankingInfoReq();
	}

	public void OnClickArenaRecordTab()
	{
		tab = Tab.Record;
		rankingTab.Set(false);
		highRankingTab.Set(false);
		recordTab.Set(true);

		// The record tab ignores the page number, so the page controller is hidden.
		pageController.SetActive(false);

		if (ClientGlobalDefine.clientOnly == false)
			ArenaManager.SendRecordInfoReq();
	}

	public void OnClickPrevPage()
	{
		--page;
		if (page < 0)
			page = 0;

		RefreshAll();
	}

	public void OnClickNextPage()
	{
		++page;
		// Paging stops at 3, so with 30 ranks per page at most 120 ranks (4 × 30) can be reached.
		if (page >= 4)
			page = 3;

		RefreshAll();
	}

	public void OnClickFirstPage()
	{
		page = 0;
		RefreshAll();
	}

	public void OnClickLastPage()
	{
		page = 3;
		RefreshAll();
	}
}
