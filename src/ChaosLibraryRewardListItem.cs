/*
 * One row of the chaos library reward list, showing the first-clear reward of a chapter and stage.
 * Awake creates the reward icon once, and Set stores the ids and looks up the stage's unique id.
 * RefreshAll, run only from OnEnable, draws the labels and icon from them, so Set must come before
 * the object is enabled.
 */
using UnityEngine;

public class ChaosLibraryRewardListItem : MonoBehaviour
{
	public GameObject		rewardIconSlot;
	public GameObject		itemIconPrefab;
	public UILabel			rewardLabel;
	public UILabel			chapterLabel;
	public UILabel			stageLabel;

	private RewardItemSlot	rewardItemIcon;
	private int				chaosLibraryID;
	private int				chapterID;
	private int				stageUniqueID;
	private int				stageID;


	private void Awake()
	{
		Initialize();
	}

	private void Initialize()
	{
		// The icon prefab is placed at the slot's origin with unit scale; its RewardItemSlot may
		// sit on a child object.
		GameObject obj = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(itemIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
		obj.name = "RewardItemIcon";
		obj.transform.parent = rewardIconSlot.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		
		rewardItemIcon = obj.GetComponentInChildren<RewardItemSlot>();
	}

	public void Set(int _chapterID, int _stageID)
	{
		chapterID = _chapterID;
		stageID = _stageID;
		stageUniqueID = ClientTableDataBaseDefine.Stage.GetStageUniqueID(TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE.CHAOS_LIBRARY, chapterID, stageID);

	}


	private void OnEnable()
	{
		RefreshAll();
	}

	private void RefreshAll()
	{
		string szTemp = "ChaosLibrary_Chapter" + chapterID;
		chapterLabel.text = Localization.Get(szTemp);

		string str_STAGETYPE = stageID.ToString();
		// Stages 1 and 11 read as the ranges "1 ~ 9" and "11 ~ 19"; any other id, such as 10,
		// shows as its own number, followed by a new line and the localized word for Stage.
		if (stageID == 1)//첫번째
		{
			str_STAGETYPE = "1 ~ 9";
		}
		else if (stageID == 11)
		{
			str_STAGETYPE = "11 ~ 19";
		}
		stageLabel.text = str_STAGETYPE + "\n" + Localization.Get("Stage");

		// Both values come from the stage's first-clear reward columns.
		TypeREWARDTYPE.REWARD_TYPE rewardType = (TypeREWARDTYPE.REWARD_TYPE)ClientTableDataBaseDefine.Stage.GetIntColumn(stageUniqueID, FieldStageInfo.FIELD.FIRST_CLEAR_REWARD_ITEM_TYPE);
		int rewardIndex = ClientTableDataBaseDefine.Stage.GetIntColumn(stageUniqueID, FieldStageInfo.FIELD.FIRST_CLEAR_REWARD_ITEM_VALUE);
		string itemName = string.Empty;
		if(rewardType == TypeREWARDTYPE.REWARD_TYPE.EQUIPMENT)
		{
			itemName = ClientTableDataBaseDefine.Equipment.GetStringColumn(rewardIndex, FieldEquipment.FIELD.NAME);
		}
		else if(rewardType == TypeREWARDTYPE.REWARD_TYPE.MATERIAL)
		{
			itemName = ClientTableDataBaseDefine.Equipment.GetStringColumn(rewardIndex, FieldEquipment.FIELD.NAME);
		}

		itemName = Localization.Get(itemName);
		rewardLabel.text = itemName;

		rewardItemIcon.Display(rewardType, rewardIndex);
	}
}
