/*
 * Rank popup that, on every enable, switches on each list entry carrying a
 * ChaosLibraryRankListItem and then re-lays out the table.
 */
using UnityEngine;


public class ChaosLibraryRankPopup : LobbyPopup
{
	private DynamicScrollViewList dynamicScrollList;


	private void Awake()
	{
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

		// Entries are only activated, not filled; ones without the component are skipped.
		for (int i = 0; i < dynamicScrollList.items.Count; i++)
		{
			ChaosLibraryRankListItem listItem = dynamicScrollList.items[i].GetComponent<ChaosLibraryRankListItem>();
			if (listItem == null)
			{
				continue;
			}
		
			dynamicScrollList.items[i].SetActive(true);
		}
		dynamicScrollList.GetComponent<UITable>().Reposition();
	}
}
