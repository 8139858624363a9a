/*
 * Stage details popup for the chaos library: stage name, appearing monsters, and a ready button
 * that starts the battle. Awake builds the reward icon and five monster icons once, wiring each
 * click to a handler that receives the clicked icon's GameObject. Set stores the stage and
 * activates the popup, whose OnEnable then redraws through RefreshAll. Opening monster info moves
 * the popup to the local origin, and HideSubPopup closes both sub-popups and moves it back.
 */
using UnityEngine;

public class ChaosLibraryStageInfoPopup : LobbyPopup
{
	private const int		monsterSlotCount = 5;

	public UILabel			stageNameLabel;
	public UIGrid			appearanceMonsterGrid;
	public GameObject		rewardIconSlot;
	public UILabel			rewardNameLabel;
	public UILabel			rewardValueLabel;
	public GameObject		readyButton;

	// prefab
	public GameObject		itemIconPrefab;
	public GameObject		monsterIconPrefab;

	// popup
	public MonsterInfoPopup	monsterInfoPopup;
	public ItemInfoPopup	itemInfoPopup;


	private RewardItemSlot	rewardItemIcon;
	private int				chapterID;
	private int				stageUniqueID;
	/// <summary>
	/// Local position used while no sub-popup is open; HideSubPopup restores it.
	/// </summary>
	private Vector3			orgPosition = new Vector3(-218f, 0f, 0f);


	private void Awake()
	{
		Initialize();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		RefreshAll();
	}

	private void Initialize()
	{
		// reward item
		GameObject obj = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(itemIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
		obj.name = "RewardItemIcon";
		obj.transform.parent = rewardIconSlot.transform;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
	
		rewardItemIcon = obj.GetComponentInChildren<RewardItemSlot>();
		if (rewardItemIcon != null)
		{
			EventDelegate onClickItem = new EventDelegate(this, "OnClickItemIcon");
			onClickItem.parameters[0] = ClientUtilityDefine.MakeParameter(obj, typeof(GameObject));
			EventDelegate.Add(rewardItemIcon.itemButton.onClick, onClickItem);
		}

		// appearance monster grid
		for (int i = 0; i < monsterSlotCount; i++)
		{
			GameObject go = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(monsterIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
			go.name = "MonsterIcon_" + i;
			go.transform.parent = appearanceMonsterGrid.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;

			MonsterSlot monsterSlot = go.GetComponent<MonsterSlot>();
			if (monsterSlot == null)
			{
				// An icon without MonsterSlot stays in the grid but gets no click handler.
				continue;
			}

			// 아이콘이 몬스터 정보 Popup 띄우도록 연결
			EventDelegate onClickMonster = new EventDelegate(this, "OnClickMonsterIcon");
			// Each icon is bound as its own click argument, so one handler serves all five.
			onClickMonster.parameters[0] = ClientUtilityDefine.MakeParameter(go.gameObject, typeof(GameObject));
			EventDelegate.Add(monsterSlot.eventButton.onClick, onClickMonster);
		}
		// Laid out once, after all five icons exist.
		appearanceMonsterGrid.Reposition();
	}

	public void Set(int _chapterID, int _stageUniqueID)
	{
		chapterID = _chapterID;
		stageUniqueID = _stageUniqueID;

		// RefreshAll runs from OnEnable, so the new stage is drawn only when this call actually
		// enables the object.
		gameObject.SetActive(true);
	}

	public override void RefreshAll()
	{
		base.RefreshAll();
	
		DisplayStageInfo(stageUniqueID);
		DisplayAppearMonster(stageUniqueID);
		DisplayRewardItem(stageUniqueID);
	}

	private void DisplayStageInfo(int _stageUniqueID)
	{
		string nameKey = ClientTableDataBaseDefine.Stage.GetStringColumn(_stageUniqueID, FieldStageInfo.FIELD.NAME);
		stageNameLabel.text = Localization.Get(nameKey);
	}

	private void DisplayAppearMonster(int _stageUniqueID)
	{
		ClientGameDefine.DisplayAppearMonster(_stageUniqueID, appearanceMonsterGrid);
	}

	private void DisplayRewardItem(int _stageUniqueID)
	{
	}

	public void HideSubPopup()
	{
		if (monsterInfoPopup != null)
		{
			monsterInfoPopup.gameObject.SetActive(false);
		}
		if (itemInfoPopup != null)
		{
			itemInfoPopup.gameObject.SetActive(false);
		}
		transform.localPosition = orgPosition;
	}


	public void OnClickReadyButton()
	{
		StageManager.SetBattleType(ClientGameDefine.BattleType.ChaosLibrary);
		// SceneID is the stage row's STAGE_ID, separate from the unique id stored just before.
		StageManager.StageUniqueID = stageUniqueID;
		StageManager.SceneID = ClientTableDataBaseDefine.Stage.GetIntColumn(stageUniqueID, FieldStageInfo.FIELD.STAGE_ID);
		UIPageManager.SetPage("BattleReadyPage");
		Hide();
	}

	public void OnClickMonsterIcon(GameObject _gameObject)
	{
		MonsterSlot monsterSlot = _gameObject.GetComponent<MonsterSlot>();
		// Empty slots with unique id 0, and objects without MonsterSlot, do nothing.
		if (monsterSlot == null || monsterSlot.uniqueID == 0)
		{
			return;
		}

		HideSubPopup();

		monsterInfoPopup.Display(monsterSlot.uniqueID, monsterSlot.GetLevel());
		// HideSubPopup first restores orgPosition, then the popup moves to the local origin while
		// monster info is open.
		transform.localPosition = Vector3.zero;
	}

	public void OnClickItemIcon(GameObject _gameObject)
	{
	}
}
