/*
 * Fills a 30-slot scroll list with one page of ArenaManager's high-ranking list, using the page
 * number held by the linked ArenaRankingPopup. RefreshAll runs on each enable and whenever the
 * popup refreshes. While the list is null or empty it returns early and leaves the slots as they
 * were.
 */
using UnityEngine;

public class ArenaHighRankingTabPage : BaseTabPage
{
	public ArenaRankingPopup rankingPopup;
	private DynamicScrollViewList dynamicScrollList;

	private void Awake()
	{
		dynamicScrollList = GetComponentInChildren<DynamicScrollViewList>();
	}

	private void OnEnable()
	{
		RefreshAll();
	}

	public override void RefreshAll()
	{
		base.RefreshAll();

		var infoList = ArenaManager.GetHighRankingInfoList();
		if (infoList == null || infoList.Count == 0)
			return;

		var page = rankingPopup.GetPage();

		// Slots are created only once and reused on later refreshes.
		if (dynamicScrollList.items.Count == 0 && dynamicScrollList.itemCount != 30)
			dynamicScrollList.InitScrollList(30, 30);

		for (int i = 0; i < dynamicScrollList.items.Count; ++i)
		{
			// For example, page 1 with slot 0 reads entry 30 and shows rank 31.
			var index = page * 30 + i;
			var rank = page * 30 + (i + 1);

			if (30 <= i || index >= infoList.Count)
			{
				dynamicScrollList.items[i].SetActive(false);
				continue;
			}

			dynamicScrollList.items[i].SetActive(true);

			var highRankingListItem = dynamicScrollList.items[i].GetComponent<ArenaRankingListItem>();
			if (highRankingListItem == null)
				continue;

			highRankingListItem.Set(rank, infoList[index]);
		}

		dynamicScrollList.GetComponent<UITable>().Reposition();
	}
}
