/*
 * Drives a popup showing one daily dungeon for SelectedDay and the chosen area (1 to 3): its area
 * label, name, story text and monster icons. The area last played on each weekday is saved in
 * PlayerPrefs and restored on enable. Areas 2 and 3 can be chosen only after the area before them
 * is cleared. The ready button writes the stage, dungeon and scene ids into StageManager and
 * closes the popup. Monster and item sub-popups move the popup to the center, and HideSubPopup
 * moves it back to orgPosition.
 */
using UnityEngine;

public class DailyDungeonPopup : LobbyPopup
{
	private const int monsterSlotCount = 5;

	public UILabel dayLabel;
	public UILabel clearCountLabel;
	public UILabel areaLabel;
	public UILabel dungeonNameLabel;
	public UILabel dungeonDescLabel;
	public UIToggleEX area1Button;
	public UIToggleEX area2Button;
	public UIToggleEX area3Button;
	public UISprite area2Lock;
	public UISprite area3Lock;
	public RewardItemSlot completeReward;
	public RewardItemSlot additionalReward1;
	public RewardItemSlot additionalReward2;
	public GameObject monsterIconPrefab;
	public UIGrid appearanceMonsterGrid;
	public MonsterInfoPopup monsterInfoPopup;
	public ItemInfoPopup itemInfoPopup;
	private TypeAREALEVEL.AREA_LEVEL area;
	public static DailyDungeonPopup Instance;
	/// <summary>
	/// Resting position of the popup, restored whenever the sub-popups are hidden.
	/// </summary>
	private Vector3 orgPosition = new Vector3(218f, 0f, 0f);

	public static TypeDAY.DAY Today { get; set; }

	public static TypeDAY.DAY SelectedDay { get; set; }

	/// <summary>
	/// Awake builds the monster icon slots and registers the 273 reply handler, so both exist
	/// before the first OnEnable.
	/// </summary>
	private void Awake()
	{
		Initialize();
		NetParserInit();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		Instance = this;
		// The saved area is loaded first because both SetToggle and RefreshAll read the area
		// field.
		LoadLastPlayedArea(SelectedDay);
		SetToggle(area);
		RefreshAll();
		HideSubPopup();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		HideSubPopup();
	}

