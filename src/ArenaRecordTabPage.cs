/*
 * Lists up to 30 arena battle records in a scroll list, refilled from ArenaManager's record list
 * on each enable or refresh. It does not use the popup's page number.
 */
using UnityEngine;

public class ArenaRecordTabPage : BaseTabPage
{
	private const int maxHistoryInfoCount = 30;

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

		// Slots are created only once, sized to maxHistoryInfoCount.
		if (dynamicScrollList.items.Count == 0 && dynamicScrollList.itemCount != maxHistoryInfoCount)
			dynamicScrollList.InitScrollList(maxHistoryInfoCount, maxHistoryInfoCount);

		var recordInfoList = ArenaManager.GetRecordInfoList();

		for (int i = 0; i < dynamicScrollList.items.Count; ++i)
		{
			// Slots past the last record are hidden. For example, 12 records hides slots 12 to 29.
			if (recordInfoList.Count <= i)
			{
				dynamicScrollList.items[i].SetActive(false);
				continue;
			}

			dynamicScrollList.items[i].SetActive(true);
			var recordListItem = dynamicScrollList.items[i].GetComponent<ArenaRecordListItem>();
			if (recordListItem != null)
				recordListItem.Set(recordInfoList[i]);
		}

		dynamicScrollList.GetComponent<UITable>().Reposition();
	}
}
