/*
 * Popup describing one stage chosen elsewhere. On enable it copies StageManager.StageUniqueID,
 * sets itself as the static Instance, and fills in the title, description, experience, difficulty,
 * monsters, rewards and first-clear garnet. Five reward icons and five monster icons are created
 * once in Awake and filled through ClientGameDefine helpers. Opening a monster, equipment or
 * material popup hides the others and shifts the main window left by adjustPosition, and
 * HideSubPopup puts the window back at its origin. The ready button checks the garnet cap before
 * moving to BattleReadyPage.
 */
using UnityEngine;

public class StageInfoPopup : LobbyPopup
{
	private const int obtainableSlotCount = 5;

	private const int stuffSlotCount = 2;

	private const int monsterSlotCount = 5;

	public GameObject mainWindow;

	public UISprite[] achiveStar = new UISprite[3];

	public UILabel stageName;

	public UILabel stageDesc;

	public UILabel stageDifficulty;

	public UILabel expLabel;

	public UILabel bossLabel;

	public GameObject firstClear;

	public UILabel firstClearLabel;

	public GameObject itemIconPrefab;

	public GameObject monsterIconPrefab;

	public UIGrid appearanceMonsterGrid;

	public UIGrid obtainableGrid;

	public UIGrid stuffGrid;

	public static StageInfoPopup Instance;

	public MonsterInfoPopup monsterInfoPopup;

	public ItemInfoPopup itemInfoPopup;

	public MaterialItemInfoPopup materialItemInfoPopup;

	private int stageUniqueID;

	/// <summary>
	/// Offset of the main window while an info popup is open: 218 units to the left.
	/// </summary>
	private Vector3 adjustPosition = new Vector3(-218f, 0f, 0f);

	private void Awake()
	{
		Initialize();
	}

