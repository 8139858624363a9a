/*
 * Popup listing tier rewards on two tabs, weekly and first-reach. Each enable returns to the
 * weekly tab. A tab click changes the reward type only when it differs, then calls RefreshAll.
 * RefreshAll shows the list object for the current type, hides the other and rebuilds that list's
 * scroll slots of ArenaTierRewardListItem rows. The weekly list has one slot per tier table row,
 * highest row first. The first-reach list maps slot i to tier i + 1 and skips bronze.
 */
using UnityEngine;

public enum ArenaRewardType
{
	Weekly,
	First,
}

public class ArenaTierRewardPopup : LobbyPopup
{
	public UIToggle weeklyRewardTab;
	public UIToggle firstRewardTab;
	public GameObject weeklyRewardList;
	public GameObject firstRewardList;

	private ArenaRewardType rewardType;

	protected override void OnEnable()
	{
		base.OnEnable();

		// Resets to weekly and sets both toggles to match.
		rewardType = ArenaRewardType.Weekly;
		weeklyRewardTab.Set(true);
		firstRewardTab.Set(false);

		RefreshAll();
	}

	public override void RefreshAll()
	{
		base.RefreshAll();

		if (rewardType == ArenaRewardType.Weekly)
		{
			DisplayWeeklyReward();
		}
		else if (rewardType == ArenaRewardType.First)
		{
			DisplayFirstReward();
		}
	}

	private void DisplayWeeklyReward()
	{
		DynamicScrollViewList dynamicScrollViewList = weeklyRewardList.GetComponentInChildren<DynamicScrollViewList>();
		if (dynamicScrollViewList == null)
		{
			return;
		}

		weeklyRewardList.SetActive(true);
		firstRewardList.SetActive(false);

		int totalTierInfoCount = (int)ClientTableDataBaseDefine.PVP_TIER_INFO.GetCount();
		// Rebuilt on every display, with one slot per tier table row.
		dynamicScrollViewList.InitScrollList(totalTierInfoCount, totalTierInfoCount);

		for (int i = 0; i < dynamicScrollViewList.items.Count; ++i)
		{
			var rewardListItem = dynamicScrollViewList.items[i].GetComponent<ArenaTierRewardListItem>();
			if (rewardListItem == null)
				continue;

			// Rows are read in reverse. For example, with 21 rows, slot 0 shows row 21 and slot 20
			// shows row 1.
			var tier = (TypePVPTIER.PVP_TIER)ClientTableDataBaseDefine.PVP_TIER_INFO.GetIntColumn(totalTierInfoCount - i, FieldPVPTIERINFO.FIELD.TierType);
			var tierLevel = ClientTableDataBaseDefine.PVP_TIER_INFO.GetIntColumn(totalTierInfoCount - i, FieldPVPTIERINFO.FIELD.TierLevel);

			rewardListItem.Set(totalTierInfoCount - i, tier, tierLevel, rewardType);

			dynamicScrollViewList.items[i].SetActive(true);
		}

		dynamicScrollViewList.GetComponent<UITable>().Reposition();
	}

	private void DisplayFirstReward()
	{
		DynamicScrollViewList dynamicScrollViewList = firstRewardList.GetComponentInChildren<DynamicScrollViewList>();
		if (dynamicScrollViewList == null)
		{
			return;
		}

		weeklyRewardList.SetActive(false);
		firstRewardList.SetActive(true);

		dynamicScrollViewList.InitScrollList(7, 7);

		// 6개를 표시해야 하지만 여분의 아이템 하나를 더 받아옴. 다른 오브젝트들도 함께 옮겨지기 때문에 이 방법으로 함.
		for (int i = 0; i < dynamicScrollViewList.items.Count; ++i)
		{
			var rewardListItem = dynamicScrollViewList.items[i].GetComponent<ArenaTierRewardListItem>();
			if (rewardListItem == null)
				continue;

			var tier = (TypePVPTIER.PVP_TIER)(i + 1);
			if (tier == TypePVPTIER.PVP_TIER.BRONZE)
			{
				// The bronze slot is neither set nor activated here.
				continue;
			}

			// Takes each tier as a block of three table rows and uses the first row of its block,
			// with level 1. For example, tier 3 gives row 7.
			var uniqueID = ((int)tier - 1) * 3 + 1;
			rewardListItem.Set(uniqueID, (TypePVPTIER.PVP_TIER)(i + 1), 1, rewardType);
			dynamicScrollViewList.items[i].SetActive(true);
		}

		dynamicScrollViewList.GetComponent<UITable>().Reposition();
	}

	public void OnClickWeeklyRewardTab()
	{
		// Clicking the tab that is already active does nothing, so the list is not rebuilt.
		if (rewardType == ArenaRewardType.Weekly)
			return;

		rewardType = ArenaRewardType.Weekly;
		RefreshAll();
	}

	public void OnClickFirstRewardTab()
	{
		if (rewardType == ArenaRewardType.First)
			return;

		rewardType = ArenaRewardType.First;
		RefreshAll();
	}
}
