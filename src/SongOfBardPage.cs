/*
 * Shows one stage of the bard song scenario: the chapter list, the stage's title, number and
 * description, the monsters of its battle stages, its obtainable rewards, and an enter button
 * whose action depends on whether the stage is a battle, a non-battle scene or already cleared.
 * Reset reads the stage's row from the bard scenario table into fields and derives enterType.
 * RefreshAll then draws every section from those fields, so Reset must run before it. Chapter
 * slots and icons are created once in Awake and reused, and later displays only fill or hide them.
 * Clicking an icon opens a monster or item info popup, and only one of these is open at a time.
 */
using System.Collections.Generic;
using UnityEngine;

public class SongOfBardPage : RevertiblePage
{
	/// <summary>
	/// How the stage is entered. GetStagetype chooses it, and it decides the panel layout, the
	/// button label and the action taken in OnClickEnter.
	/// </summary>
	private enum EnterType
	{
		NonBattle,
		Battle,
		Cleared
	}

	private const int obtainableSlotCount = 3;

	private const int monsterSlotCount = 10;

	public UISprite stageType;

	public UILabel stageNumber;

	public UILabel stageName;

	public UILabel stageDesc;

	public UILabel buttonLabel;

	public GameObject button;

	public GameObject stageSlotPrefab;

	public GameObject chapterSlotPrefab;

	public GameObject itemIconPrefab;

	public GameObject monsterIconPrefab;

	public GameObject appearanceMonster;

	public GameObject obtainableItem;

	public UIGrid appearanceMonsterGrid;

	public UIGrid obtainableItemGrid;

	public UITable chapterSlotTable;

	public GameObject topDummy;

	public GameObject bottomDummy;

	public string currentStageEffectName;

	[HideInInspector]
	public GameObject currentStageEffect;

	public MonsterInfoPopup monsterInfoPopup;

	public ItemInfoPopup itemInfoPopup;

	/// <summary>
	/// ID of the bard stage being shown. It starts at 0, so calling SetStage with 0 before any
	/// Reset does nothing.
	/// </summary>
	private int currentBardStage;

	private int currentChapter;

	/// <summary>
	/// Battle stage IDs taken from the bard scenario row. A value of 0 means that slot has no
	/// battle stage.
	/// </summary>
	private int battleStageID_1;

	private int battleStageID_2;

	/// <summary>
	/// Battle stage used to enter combat: the first ID if it is set, otherwise the second.
	/// </summary>
	private int displayBattleStageID;

	/// <summary>
	/// Number of chapter slots that DisplayChapter fills. It must not exceed the number of children
	/// Initialize adds to chapterSlotTable, because DisplayChapter indexes that child list
	/// directly.
	/// </summary>
	private int chapterCount;

	private EnterType enterType;

	public HelpPopupManager HelpManager;

	protected override void Awake()
	{
		base.Awake();
		Initialize();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		HideSubPopup();
		// In online mode the page only requests clear info from the server and returns without
		// resetting or refreshing. Only the client-only path reads the current stage and redraws
		// here.
		if (!ClientGlobalDefine.clientOnly)
		{
			ScenarioManager.SendClearInfoReq();
			return;
		}
		currentBardStage = ScenarioManager.GetCurrentBardStage();
		Reset(currentBardStage);
		RefreshAll();
	}

	private void OnDisable()
	{
		HideSubPopup();
	}

	public void SetStage(int _bardStageID)
	{
		// Choosing the stage already shown is ignored, so the page neither redraws nor closes an
		// open info popup.
		if (_bardStageID == currentBardStage)
		{
			return;
		}
		Reset(_bardStageID);
		RefreshAll();
		HideSubPopup();
	}

	/// <summary>
	/// Fills every stage field from the table row, then sets the layout and the button. enterType
	/// must be set here before RefreshAll runs, because its monster and reward sections check it.
	/// Example: ID_STAGE_1 = 0 and ID_STAGE_2 = 5 give displayBattleStageID 5 and, if the stage is
	/// not cleared, Battle.
	/// </summary>
	private void Reset(int _bardStageID)
	{
		currentBardStage = _bardStageID;
		currentChapter = GetCurrentChapter(_bardStageID);
		battleStageID_1 = ClientTableDataBaseDefine.BardScenario_Info.GetIntColumn(_bardStageID, FieldBARDSCENARIOINFO.FIELD.ID_STAGE_1);
		battleStageID_2 = ClientTableDataBaseDefine.BardScenario_Info.GetIntColumn(_bardStageID, FieldBARDSCENARIOINFO.FIELD.ID_STAGE_2);
		displayBattleStageID = ((battleStageID_1 != 0) ? battleStageID_1 : battleStageID_2);
		enterType = GetStagetype(_bardStageID, battleStageID_1, battleStageID_2);
		ResetUIPosition(enterType);
		ResetButton(_bardStageID, enterType);
	}