	/// <summary>
	/// Instance is set only here, so it refers to the popup enabled most recently.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();
		Instance = this;
		stageUniqueID = StageManager.StageUniqueID;
		RefreshAll();
		HideSubPopup();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		HideSubPopup();
	}

	/// <summary>
	/// Each icon's click delegate is bound by method name and given the icon's GameObject as its
	/// argument. An icon lacking the slot component gets no handler and keeps its layer.
	/// </summary>
	private void Initialize()
	{
		for (int i = 0; i < 5; i++)
		{
			GameObject itemIcon = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(itemIconPrefab) as GameObject;
			itemIcon.name = "ObtainableIcon_" + i;
			itemIcon.transform.parent = obtainableGrid.transform;
			itemIcon.transform.localPosition = Vector3.zero;
			itemIcon.transform.localScale = Vector3.one;
			RewardItemSlot rewardSlot = itemIcon.GetComponent<RewardItemSlot>();
			if (!(rewardSlot == null))
			{
				EventDelegate rewardClick = new EventDelegate(this, "OnClickRewardItemIcon");
				rewardClick.parameters[0] = ClientUtilityDefine.MakeParameter(itemIcon.gameObject, typeof(GameObject));
				EventDelegate.Add(rewardSlot.itemButton.onClick, rewardClick);
				ClientUtilityDefine.SetLayerRecursive(itemIcon.transform, LayerMask.NameToLayer("UI_Popup"));
			}
		}
		for (int j = 0; j < 5; j++)
		{
			GameObject monsterIcon = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(monsterIconPrefab) as GameObject;
			monsterIcon.name = "MonsterIcon_" + j;
			monsterIcon.transform.parent = appearanceMonsterGrid.transform;
			monsterIcon.transform.localPosition = Vector3.zero;
			monsterIcon.transform.localScale = Vector3.one;
			MonsterSlot monsterSlot = monsterIcon.GetComponent<MonsterSlot>();
			if (!(monsterSlot == null))
			{
				EventDelegate monsterClick = new EventDelegate(this, "OnClickMonsterIcon");
				monsterClick.parameters[0] = ClientUtilityDefine.MakeParameter(monsterIcon.gameObject, typeof(GameObject));
				EventDelegate.Add(monsterSlot.eventButton.onClick, monsterClick);
				ClientUtilityDefine.SetLayerRecursive(monsterIcon.transform, LayerMask.NameToLayer("UI_Popup"));
			}
		}
		appearanceMonsterGrid.Reposition();
	}

	public override void RefreshAll()
	{
		base.RefreshAll();
		// StageManager.Type is read using StageManager.StageUniqueID directly, while the displays
		// below use the copy taken in OnEnable.
		StageManager.Type = (TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE)ClientTableDataBaseDefine.Stage.GetIntColumn(StageManager.StageUniqueID, FieldStageInfo.FIELD.STAGE_INFO_MODE);
		DisplayStageInfo(stageUniqueID);
		DisplayAppearMonsterIcon(stageUniqueID);
		DisplayObtainableItemIcon(stageUniqueID);
		DisplayDifficulty(stageUniqueID);
		DisplayFirstClearReward(stageUniqueID);
	}

	private void DisplayStageInfo(int _stageUniqueID)
	{
		string stringColumn = ClientTableDataBaseDefine.Stage.GetStringColumn(_stageUniqueID, FieldStageInfo.FIELD.LABEL_TITLE, false);
		stageName.text = Localization.Get(stringColumn);
		string stringColumn2 = ClientTableDataBaseDefine.Stage.GetStringColumn(_stageUniqueID, FieldStageInfo.FIELD.LABEL_DESC, false);
		stageDesc.text = Localization.Get(stringColumn2);
		expLabel.text = ClientTableDataBaseDefine.Stage.GetIntColumn(_stageUniqueID, FieldStageInfo.FIELD.ACC_EXP).ToString();
	}

	private void DisplayDifficulty(int _stageUniqueID)
	{
		if (!(stageDifficulty == null))
		{
			int intColumn = ClientTableDataBaseDefine.Stage.GetIntColumn(_stageUniqueID, FieldStageInfo.FIELD.DIFFICULTY);
			// Difficulty values 1, 2 and 3 map to the normal, elite and myth labels in their
			// colours. Any other value leaves the label text unchanged.
			if (intColumn == 1)
			{
				stageDifficulty.text = ClientUtilityDefine.ConvertColorString(Localization.Get("NormalMode"), ClientGameDefine.normalModeColor);
			}
			else if (intColumn == 2)
			{
				stageDifficulty.text = ClientUtilityDefine.ConvertColorString(Localization.Get("EliteMode"), ClientGameDefine.eliteModeColor);
			}
			else if (intColumn == 3)
			{
				stageDifficulty.text = ClientUtilityDefine.ConvertColorString(Localization.Get("MythMode"), ClientGameDefine.mythModeColor);
			}
		}
	}

	/// <summary>
	/// All stars are reset to off, then the first m_ucAchiveCount stars are lit when clear info is
	/// found. For example, a count of 2 lights stars 0 and 1. Without clear info every star stays
	/// off.
	/// </summary>
	private void DisplayAchievement(int _stageUniqueID)
	{
		for (int i = 0; i < achiveStar.Length; i++)
		{
			achiveStar[i].spriteName = "Lobby_scenario_star_off";
		}
		LoadDBScenarioStageClearInfo data = new LoadDBScenarioStageClearInfo();
		if (ISingletonDontDestroy<StageManager>.Instance.Get(_stageUniqueID, ref data))
		{
			for (int j = 0; j < achiveStar.Length; j++)
			{
				if (data.m_ucAchiveCount > j)
				{
					achiveStar[j].spriteName = "Lobby_scenario_star_on";
				}
				else
				{
					achiveStar[j].spriteName = "Lobby_scenario_star_off";
				}
			}
		}
	}

	private void DisplayAppearMonsterIcon(int _stageUniqueID)
	{
		ClientGameDefine.DisplayAppearMonster(_stageUniqueID, appearanceMonsterGrid);
	}

	private void DisplayObtainableItemIcon(int _stageUniqueID)
	{
		ClientGameDefine.DisplayObtainableItemIcon(_stageUniqueID, obtainableGrid);
	}

	private void DisplayFirstClearReward(int _stageUniqueID)
	{
		// The block is hidden first so that a cleared stage shows no first-clear reward. Otherwise
		// the garnet reward is shown in a form such as "x50".
		firstClear.SetActive(value: false);
		if (!StageManager.IsClearedStage(_stageUniqueID))
		{
			int intColumn = ClientTableDataBaseDefine.Stage.GetIntColumn(_stageUniqueID, FieldStageInfo.FIELD.REWARD_GARNET);
			firstClearLabel.text = "x" + intColumn;
			firstClear.SetActive(value: true);
		}
	}

	public void HideSubPopup()
	{
		if (monsterInfoPopup != null)
		{
			monsterInfoPopup.gameObject.SetActive(value: false);
		}
		if (itemInfoPopup != null)
		{
			itemInfoPopup.gameObject.SetActive(value: false);
		}
		if (materialItemInfoPopup != null)
		{
			materialItemInfoPopup.gameObject.SetActive(value: false);
		}
		// Closing the sub popups also returns the main window to the local origin, undoing the
		// offset applied by the Display methods.
		mainWindow.transform.localPosition = Vector3.zero;
	}

	public void DisplayMonsterInfo(int _monsterID, int _level)
	{
		HideSubPopup();
		if (monsterInfoPopup != null)
		{
			monsterInfoPopup.Display(_monsterID, _level);
		}
		mainWindow.transform.localPosition = adjustPosition;
	}

	public void DisplayItemInfo(int _itemID)
	{
		HideSubPopup();
		if (itemInfoPopup != null)
		{
			itemInfoPopup.Display(_itemID, true);
		}
		mainWindow.transform.localPosition = adjustPosition;
	}

	public void DisplayMaterialItemInfo(int _itemID, TypeREWARDTYPE.REWARD_TYPE _type, int _possessionCount = 0)
	{
		HideSubPopup();
		if (materialItemInfoPopup != null)
		{
			materialItemInfoPopup.Display(_itemID, _type, _possessionCount);
		}
		mainWindow.transform.localPosition = adjustPosition;
	}

	public void OnClickClearMultiple()
	{
	}

	public void OnClickClear()
	{
	}

	public void OnClickReadyButton()
	{
		if (!StageManager.IsClearedStage(StageManager.StageUniqueID))
		{
			int intColumn = ClientTableDataBaseDefine.Stage.GetIntColumn(StageManager.StageUniqueID, FieldStageInfo.FIELD.REWARD_GARNET);
			// Before the first clear, entry is refused when held garnet plus free garnet plus the
			// stage's reward would exceed 1999999998. For example, 1999999990 held plus a reward
			// of 10 makes 2000000000, so the notice is shown instead.
			if (AccountDataManager.garnet + AccountDataManager.freegarnet + intColumn > 1999999998)
			{
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_MaxGarnet"));
				return;
			}
		}
		StageManager.SceneID = ClientTableDataBaseDefine.Stage.GetIntColumn(StageManager.StageUniqueID, FieldStageInfo.FIELD.BATTLE_SCENE);
		// The popup deactivates itself before the page switch.
		base.gameObject.SetActive(value: false);
		UIPageManager.SetPage("BattleReadyPage");
	}

	public void OnClickRewardItemIcon(GameObject _itemIcon)
	{
		if (_itemIcon == null)
		{
			return;
		}
		RewardItemSlot component = _itemIcon.GetComponent<RewardItemSlot>();
		if (component == null || component.uniqueID == 0)
		{
			return;
		}
		int uniqueID = component.uniqueID;
		TypeREWARDTYPE.REWARD_TYPE type = component.Type;
		// Equipment opens the item popup. Every other reward type opens the material popup with
		// the player's held count of that item.
		if (type == TypeREWARDTYPE.REWARD_TYPE.EQUIP)
		{
			DisplayItemInfo(uniqueID);
			return;
		}
		int itemCount = ISingletonDontDestroy<ItemDataMaterialManager>.Instance.GetItemCount(component.uniqueID);
		DisplayMaterialItemInfo(uniqueID, type, itemCount);
	}

	public void OnClickMonsterIcon(GameObject _monsterIcon)
	{
		if (_monsterIcon == null)
		{
			return;
		}
		MonsterSlot component = _monsterIcon.GetComponent<MonsterSlot>();
		// The slot is accepted when its uniqueKey is nonzero. The popup then receives the slot's
		// uniqueID and level, and the main window is shifted aside.
		if (!(component == null) && component.uniqueKey != 0)
		{
			DisplayMonsterInfo(component.uniqueID, component.GetLevel());
		}
	}
}
