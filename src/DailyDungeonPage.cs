/*
 * Drives a lobby page that lists the current day's daily dungeons as type tabs, with a row of
 * stage items for each tab. On enable it loads the type-item prefab and then the stage-item prefab
 * from the "ui/dailydungeon.abd" bundle, one after the other, and then requests the day's info
 * from the server (packet 140, reply 141). The reply fills listDungeon and day and calls
 * SetDailyData, which builds the tabs from the table and selects one through ClickDailyType.
 * Picking a stage sends an enter request (142, reply 143), which stores the dungeon id in
 * StageManager and opens the stage info popup. In clientOnly mode no packets are sent: TestDay is
 * used and the remaining time is fixed at 3600.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DailyDungeonPage : RevertiblePage
{
	/// <summary>
	/// Test fields are read only in clientOnly mode, where TestDay replaces the server day.
	/// </summary>
	public bool Test;
	public int TestDay;
	public int[] TestListDungeon;
	/// <summary>
	/// Prefab templates stay inactive under their grids; SetDailyData clones them, and OnEnable
	/// checks for null to decide whether to load them again.
	/// </summary>
	private GameObject dailyDungeonTypeItem;
	private GameObject dailyDungeonStageItem;
	public UIScrollView scrollViewDungeonType;
	public UIScrollView scrollViewDungeonStage;
	public UIGrid gridDungeonType;
	public UIGrid gridDungeonStage;
	public int day;
	private GameObject stageInfoPopup;
	public HelpPopupManager HelpManager;
	/// <summary>
	/// Dungeon uids from the last info reply; ClickDailyType uses them to find the opened stage.
	/// </summary>
	public List<ushort> listDungeon = new List<ushort>();
	private List<DailyDungeonTypeItem> listDailyDungeonTypeItem = new List<DailyDungeonTypeItem>();
	private List<DailyDungeonStageItem> listDailyDungeonStageItem = new List<DailyDungeonStageItem>();
	public int dungeonCount = 1;
	/// <summary>
	/// Number of type items and stage items created once and reused on every refresh.
	/// </summary>
	public int listCount = 5;
	/// <summary>
	/// Table data for the current day: each key maps to a list of dungeon uids, one tab per key.
	/// </summary>
	private Dictionary<int, List<ushort>> listDayDungeon = new Dictionary<int, List<ushort>>();
	/// <summary>
	/// Keys of listDayDungeon in enumeration order; tab i corresponds to keyList[i].
	/// </summary>
	private List<int> keyList = new List<int>();

	public override void RefreshAll()
	{
		base.RefreshAll();
		StopAllCoroutines();
		if (GoBackButton.Instance != null)
		{
			GoBackButton.Instance.DoClick();
		}
	}

	protected override void Awake()
	{
		base.Awake();
		stageInfoPopup = UIPageManager.GetPage("StageInfoPopup", "UI_Popup");
	}

	/// <summary>
	/// In clientOnly mode the same StageManager setup as a successful RecvDungeonEnter runs
	/// locally, without a server round trip.
	/// </summary>
	public void SendDailyDungeonEnter(ushort _dungeonUid)
	{
		if (ClientGlobalDefine.clientOnly)
		{
			StageManager.DailyDungeonUniqueID = _dungeonUid;
			StageManager.DailyDungeonTapID = _dungeonUid;
			StageManager.SetBattleType(ClientGameDefine.BattleType.DailyDungeon);
			if (stageInfoPopup != null)
			{
				stageInfoPopup.SetActive(true);
			}
			return;
		}

		ISingletonDontDestroy<Main>.Instance.ShowWait();
		// The 143 handler is registered before packet 142 is sent, so the reply has a receiver.
		Net.Instance.AddNetworkFunction(143, new _NetworkFunction(RecvDungeonEnter));
		ClientNetwork.PacketSend packetSend = Net.Instance.GetPacketSend(142);
		packetSend.Add<ushort>(ref _dungeonUid);
		Net.Instance.SendPacket(packetSend);
	}

	/// <summary>
	/// Handles the enter reply: a short result where 1 is success, followed by the confirmed
	/// dungeon uid.
	/// </summary>
	public bool RecvDungeonEnter(ClientNetwork.PacketRecv packet)
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();
		if (packet == null)
		{
			return false;
		}

		short result = 0;
		packet.parse<short>(ref result);
		// On failure the dungeon info is requested again to refresh the list, and the result code
		// is shown as its EN_MESSAGE_FLAG.FLAG name.
		if (result != 1)
		{
			SendDailyDungeonInfoReq();
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)result).ToString(), false);
			return false;
		}

		ushort dungeonUid = 0;
		packet.parse<ushort>(ref dungeonUid);
		StageManager.DailyDungeonUniqueID = dungeonUid;
		// Storing the uid as the tap id lets SetDailyData reselect this dungeon's tab the next
		// time the page is built.
		StageManager.DailyDungeonTapID = dungeonUid;
		StageManager.SetBattleType(ClientGameDefine.BattleType.DailyDungeon);
		if (stageInfoPopup != null)
		{
			stageInfoPopup.SetActive(true);
		}
		return true;
	}

	/// <summary>
	/// Sends packet 144 with the uid, then the relation byte, then the friend id; the server reads
	/// fields in this order.
	/// </summary>
	public static void SendDailyDungeonStart(ushort _dungeonUid, long _n64FriendID, byte _byRelation)
	{
		ISingletonDontDestroy<Main>.Instance.ShowWait();
		StageManager.IsDirectRestart = false;
		BattleController.RecvAddBattlePackets();
		ClientNetwork.PacketSend packetSend = Net.Instance.GetPacketSend(144);
		packetSend.Add<ushort>(ref _dungeonUid);
		packetSend.Add<byte>(ref _byRelation);
		packetSend.Add<long>(ref _n64FriendID);
		Net.Instance.SendPacket(packetSend);
		BattleController.InitLoadedUnits();
	}

	/// <summary>
	/// Reply layout: short result (1 means success), dungeon uid, stage uid, an entry count, and
	/// then per entry a byte, a ushort and an int.
	/// </summary>
	public static bool RecvDungeonStart(ClientNetwork.PacketRecv packet)
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();
		if (packet == null)
		{
			return false;
		}

		short result = 0;
		packet.parse<short>(ref result);
		if (result != 1)
		{
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)result).ToString(), false);
			return false;
		}

		ushort dungeonUid = 0;
		ushort stageUid = 0;
		byte count = 0;
		packet.parse<ushort>(ref dungeonUid);
		packet.parse<ushort>(ref stageUid);
		packet.parse<byte>(ref count);

		byte type = 0;
		ushort id = 0;
		int value = 0;
		for (int i = 0; i < count; i++)
		{
			packet.parse<byte>(ref type);
			packet.parse<ushort>(ref id);
			packet.parse<int>(ref value);
		}

		// On success the daily dungeon loading screen takes over.
		ISingletonWithPrefab<LoadingScreen>.Instance.Show(LoadingType.DailyDungeon, true);
		return true;
	}

	public void OnDisable()
	{
		StopAllCoroutines();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (ClientGlobalDefine.clientOnly)
		{
			day = TestDay;
			StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine("ui/dailydungeon.abd", "DailyDungeonTypeItem", new ABFunction(LoadTestPrefabTypeItem), SafeInstantiater.InstantiateType.UI, true, ABLoadingType.Lobby));
			return;
		}

		// The bundle is loaded only while a template is missing; if both are already loaded, the
		// info request is sent straight away.
		if (dailyDungeonTypeItem == null || dailyDungeonStageItem == null)
		{
			StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine("ui/dailydungeon.abd", "DailyDungeonTypeItem", new ABFunction(LoadPrefabTypeItem), SafeInstantiater.InstantiateType.UI, true, ABLoadingType.Lobby));
		}
		else
		{
			SendDailyDungeonInfoReq();
		}
	}

	/// <summary>
	/// clientOnly chain: both prefabs are loaded in order and then SetDailyData(3600) runs without
	/// server data.
	/// </summary>
	private bool LoadTestPrefabTypeItem(Object obj, string abName)
	{
		dailyDungeonTypeItem = obj as GameObject;
		dailyDungeonTypeItem.transform.parent = gridDungeonType.transform;
		dailyDungeonTypeItem.SetActive(false);
		StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine("ui/dailydungeon.abd", "DailyDungeonStageItem", new ABFunction(LoadTestPrefabStageItem), SafeInstantiater.InstantiateType.UI, true, ABLoadingType.Lobby));
		return true;
	}

	private bool LoadTestPrefabStageItem(Object obj, string abName)
	{
		dailyDungeonStageItem = obj as GameObject;
		dailyDungeonStageItem.transform.parent = gridDungeonStage.transform;
		dailyDungeonStageItem.SetActive(false);
		SetDailyData(3600);
		return true;
	}

	private bool LoadPrefabTypeItem(Object obj, string abName)
	{
		if (obj == null)
		{
			return false;
		}

		dailyDungeonTypeItem = obj as GameObject;
		dailyDungeonTypeItem.transform.parent = gridDungeonType.transform;
		dailyDungeonTypeItem.SetActive(false);
		// The stage prefab is loaded only while this page is still active, since Unity refuses to
		// start a coroutine on an inactive object; otherwise the chain stops here and no info
		// request is sent.
		if (gameObject.activeSelf)
		{
			StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine("ui/dailydungeon.abd", "DailyDungeonStageItem", new ABFunction(LoadPrefabStageItem), SafeInstantiater.InstantiateType.UI, true, ABLoadingType.Lobby));
		}
		return true;
	}

	private bool LoadPrefabStageItem(Object obj, string abName)
	{
		if (obj == null)
		{
			return false;
		}

		dailyDungeonStageItem = obj as GameObject;
		dailyDungeonStageItem.transform.parent = gridDungeonStage.transform;
		dailyDungeonStageItem.SetActive(false);
		// The info request goes out only after both templates exist, because SetDailyData clones
		// them.
		SendDailyDungeonInfoReq();
		return true;
	}

	public void SendDailyDungeonInfoReq()
	{
		ISingletonDontDestroy<Main>.Instance.ShowWait();
		Net.Instance.AddNetworkFunction(141, new _NetworkFunction(RecvDailyDungeonInfo));
		ClientNetwork.PacketSend packetSend = Net.Instance.GetPacketSend(140);
		Net.Instance.SendPacket(packetSend);
	}

	/// <summary>
	/// Reply layout: short result (1 means success), a byte that is skipped, a ushort day, a uint
	/// remaining time, and a ushort count followed by that many dungeon uids.
	/// </summary>
	public bool RecvDailyDungeonInfo(ClientNetwork.PacketRecv packet)
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();
		if (packet == null)
		{
			return false;
		}

		short result = 0;
		packet.parse<short>(ref result);
		if (result != 1)
		{
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)result).ToString(), false);
			return false;
		}

		byte unused = 0;
		ushort serverDay = 0;
		uint remainTime = 0u;
		ushort dungeonCountRecv = 0;
		packet.parse<byte>(ref unused);
		packet.parse<ushort>(ref serverDay);
		packet.parse<uint>(ref remainTime);
		packet.parse<ushort>(ref dungeonCountRecv);

		// Cleared before the refill so uids from an earlier reply don't remain.
		listDungeon.Clear();
		ushort dungeonUid = 0;
		for (int i = 0; i < dungeonCountRecv; i++)
		{
			packet.parse<ushort>(ref dungeonUid);
			listDungeon.Add(dungeonUid);
		}

		day = serverDay;
		SetDailyData((int)remainTime);
		return true;
	}

	public void SetDailyData(int remainTime)
	{
		// Rebuilds the day's key-to-dungeon map from the table, using the day taken from the
		// server or from TestDay.
		listDayDungeon = ClientTableDataBaseDefine.Daily_Dungeon_Info.GetDungeonListByDay(day);

		// Type items are created only on the first call; later calls reuse the same listCount
		// items.
		if (listDailyDungeonTypeItem.Count <= 0)
		{
			for (int i = 0; i < listCount; i++)
			{
				GameObject typeObject = ClientGameDefine.CreateDynamicObject(dailyDungeonTypeItem, gridDungeonType.transform, SafeInstantiater.InstantiateType.None);
				DailyDungeonTypeItem typeItem = typeObject.GetComponent<DailyDungeonTypeItem>();
				typeItem.gameObject.SetActive(true);
				listDailyDungeonTypeItem.Add(typeItem);
			}
		}

		keyList = listDayDungeon.Keys.ToList();

		for (int i = 0; i < listDailyDungeonTypeItem.Count; i++)
		{
			listDailyDungeonTypeItem[i].gameObject.SetActive(false);
			// Every pooled tab is hidden, then one tab per key is shown again below; each tab's
			// click calls ClickDailyType with the tab's own object.
			AddClickEvent(listDailyDungeonTypeItem[i].gameObject, "ClickDailyType");
		}

		for (int i = 0; i < keyList.Count; i++)
		{
			listDailyDungeonTypeItem[i].gameObject.SetActive(true);
			// A tab shows the first dungeon in its key's list, and i is passed as its position,
			// which ClickDailyType reads back as tapNumber to index keyList.
			listDailyDungeonTypeItem[i].SetData(listDayDungeon[keyList[i]][0], i, remainTime);
		}

		if (listDailyDungeonStageItem.Count <= 0)
		{
			for (int i = 0; i < listCount; i++)
			{
				GameObject stageObject = ClientGameDefine.CreateDynamicObject(dailyDungeonStageItem, gridDungeonStage.transform, SafeInstantiater.InstantiateType.None);
				DailyDungeonStageItem stageItem = stageObject.GetComponent<DailyDungeonStageItem>();
				stageItem.gameObject.SetActive(true);
				stageItem.SetLockLayer(false);
				listDailyDungeonStageItem.Add(stageItem);
			}
		}

		// Selection order: first the tab whose dungeonUID matches StageManager.DailyDungeonTapID,
		// and if there is none, the first tab; nothing is selected when the day has no keys.
		if (keyList != null && keyList.Count > 0 && listDailyDungeonTypeItem.Count > 0)
		{
			if (StageManager.DailyDungeonTapID > 0)
			{
				DailyDungeonTypeItem selectedItem = listDailyDungeonTypeItem.Find(rhs => rhs.dungeonUID == StageManager.DailyDungeonTapID);
				if (selectedItem != null)
				{
					ClickDailyType(selectedItem.gameObject);
				}
				else
				{
					ClickDailyType(listDailyDungeonTypeItem[0].gameObject);
				}
			}
			else
			{
				ClickDailyType(listDailyDungeonTypeItem[0].gameObject);
			}
		}

		scrollViewDungeonType.ResetPosition();
	}

	/// <summary>
	/// Marks the clicked tab as checked, then fills the stage items with that key's dungeons and
	/// unlocks the ones the player can enter.
	/// </summary>
	public void ClickDailyType(GameObject selectObject)
	{
		DailyDungeonTypeItem typeItem = selectObject.GetComponent<DailyDungeonTypeItem>();
		if (typeItem == null)
		{
			return;
		}

		for (int i = 0; i < listDailyDungeonTypeItem.Count; i++)
		{
			listDailyDungeonTypeItem[i].SetCheck(false);
		}
		typeItem.SetCheck(true);

		// tapNumber has to be the position the tab was given in SetDailyData, or this picks
		// another key's stages.
		int key = keyList[typeItem.tapNumber];

		for (int i = 0; i < listDailyDungeonStageItem.Count; i++)
		{
			listDailyDungeonStageItem[i].gameObject.SetActive(false);
		}

		if (keyList != null && keyList.Count > 0 && listDayDungeon[key] != null && listDayDungeon[key].Count > 0)
		{
			List<ushort> dungeons = listDayDungeon[key];
			for (int i = 0; i < dungeons.Count; i++)
			{
				// Stage i shows dungeon i of the list; clicking it calls SendDailyDungeonEnter.
				listDailyDungeonStageItem[i].gameObject.SetActive(true);
				listDailyDungeonStageItem[i].SetData(dungeons[i], new DailyDungeonStageItem.DungeonEnter(SendDailyDungeonEnter));
				listDailyDungeonStageItem[i].SetLockLayer(true);
			}

			// Finds the first shown stage whose uid is in the server's listDungeon; List.Find
			// returns 0 when there is no match, and 0 means nothing was found.
			uint openedDungeonUid = 0u;
			for (int i = 0; i < dungeons.Count; i++)
			{
				int index = i;
				openedDungeonUid = listDungeon.Find(rhs => rhs == listDailyDungeonStageItem[index]._dungeonUid);
				if (openedDungeonUid != 0u)
				{
					break;
				}
			}

			int openLevel = 0;
			if (openedDungeonUid != 0u)
			{
				// The opened dungeon's AREA_LEVEL decides how many stages are unlocked.
				openLevel = ClientTableDataBaseDefine.Daily_Dungeon_Info.GetIntColumn((int)openedDungeonUid, FieldDailyDungeonInfo.FIELD.AREA_LEVEL);
			}

			// Unlocks items 0 to openLevel inclusive, stopping at the pool size; for example,
			// openLevel 2 unlocks items 0, 1 and 2, and no match leaves only item 0 unlocked.
			for (int i = 0; i <= openLevel; i++)
			{
				if (listDailyDungeonStageItem.Count <= i)
				{
					break;
				}
				listDailyDungeonStageItem[i].SetLockLayer(false);
			}

			if (listDungeon.Count <= 0)
			{
				listDailyDungeonStageItem[0].SetLockLayer(false);
			}
		}

		gridDungeonType.Reposition();
		gridDungeonStage.Reposition();
		// Resets the stage scroll view after a short delay (see ReSetPostion).
		StartCoroutine(ReSetPostion());
	}

	/// <summary>
	/// Calls ResetPosition 0.01 seconds later, not in the same frame as the grid Reposition calls
	/// in ClickDailyType.
	/// </summary>
	public IEnumerator ReSetPostion()
	{
		yield return new WaitForSeconds(0.01f);
		scrollViewDungeonStage.ResetPosition();
	}

	/// <summary>
	/// Adds an NGUI click delegate that calls the method named callFunc on this page, passing obj
	/// as its first argument; obj needs a UIButton, and callFunc must name a method that takes one
	/// GameObject.
	/// </summary>
	public void AddClickEvent(GameObject obj, string callFunc)
	{
		EventDelegate clickEvent = new EventDelegate(this, callFunc);
		clickEvent.parameters[0] = ClientUtilityDefine.MakeParameter(obj, typeof(GameObject));
		EventDelegate.Add(obj.GetComponent<UIButton>().onClick, clickEvent);
	}

	public void OnTouchHelpButton()
	{
		HelpManager.InitDescTab(TypeHELP.HELP.DAILY_DUNGEON);
	}
}