	/// <summary>
	/// The cleared check comes first, so a cleared battle stage is treated as Cleared. A stage
	/// whose two battle IDs are both 0 is NonBattle.
	/// </summary>
	private EnterType GetStagetype(int _bardStageID, int _battleStageID_1, int _battleStageID_2)
	{
		if (ScenarioManager.IsCleared(_bardStageID))
		{
			return EnterType.Cleared;
		}
		if (_battleStageID_1 == 0 && _battleStageID_2 == 0)
		{
			return EnterType.NonBattle;
		}
		return EnterType.Battle;
	}

	/// <summary>
	/// Battle puts the monsters in the top anchor and the rewards in the bottom one. NonBattle
	/// moves the rewards up to the top and hides the monsters. Cleared hides both panels.
	/// </summary>
	private void ResetUIPosition(EnterType _enterType)
	{
		switch (_enterType)
		{
		case EnterType.Battle:
			appearanceMonster.transform.parent = topDummy.transform;
			appearanceMonster.transform.localPosition = Vector3.zero;
			appearanceMonster.SetActive(value: true);
			obtainableItem.transform.parent = bottomDummy.transform;
			obtainableItem.transform.localPosition = Vector3.zero;
			obtainableItem.SetActive(value: true);
			break;
		case EnterType.NonBattle:
			obtainableItem.transform.parent = topDummy.transform;
			obtainableItem.transform.localPosition = Vector3.zero;
			obtainableItem.SetActive(value: true);
			appearanceMonster.SetActive(value: false);
			break;
		case EnterType.Cleared:
			appearanceMonster.SetActive(value: false);
			obtainableItem.SetActive(value: false);
			break;
		}
	}

	/// <summary>
	/// The label follows the enter type, while visibility follows playability alone, so a stage
	/// that is not playable shows no button whatever its type.
	/// </summary>
	private void ResetButton(int _bardStageID, EnterType _enterType)
	{
		if (_enterType == EnterType.Battle || _enterType == EnterType.NonBattle)
		{
			buttonLabel.text = Localization.Get("Entrance");
		}
		else if (_enterType == EnterType.Cleared)
		{
			buttonLabel.text = Localization.Get("ReShow");
		}
		if (ScenarioManager.IsPlayable(_bardStageID))
		{
			button.SetActive(value: true);
		}
		else
		{
			button.SetActive(value: false);
		}
	}

	/// <summary>
	/// Builds the fixed pools once: three chapter slots, three reward icons and ten monster icons.
	/// Each click delegate is bound by method name and given the icon's own GameObject as its
	/// argument, so the handler receives the icon that was clicked.
	/// </summary>
	private void Initialize()
	{
		chapterCount = 3;
		for (int i = 0; i < 3; i++)
		{
			GameObject chapterSlot = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(chapterSlotPrefab) as GameObject;
			chapterSlot.name = "ChapterSlot_" + i;
			chapterSlot.transform.parent = chapterSlotTable.transform;
			chapterSlot.transform.localPosition = Vector3.zero;
			chapterSlot.transform.localScale = Vector3.one;
		}
		for (int j = 0; j < 3; j++)
		{
			GameObject itemIcon = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(itemIconPrefab) as GameObject;
			itemIcon.name = "ObtainableIcon_" + j;
			itemIcon.transform.parent = obtainableItemGrid.transform;
			itemIcon.transform.localPosition = Vector3.zero;
			itemIcon.transform.localScale = Vector3.one;
			RewardItemSlot rewardSlot = itemIcon.GetComponent<RewardItemSlot>();
			// An icon without a RewardItemSlot gets neither a click handler nor the page layer.
			if (!(rewardSlot == null))
			{
				EventDelegate rewardClick = new EventDelegate(this, "OnClickRewardItemIcon");
				rewardClick.parameters[0] = ClientUtilityDefine.MakeParameter(itemIcon.gameObject, typeof(GameObject));
				EventDelegate.Add(rewardSlot.itemButton.onClick, rewardClick);
				ClientUtilityDefine.SetLayerRecursive(itemIcon.transform, LayerMask.NameToLayer("UI_Page"));
			}
		}
		for (int k = 0; k < 10; k++)
		{
			GameObject monsterIcon = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(monsterIconPrefab) as GameObject;
			monsterIcon.name = "MonsterIcon_" + k;
			monsterIcon.transform.parent = appearanceMonsterGrid.transform;
			monsterIcon.transform.localPosition = Vector3.zero;
			monsterIcon.transform.localScale = Vector3.one;
			MonsterSlot monsterSlot = monsterIcon.GetComponent<MonsterSlot>();
			if (!(monsterSlot == null))
			{
				EventDelegate monsterClick = new EventDelegate(this, "OnClickMonsterIcon");
				monsterClick.parameters[0] = ClientUtilityDefine.MakeParameter(monsterIcon.gameObject, typeof(GameObject));
				EventDelegate.Add(monsterSlot.eventButton.onClick, monsterClick);
			}
		}
		// Monster icons take the page layer in one recursive pass over the grid, after the loop,
		// rather than one at a time.
		ClientUtilityDefine.SetLayerRecursive(appearanceMonsterGrid.transform, LayerMask.NameToLayer("UI_Page"));
		appearanceMonsterGrid.Reposition();
		LoadCurrentStageEffect();
	}

