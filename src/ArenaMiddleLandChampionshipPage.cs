/*
 * Champion-road tab page that shows one reward icon. Awake builds the icon once from a prefab
 * under itemSlot. Each enable reads the reward group id from the PVP info table, expands that
 * group into display items and shows the first item's Quotient column as the icon. Start clears
 * ArenaManager's reserved-restart flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArenaMiddleLandChampionshipPage : BaseTabPage
{
	public GameObject itemSlot;
	public GameObject itemIconPrefab;

	private RewardItemSlot itemIcon;

	private void Awake()
	{
		Initialize();
	}

	private void Start()
	{
		ArenaManager.IsReserveRestart = false;
	}

	private void OnEnable()
	{
		RefreshAll();
	}

	private void Initialize()
	{
		GameObject itemObj = SafeInstantiater.Instance.SafeInstantiate(itemIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
		itemObj.name = "ReqiureItemIcon";
		// Zero local position and unit scale keep the icon at the slot's origin and at the slot's
		// scale.
		itemObj.transform.parent = itemSlot.transform;
		itemObj.transform.localPosition = Vector3.zero;
		itemObj.transform.localScale = Vector3.one;

		itemIcon = itemObj.GetComponentInChildren<RewardItemSlot>();
	}

	public override void RefreshAll()
	{
		DisplayRewardIcon();
	}

	private void DisplayRewardIcon()
	{
		int groupID = ClientTableDataBaseDefine.PVPInfo.GetIntColumn((int)EN_SERVER_COMMON.__PVP_CODE_INFO.PVP_CHAMPIONROAD_REWARD, FieldPVPInfo.FIELD.Value);

		List<int> itemList = new List<int>();
		ClientTableDataBaseDefine.RewardGroup.GetItemListInGroupForDisplay(groupID, ref itemList);

		// An empty group leaves the icon as it was.
		if (itemList.Count == 0)
			return;

		int itemType = ClientTableDataBaseDefine.Reward.GetIntColumn(itemList[0], FieldReward.FIELD.Quotient);

		itemIcon.Display(itemType, false);
	}
}
