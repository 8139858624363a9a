/*
 * Reward popup listing four rows per chaos library chapter; the row count is fixed in Awake from
 * the chapter count.
 */
using UnityEngine;

public class ChaosLibraryRewardPopup : LobbyPopup
{
	private DynamicScrollViewList dynamicScrollList;
	private int totalListCount;


	private void Awake()
	{
		int chapterCount = ClientTableDataBaseDefine.Stage.GetChapterCount(TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE.CHAOS_LIBRARY);
		totalListCount = chapterCount * 4;
		dynamicScrollList = GetComponentInChildren<DynamicScrollViewList>();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		RefreshAll();
	}

	public override void RefreshAll()
	{
		base.RefreshAll();

		// Initialize
		if (dynamicScrollList.items.Count == 0 && dynamicScrollList.itemCount != totalListCount)
		{
			// The list is built once, only while it has no entries and a different item count.
			dynamicScrollList.InitScrollList(totalListCount, totalListCount);
		}

		for (int i = 0; i < dynamicScrollList.items.Count; i++)
		{
			// The first row past the total is hidden and the loop stops there.
			if (i >= totalListCount)
			{
				dynamicScrollList.items[i].SetActive(false);
				break;
			}

			ChaosLibraryRewardListItem listItem = dynamicScrollList.items[i].GetComponent<ChaosLibraryRewardListItem>();
			if (listItem == null)
			{
				continue;
			}

			// Row i maps to chapter i/4+1 and, by i%4, to stage 1, 10, 11 or 20; row 6 is chapter
			// 2, stage 11.
			int chapterNumber = i / 4 + 1;
			int stageNumber = 0;
			int stageIndex = i % 4;
			if (stageIndex == 0) stageNumber = 1;
			else if (stageIndex == 1) stageNumber = 10;
			else if (stageIndex == 2) stageNumber = 11;
			else if (stageIndex == 3) stageNumber = 20;

			listItem.Set(chapterNumber, stageNumber);
			dynamicScrollList.items[i].SetActive(true);
		}
		dynamicScrollList.GetComponent<UITable>().Reposition();
	}
}