	/// <summary>
	/// The effect loads asynchronously through the coroutine. OpenEventBardSongStageID is reset to
	/// 0 as soon as the load starts, without waiting for it to finish.
	/// </summary>
	private void LoadCurrentStageEffect()
	{
		StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine("effect/ui.abd", currentStageEffectName, OnLoadCompleteCurrentStageEffect, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));
		ScenarioManager.OpenEventBardSongStageID = 0;
	}

	/// <summary>
	/// On a failed load the bundle is unloaded and false is returned. On success the effect is
	/// parented under the page, kept inactive, and the chapter slots are redrawn.
	/// </summary>
	private bool OnLoadCompleteCurrentStageEffect(Object obj, string abName)
	{
		if (obj == null)
		{
			AssetBundleManager.UnloadAssetBundle(abName, false);
			return false;
		}
		GameObject currentStageEffect = (GameObject)obj;
		this.currentStageEffect = currentStageEffect;
		this.currentStageEffect.transform.SetParent(base.gameObject.transform);
		this.currentStageEffect.transform.localScale = new Vector3(1f, 1f, 1f);
		this.currentStageEffect.transform.position = Vector3.zero;
		this.currentStageEffect.layer = LayerMask.NameToLayer("UI_Page");
		this.currentStageEffect.SetActive(value: false);
		DisplayChapter();
		return true;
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
	}

	private int GetCurrentChapter(int _bardStage)
	{
		return ClientTableDataBaseDefine.BardScenario_Info.GetIntColumn(_bardStage, FieldBARDSCENARIOINFO.FIELD.CHAPTER);
	}

	private bool IsBattleStage()
	{
		if (battleStageID_1 == 0 && battleStageID_2 == 0)
		{
			return false;
		}
		return true;
	}

	public override void RefreshAll()
	{
		base.RefreshAll();
		DisplayChapter();
		DisplayStageInfo(currentBardStage);
		DisplayAppearMonsterIcon(battleStageID_1, battleStageID_2);
		DisplayObtainableItemIcon(currentBardStage);
	}

	/// <summary>
	/// Gives each chapter slot its 1-based number and the current chapter, for example slots 1, 2
	/// and 3 with currentChapter 2. The slot itself decides what to show from these two values.
	/// </summary>
	private void DisplayChapter()
	{
		List<Transform> childList = chapterSlotTable.GetChildList();
		for (int i = 0; i < chapterCount; i++)
		{
			BardChapterSlot component = childList[i].GetComponent<BardChapterSlot>();
			if (component != null)
			{
				component.Set(stageSlotPrefab, i + 1, currentChapter, this);
			}
		}
	}

	private void DisplayStageInfo(int _bardStage)
	{
		// Stage 0 leaves every label as it was.
		if (_bardStage == 0)
		{
			return;
		}
		// The icon is chosen from ScenarioManager's battle stage count, not from the battle IDs
		// cached by Reset.
		if (ISingletonDontDestroy<ScenarioManager>.Instance.GetBattleStageCount(_bardStage) != 0)
		{
			stageType.spriteName = "Lobby_icon_bard_battle_2";
		}
		else
		{
			stageType.spriteName = "Lobby_icon_bard_scenario_2";
		}
		string titleKey = ClientTableDataBaseDefine.BardScenario_Info.GetStringColumn(_bardStage, FieldBARDSCENARIOINFO.FIELD.LABEL_TITLE, false);
		stageName.text = Localization.Get(titleKey);
		string descKey = ClientTableDataBaseDefine.BardScenario_Info.GetStringColumn(_bardStage, FieldBARDSCENARIOINFO.FIELD.LABEL_DESC, false);
		stageDesc.text = Localization.Get(descKey);
		int chapter = ClientTableDataBaseDefine.BardScenario_Info.GetIntColumn(_bardStage, FieldBARDSCENARIOINFO.FIELD.CHAPTER);
		int mainId = ClientTableDataBaseDefine.BardScenario_Info.GetIntColumn(_bardStage, FieldBARDSCENARIOINFO.FIELD.MAIN_ID);
		// The stage number joins the chapter and the main ID with a dash, so chapter 2 and main ID
		// 4 show "2-4".
		stageNumber.text = chapter + "-" + mainId;
	}

	/// <summary>
	/// Fills monster slots only for Battle stages. For the other types the panel is left untouched,
	/// and ResetUIPosition has already hidden it.
	/// </summary>
	private void DisplayAppearMonsterIcon(int _battleStageID_1, int _battleStageID_2)
	{
		if (enterType != EnterType.Battle)
		{
			return;
		}
		List<int> monsterIds = new List<int>();
		List<int> monsterLevels = new List<int>();
		List<Transform> childList = appearanceMonsterGrid.GetChildList();
		if (childList == null || childList.Count == 0)
		{
			return;
		}
		if (_battleStageID_1 != 0)
		{
			int monsterGroupId = ClientTableDataBaseDefine.Stage.GetIntColumn(_battleStageID_1, FieldStageInfo.FIELD.MONSTER_GROUP_ID);
			// Both battle stages add to the same lists, so the monsters of stage 1 come first,
			// then those of stage 2; monsterIds and monsterLevels run in step.
			ClientTableDataBaseDefine.MonsterSpawn.GetMonsterList(monsterGroupId, ref monsterIds, ref monsterLevels);
		}
		if (_battleStageID_2 != 0)
		{
			int monsterGroupId = ClientTableDataBaseDefine.Stage.GetIntColumn(_battleStageID_2, FieldStageInfo.FIELD.MONSTER_GROUP_ID);
			ClientTableDataBaseDefine.MonsterSpawn.GetMonsterList(monsterGroupId, ref monsterIds, ref monsterLevels);
		}
		// Every slot is deactivated first, then slot i shows entry i of the combined list.
		// Example: four monsters from stage 1 and three from stage 2 fill slots 0 to 6, and slots
		// 7 to 9 stay inactive. Entries past the tenth have no slot.
		for (int i = 0; i < childList.Count; i++)
		{
			Transform transform = childList[i];
			if (transform == null)
			{
				continue;
			}
			transform.gameObject.SetActive(value: false);
			if (i >= monsterIds.Count || monsterIds[i] == 0)
			{
				continue;
			}
			MonsterSlot component = transform.gameObject.GetComponent<MonsterSlot>();
			if (!(component == null))
			{
				component.SetLevel(monsterLevels[i], 0, true);
				component.Display(monsterIds[i]);
			}
		}
	}

	/// <summary>
	/// Rewards are skipped for Cleared stages, whose reward panel ResetUIPosition has already
	/// hidden.
	/// </summary>
	private void DisplayObtainableItemIcon(int _bardStageID)
	{
		if (enterType == EnterType.Cleared)
		{
			return;
		}
		// The three entries match the three reward icons Initialize adds, and the loop indexes
		// these arrays by child position. The counts are read but are not passed to the slots.
		TypeREWARDTYPE.REWARD_TYPE[] rewardTypes = new TypeREWARDTYPE.REWARD_TYPE[3];
		int[] rewardItemIds = new int[3];
		int[] rewardCounts = new int[3];
		rewardTypes[0] = (TypeREWARDTYPE.REWARD_TYPE)ClientTableDataBaseDefine.BardScenario_Info.GetIntColumn(_bardStageID, FieldBARDSCENARIOINFO.FIELD.OB_TYPE_1);
		rewardItemIds[0] = ClientTableDataBaseDefine.BardScenario_Info.GetIntColumn(_bardStageID, FieldBARDSCENARIOINFO.FIELD.OB_ITEM_1);
		rewardCounts[0] = ClientTableDataBaseDefine.BardScenario_Info.GetIntColumn(_bardStageID, FieldBARDSCENARIOINFO.FIELD.OB_COUNT_1);
		rewardTypes[1] = (TypeREWARDTYPE.REWARD_TYPE)ClientTableDataBaseDefine.BardScenario_Info.GetIntColumn(_bardStageID, FieldBARDSCENARIOINFO.FIELD.OB_TYPE_2);
		rewardItemIds[1] = ClientTableDataBaseDefine.BardScenario_Info.GetIntColumn(_bardStageID, FieldBARDSCENARIOINFO.FIELD.OB_ITEM_2);
		rewardCounts[1] = ClientTableDataBaseDefine.BardScenario_Info.GetIntColumn(_bardStageID, FieldBARDSCENARIOINFO.FIELD.OB_COUNT_2);
		rewardTypes[2] = (TypeREWARDTYPE.REWARD_TYPE)ClientTableDataBaseDefine.BardScenario_Info.GetIntColumn(_bardStageID, FieldBARDSCENARIOINFO.FIELD.OB_TYPE_3);
		rewardItemIds[2] = ClientTableDataBaseDefine.BardScenario_Info.GetIntColumn(_bardStageID, FieldBARDSCENARIOINFO.FIELD.OB_ITEM_3);
		rewardCounts[2] = ClientTableDataBaseDefine.BardScenario_Info.GetIntColumn(_bardStageID, FieldBARDSCENARIOINFO.FIELD.OB_COUNT_3);
		List<Transform> childList = obtainableItemGrid.GetChildList();
		for (int i = 0; i < childList.Count; i++)
		{
			RewardItemSlot component = childList[i].GetComponent<RewardItemSlot>();
			if (!(component == null))
			{
				component.Display(rewardTypes[i], rewardItemIds[i], false);
			}
		}
	}

	/// <summary>
	/// Both popups are closed before one is shown, so only one info popup is ever open.
	/// </summary>
	public void DisplayMonsterInfo(int _monsterID, int _level)
	{
		HideSubPopup();
		if (monsterInfoPopup != null)
		{
			monsterInfoPopup.Display(_monsterID, _level);
		}
	}

	public void DisplayItemInfo(int _itemID)
	{
		HideSubPopup();
		if (itemInfoPopup != null)
		{
			itemInfoPopup.Display(_itemID, true);
		}
	}

	/// <summary>
	/// Only EQUIP rewards open the item popup on this page. Other reward types, and any slot whose
	/// uniqueID is 0, do nothing.
	/// </summary>
	public void OnClickRewardItemIcon(GameObject _itemIcon)
	{
		if (_itemIcon == null)
		{
			return;
		}
		RewardItemSlot component = _itemIcon.GetComponent<RewardItemSlot>();
		if (!(component == null) && component.uniqueID != 0)
		{
			int uniqueID = component.uniqueID;
			switch (component.Type)
			{
			case TypeREWARDTYPE.REWARD_TYPE.EQUIP:
				DisplayItemInfo(uniqueID);
				break;
			}
		}
	}

	public void OnClickMonsterIcon(GameObject _monsterIcon)
	{
		if (_monsterIcon == null)
		{
			return;
		}
		MonsterSlot component = _monsterIcon.GetComponent<MonsterSlot>();
		// The slot is accepted when its uniqueKey is nonzero. The popup then receives the slot's
		// uniqueID and level.
		if (!(component == null) && component.uniqueKey != 0)
		{
			DisplayMonsterInfo(component.uniqueID, component.GetLevel());
		}
	}

	/// <summary>
	/// For Battle, the stage, scene and bard stage are recorded for the battle flow and
	/// BattleReadyPage opens. For NonBattle, the server is asked to start the scene, with the ID
	/// cast to ushort so only its low 16 bits are sent. For Cleared, the scene is replayed as a
	/// cinematic from its first opening scene.
	/// </summary>
	public void OnClickEnter()
	{
		if (enterType == EnterType.Battle)
		{
			StageManager.SetBattleType(ClientGameDefine.BattleType.Scenario);
			// Battle entry uses the displayed battle stage ID, which is the second one when only
			// the second is set.
			StageManager.StageUniqueID = displayBattleStageID;
			StageManager.SceneID = ClientTableDataBaseDefine.Stage.GetIntColumn(displayBattleStageID, FieldStageInfo.FIELD.BATTLE_SCENE);
			ScenarioManager.BardSongStageID = currentBardStage;
			UIPageManager.SetPage("BattleReadyPage");
			ScenarioManager.Replay = false;
		}
		else if (enterType == EnterType.NonBattle)
		{
			ScenarioManager.BardSongStageID = currentBardStage;
			ScenarioManager.SendStartNonBattle((ushort)currentBardStage);
		}
		else if (enterType == EnterType.Cleared)
		{
			ScenarioManager.Replay = true;
			ISingletonDontDestroy<ScenarioManager>.Instance.Set(currentBardStage, ScenarioState.OpenningScene_1st);
			ISingletonDontDestroy<ScenarioManager>.Instance.PlayCinematic();
		}
	}

	public void OpenHelpPopup()
	{
		HelpManager.OpenHelpPage(TypeHELP.HELP.BARD);
	}
}
