/*
 * Fills a 30-slot scroll list with one page of ArenaManager's league ranking list, using the page
 * number held by the linked ArenaRankingPopup. RefreshAll runs on each enable and whenever the
 * popup refreshes.
 */
using UnityEngine;

public class ArenaRankingTabPage : BaseTabPage
{
	public ArenaRankingPopup rankingPopup;

	private UIScrollView uiScrollView;
	private DynamicScrollViewList dynamicScrollList;

	private void Awake()
	{
		uiScrollView = GetComponentInChildren<UIScrollView>();
		dynamicScrollList = GetComponentInChildren<DynamicScrollViewList>();
	}

	private void OnEnable()
	{
		RefreshAll();
	}

	public override void RefreshAll()
	{
		base.RefreshAll();

		var infoList = ArenaManager.GetLeagueRankingInfoList();
		// When there is no data, the slots keep whatever they showed last.
		if (infoList == null || infoList.Count == 0)
			return;

		var page = rankingPopup.GetPage();

		if (dynamicScrollList.items.Count == 0 && dynamicScrollList.itemCount != 30)
			dynamicScrollList.InitScrollList(30, 30);

		for (int i = 0; i < dynamicScrollList.items.Count; i++)
		{
			// For example, page 2 with slot 4 reads entry 64 and shows rank 65.
			var index = page * 30 + i;
			var rank = page * 30 + (i + 1);

			// Slots past the end of the list are hidden. For example, 45 entries on page 1 hides
			// slots 15 to 29.
			if (30 <= i || index >= infoList.Count)
			{
				dynamicScrollList.items[i].SetActive(false);
				continue;
			}

			dynamicScrollList.items[i].SetActive(true);

			var rankingListItem = dynamicScrollList.items[i].GetComponent<ArenaRankingListItem>();
			if (rankingListItem == null)
				continue;

			rankingListItem.Set(rank, infoList[index]);
		}

		dynamicScrollList.GetComponent<UITable>().Reposition();
	}
}