	/// <summary>
	/// Creates monsterSlotCount (5) icons under the grid; each icon that has a MonsterSlot gets a
	/// click that passes the icon to OnClickMonsterIcon.
	/// </summary>
	private void Initialize()
	{
		for (int i = 0; i < monsterSlotCount; i++)
		{
			GameObject icon = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(monsterIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
			icon.name = "MonsterIcon_" + i.ToString();
			icon.transform.parent = appearanceMonsterGrid.transform;
			icon.transform.localPosition = Vector3.zero;
			icon.transform.localScale = Vector3.one;

			MonsterSlot slot = icon.GetComponent<MonsterSlot>();
			if (slot == null)
			{
				continue;
			}

			EventDelegate clickEvent = new EventDelegate(this, "OnClickMonsterIcon");
			clickEvent.parameters[0] = ClientUtilityDefine.MakeParameter(icon, typeof(GameObject));
			EventDelegate.Add(slot.eventButton.onClick, clickEvent);
		}
		appearanceMonsterGrid.Reposition();
	}

	/// <summary>
	/// Each weekday gets its own PlayerPrefs key; any other value returns an empty key, and Save
	/// and Load then skip PlayerPrefs.
	/// </summary>
	private static string GetLastPlayedAreaKey(TypeDAY.DAY _day)
	{
		switch (_day)
		{
			case TypeDAY.DAY.MONDAY: return "MondayLastPlayedArea";
			case TypeDAY.DAY.TUESDAY: return "TuesdayLastPlayedArea";
			case TypeDAY.DAY.WEDNESDAY: return "WednesdayLastPlayedArea";
			case TypeDAY.DAY.THURSDAY: return "ThursdayLastPlayedArea";
			case TypeDAY.DAY.FRIDAY: return "FridayLastPlayedArea";
			case TypeDAY.DAY.SATURDAY: return "SaturdayLastPlayedArea";
			case TypeDAY.DAY.SUNDAY: return "SundayLastPlayedArea";
			default: return string.Empty;
		}
	}

	private void SaveLastPlayedArea(TypeDAY.DAY _day, TypeAREALEVEL.AREA_LEVEL _area)
	{
		string key = GetLastPlayedAreaKey(_day);
		if (!string.IsNullOrEmpty(key))
		{
			PlayerPrefs.SetInt(key, (int)_area);
		}
	}

	/// <summary>
	/// PlayerPrefs.GetInt returns 0 when the key is missing; AREA_1 is used when there is no key or
	/// the stored value is NONE.
	/// </summary>
	private void LoadLastPlayedArea(TypeDAY.DAY _day)
	{
		area = TypeAREALEVEL.AREA_LEVEL.AREA_1;
		string key = GetLastPlayedAreaKey(_day);
		if (!string.IsNullOrEmpty(key))
		{
			area = (TypeAREALEVEL.AREA_LEVEL)PlayerPrefs.GetInt(key);
		}
		if (area == TypeAREALEVEL.AREA_LEVEL.NONE)
		{
			area = TypeAREALEVEL.AREA_LEVEL.AREA_1;
		}
	}

	/// <summary>
	/// Every display step reads from the same dungeon id, which is found in the table by day and
	/// area.
	/// </summary>
	public override void RefreshAll()
	{
		base.RefreshAll();
		int dungeonUniqueID = ClientTableDataBaseDefine.Daily_Dungeon_Info.GetIDByDayAndArea(SelectedDay, area);
		DisplayAreaSelectWindow();
		DisplayDungeonInfo(dungeonUniqueID);
		DisplayAppearMonsterIcon(dungeonUniqueID);
		DisplayCompleteReward(dungeonUniqueID);
		DisplayAdditionalReward(dungeonUniqueID);
	}

	/// <summary>
	/// Each area has its own localized label and color; any other value gives an empty string.
	/// </summary>
	private string GetAreaString(TypeAREALEVEL.AREA_LEVEL _area)
	{
		if (_area == TypeAREALEVEL.AREA_LEVEL.AREA_1)
		{
			return ClientUtilityDefine.ConvertColorString(Localization.Get("Area1"), ClientGameDefine.normalModeColor);
		}
		if (_area == TypeAREALEVEL.AREA_LEVEL.AREA_2)
		{
			return ClientUtilityDefine.ConvertColorString(Localization.Get("Area2"), ClientGameDefine.eliteModeColor);
		}
		if (_area == TypeAREALEVEL.AREA_LEVEL.AREA_3)
		{
			return ClientUtilityDefine.ConvertColorString(Localization.Get("Area3"), ClientGameDefine.mythModeColor);
		}
		return string.Empty;
	}

	/// <summary>
	/// The two locks are checked separately: area 2 is locked until area 1 is cleared, and area 3
	/// until area 2 is cleared.
	/// </summary>
	private void DisplayAreaSelectWindow()
	{
		dayLabel.text = Localization.Get(SelectedDay.ToString());
		area2Lock.gameObject.SetActive(false);
		area3Lock.gameObject.SetActive(false);
		if (!IsCleared(SelectedDay, TypeAREALEVEL.AREA_LEVEL.AREA_1))
		{
			area2Lock.gameObject.SetActive(true);
		}
		if (!IsCleared(SelectedDay, TypeAREALEVEL.AREA_LEVEL.AREA_2))
		{
			area3Lock.gameObject.SetActive(true);
		}
	}

	private void DisplayDungeonInfo(int _dungeonUniqueID)
	{
		areaLabel.text = GetAreaString(area);
		int stageID = ClientTableDataBaseDefine.Daily_Dungeon_Info.GetIntColumn(_dungeonUniqueID, FieldDailyDungeonInfo.FIELD.STAGE_UID);
		// The stage's index name is used as the localization key for the name, and the same key
		// with "_story" appended for the description.
		string indexName = ClientTableDataBaseDefine.Stage.GetStringColumn(stageID, FieldStageInfo.FIELD.INDEX_NAME, false);
		dungeonNameLabel.text = Localization.Get(indexName);
		dungeonDescLabel.text = Localization.Get(indexName + "_story");
	}

	private void DisplayAppearMonsterIcon(int _dungeonUniqueID)
	{
		int stageID = ClientTableDataBaseDefine.Daily_Dungeon_Info.GetIntColumn(_dungeonUniqueID, FieldDailyDungeonInfo.FIELD.STAGE_UID);
		ClientGameDefine.DisplayAppearMonster(stageID, appearanceMonsterGrid);
	}

	private void DisplayCompleteReward(int _dungeonUniqueID)
	{
	}

	private void DisplayAdditionalReward(int _dungeonUniqueID)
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

	/// <summary>
	/// Opening a sub-popup first hides the other one, then moves this popup to the center so both
	/// fit on screen.
	/// </summary>
	public void DisplayMonsterInfo(int _monsterID, int _level)
	{
		HideSubPopup();
		if (monsterInfoPopup != null)
		{
			monsterInfoPopup.Display(_monsterID, _level);
		}
		transform.localPosition = Vector3.zero;
	}

	public void DisplayItemInfo(int _itemID, int _count)
	{
		HideSubPopup();
		if (itemInfoPopup != null)
		{
			itemInfoPopup.Display(_itemID, true);
		}
		transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Goes from day and area to the dungeon id, then to the stage id, and asks StageManager
	/// whether that stage is cleared in daily dungeon mode.
	/// </summary>
	private bool IsCleared(TypeDAY.DAY _day, TypeAREALEVEL.AREA_LEVEL _area)
	{
		int dungeonUniqueID = ClientTableDataBaseDefine.Daily_Dungeon_Info.GetIDByDayAndArea(_day, _area);
		int stageID = ClientTableDataBaseDefine.Daily_Dungeon_Info.GetIntColumn(dungeonUniqueID, FieldDailyDungeonInfo.FIELD.STAGE_UID);
		return StageManager.IsClearedStage(stageID, TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE.DAILY_DUNGEON);
	}

	/// <summary>
	/// Area values outside AREA_1 to AREA_3 leave the toggles unchanged.
	/// </summary>
	private void SetToggle(TypeAREALEVEL.AREA_LEVEL _area)
	{
		if (_area == TypeAREALEVEL.AREA_LEVEL.AREA_1)
		{
			area1Button.Set(true);
			area2Button.Set(false);
			area3Button.Set(false);
		}
		else if (_area == TypeAREALEVEL.AREA_LEVEL.AREA_2)
		{
			area1Button.Set(false);
			area2Button.Set(true);
			area3Button.Set(false);
		}
		else if (_area == TypeAREALEVEL.AREA_LEVEL.AREA_3)
		{
			area1Button.Set(false);
			area2Button.Set(false);
			area3Button.Set(true);
		}
	}

	public void OnClickReadyButton()
	{
		// The area is saved here, so only areas confirmed with the ready button are restored
		// later.
		SaveLastPlayedArea(SelectedDay, area);
		int dungeonUniqueID = ClientTableDataBaseDefine.Daily_Dungeon_Info.GetIDByDayAndArea(SelectedDay, area);
		int stageID = ClientTableDataBaseDefine.Daily_Dungeon_Info.GetIntColumn(dungeonUniqueID, FieldDailyDungeonInfo.FIELD.STAGE_UID);
		StageManager.StageUniqueID = stageID;
		StageManager.DailyDungeonUniqueID = dungeonUniqueID;
		StageManager.SceneID = ClientTableDataBaseDefine.Stage.GetIntColumn(stageID, FieldStageInfo.FIELD.SCENE_ID);
		StageManager.SetBattleType(ClientGameDefine.BattleType.DailyDungeon);
		gameObject.SetActive(false);
	}

	public void OnTabFirstArea()
	{
		area = TypeAREALEVEL.AREA_LEVEL.AREA_1;
		RefreshAll();
	}

	public void OnTabSecondArea()
	{
		// If area 1 isn't cleared, a notice is shown and the toggles are set back to the area that
		// stays selected.
		if (!IsCleared(SelectedDay, TypeAREALEVEL.AREA_LEVEL.AREA_1))
		{
			ShowNeedClearPreviousArea();
			SetToggle(area);
		}
		else
		{
			area = TypeAREALEVEL.AREA_LEVEL.AREA_2;
			RefreshAll();
		}
	}

	public void OnTabThirdArea()
	{
		if (!IsCleared(SelectedDay, TypeAREALEVEL.AREA_LEVEL.AREA_2))
		{
			ShowNeedClearPreviousArea();
			SetToggle(area);
		}
		else
		{
			area = TypeAREALEVEL.AREA_LEVEL.AREA_3;
			RefreshAll();
		}
	}

	private static void ShowNeedClearPreviousArea()
	{
		ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_NeedClearPreviousArea"), null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
	}

	public void OnClickClose()
	{
		Hide();
	}

	public void OnClickBackground()
	{
		Hide();
	}

	public void OnClickMonsterIcon(GameObject _monsterIcon)
	{
		if (_monsterIcon == null)
		{
			return;
		}

		MonsterSlot slot = _monsterIcon.GetComponent<MonsterSlot>();
		if (slot == null)
		{
			return;
		}

		DisplayMonsterInfo(slot.uniqueID, slot.GetLevel());
	}

	private void NetParserInit()
	{
		Net.Instance.AddNetworkFunction(273, new _NetworkFunction(RecvDailyDungeonStart));
	}

	/// <summary>
	/// Sends packet 272 with the stage id first and then the dungeon id, the reverse of the
	/// parameter order; the reply goes to the handler registered in Awake.
	/// </summary>
	public static void SendDailyDungeonStart(ushort _dungeonID, ushort _stageID)
	{
		ISingletonDontDestroy<Main>.Instance.ShowWait();
		ClientNetwork.PacketSend packetSend = Net.Instance.GetPacketSend(272);
		packetSend.Add<ushort>(ref _stageID);
		packetSend.Add<ushort>(ref _dungeonID);
		Net.Instance.SendPacket(packetSend);
	}

	/// <summary>
	/// The reply starts with an sbyte code: 1 to 6 and 8 show an error dialog with the mapped key
	/// as its text, and any other code shows nothing; the method returns true for every packet that
	/// isn't null.
	/// </summary>
	public static bool RecvDailyDungeonStart(ClientNetwork.PacketRecv packet)
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();
		if (packet == null)
		{
			return false;
		}

		sbyte result = 0;
		packet.parse<sbyte>(ref result);

		string errorKey = null;
		switch (result)
		{
			case 1: errorKey = "NOT_ACCOUNT_LEVEL"; break;
			case 2: errorKey = "NOT_ACCOUNTCURRENCY"; break;
			case 3: errorKey = "NOT_LOWRANK_CLEAR"; break;
			case 4: errorKey = "NOT_TICKET"; break;
			case 5: errorKey = "NOT_GARNET"; break;
			case 6: errorKey = "NOT_DB_DELETE"; break;
			case 8: errorKey = "UNKNOWN_ERROR"; break;
		}

		if (errorKey != null)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "Error", errorKey, null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
		}
		return true;
	}
}
