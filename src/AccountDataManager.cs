/*
 * Holds the signed-in account's state in static properties and keeps it in step with the game
 * server. Init registers one receive handler per acknowledgement id with Net. Those handlers parse
 * each reply in a fixed field order and write level, currencies, slot counts, attendance and gacha
 * cooldowns into the statics, into ResourceMenu or into other managers. Login runs in steps:
 * SendLoginData connects, SendLoginReq sends the credentials, and RecvLogin reports back through
 * the instance callbacks. ackChecker lists bulk-data replies still outstanding, and ServerTime
 * with _startTime is the reference the cooldown getters measure elapsed local time against.
 */
using UnityEngine;
using System.Collections.Generic;
using ClientNetwork;
using System;

public class AccountDataManager : ISingletonDontDestroy<AccountDataManager> {
	public delegate void OnLoginFailed();
	public delegate void OnLoginSucceed();
	public delegate void OnMakeNicknameFailed(string errorTextKey);
	public delegate void OnRecvServerTimeCallBack();
	public delegate void OpenCreateNicknamePopupCallback();

	/// <summary>
	/// Instance callbacks set by callers. RecvLogin and RecvMakeNickName check each one for null
	/// before invoking it, so leaving one unset only skips that notification.
	/// </summary>
	public OpenCreateNicknamePopupCallback	openCreateNicknamePopupCallback;
	public OnLoginFailed					onLoginFailed;
	public OnLoginSucceed					onLoginSucceed;
	public OnMakeNicknameFailed				onMakeNicknameFailed;

	/// <summary>
	/// Account state is static, so it outlives scenes and is shared by every handler in this class.
	/// </summary>
	public static uint		CommunityUserIndex		{ get; set; }
	public static string	UserName				{ get; set; }
	public static long		AccountUnique			{ get; set; }
	public static long		RepresentHeroUniqueKey	{ get; set; }

	public static int		level					{ get; set; }
	public static uint		exp						{ get; set; }
	public static int		ELOScore				{ get; set; }
	public static TypePVPTIER.PVP_TIER	LeagueTier	{ get; set; }
	public static int		gold					{ get; set; }
	public static int		garnet					{ get; set; }
	public static int		freegarnet				{ get; set; }
	public static int		crystal					{ get; set; }
	public static int		mandolin				{ get; set; }
    public static int       maxMandolin             { get; set; }
	public static int		arenaCoin				{ get; set; }
	public static int		friendship_point		{ get; set; }

	public static byte		AttendanceType			{ get; set; }
	public static byte		AttendanceCount			{ get; set; }
	public static byte		AttendanceState			{ get; set; }

	/// <summary>
	/// Last server time received by RecvRefreshServerTime. It is always written together with
	/// _startTime, and the cooldown getters rely on the two matching.
	/// </summary>
	public static uint		ServerTime				{ get; set; }
	/// <summary>
	/// Cooldown end on the same scale as ServerTime, as received in RecvGachaStoreInfo; zero means
	/// no cooldown.
	/// </summary>
	public static uint		ServerGachaGarnetCoolTime		{ get; set; }
	/// <summary>
	/// Returns the seconds left on the garnet gacha cooldown, or zero when none is set or it has
	/// already passed. The local time elapsed since the last server time sync is subtracted from
	/// the gap between the cooldown and ServerTime. For example, cooldown 1000, ServerTime 700 and
	/// 120 seconds elapsed gives 1000 - 700 - 120 = 180.
	/// </summary>
	public static uint GetGachaGarnetCoolTime()
	{
		if (ServerGachaGarnetCoolTime == 0)
			return ServerGachaGarnetCoolTime;

		// Local time of day in seconds, 0 to 86399, the same measure _startTime is stored in.
		uint hour	= (uint)(DateTime.Now.Hour);
		uint min	= (uint)(DateTime.Now.Minute);
		uint sec	= (uint)(DateTime.Now.Second);
		ulong currtime = (ulong)(sec + min * 60 + hour * 60 * 60);
		// If the clock has passed midnight since _startTime was taken, a day is added so the
		// elapsed time stays positive. With _startTime 86340 (23:59:00) and now 60 (00:01:00),
		// currtime becomes 86460 and the elapsed time is 120.
		if (currtime < _startTime)
			currtime += 24 * 60 * 60;

		// The subtraction is done in long, so a cooldown below ServerTime goes negative and
		// returns zero.
		long remainingTime = ((long)ServerGachaGarnetCoolTime - ServerTime - Convert.ToInt64(currtime - _startTime));
		if (remainingTime <= 0)
			return 0;
		else
			return (uint)remainingTime;
	}
	public static uint ServerGachaFriendCoolTime	{ get; set; }
	/// <summary>
	/// Same computation as GetGachaGarnetCoolTime, applied to the friend gacha cooldown.
	/// </summary>
	public static uint GetGachaFriendCoolTime()
	{
		if (ServerGachaFriendCoolTime == 0)
			return ServerGachaFriendCoolTime;

		uint hour	= (uint)(DateTime.Now.Hour);
		uint min	= (uint)(DateTime.Now.Minute);
		uint sec	= (uint)(DateTime.Now.Second);
		ulong currtime = (ulong)(sec + min * 60 + hour * 60 * 60);
		if (currtime < _startTime)
			currtime += 24 * 60 * 60;

		long remainingTime = ((long)ServerGachaFriendCoolTime - ServerTime - Convert.ToInt64(currtime - _startTime));
		if (remainingTime <= 0)
			return 0;
		else
			return (uint)remainingTime;
	}

	/// <summary>
	/// Local seconds since midnight, captured when ServerTime was last set or by TestSetting; the
	/// cooldown getters subtract it from the current time of day.
	/// </summary>
	private static ulong _startTime = 0;

	/// <summary>
	/// Set by SendLoginReq to the id sent in the login request.
	/// </summary>
	public static long		m_nMyAccountID = 0;

	/// <summary>
	/// Acknowledgement ids still awaited. The four bulk-data ids are added at registration and
	/// again on Reconnect, and LOAD_INFO_DONE is added by SendLoadInfoDone. The handlers in this
	/// class remove their own id on success only. List.Remove drops a single occurrence per call.
	/// </summary>
	public static List<int> ackChecker = new List<int>();

	/// <summary>
	/// Single pending callback slot: SendRefreshServerTime overwrites any earlier one, and
	/// RecvRefreshServerTime runs it once and then clears it.
	/// </summary>
	public static OnRecvServerTimeCallBack _onRecvServerTimeCB = null;

	/// <summary>
	/// In client-only mode test values are filled in first; handler registration happens in both
	/// modes.
	/// </summary>
	public void Init()
	{
		if (ClientGlobalDefine.clientOnly) {
			TestSetting();
		}

		LoginPageNetworkInit();
	}

    public static void SetCharacterInfo(LoadDBChar loadCharInfo)
    {
    }

    /// <summary>
    /// mandolin is set before AccountKeyManager.Init runs, so the key manager's setup sees the
    /// loaded value.
    /// </summary>
    public static void SetKeyItemInfo(LoadDBKeyItemInfo loadKeyItemInfo)
    {
        mandolin = loadKeyItemInfo.m_iStageKey;

        ISingletonDontDestroy<AccountKeyManager>.Instance.Init();
    }

	protected override void OnDestroy()
	{
	}

	#region DebugSetting
	/// <summary>
	/// ServerTime is not set here. If it is still zero, a cooldown of 99999 counts down from 99999
	/// seconds, starting at the _startTime captured at the end of this method.
	/// </summary>
	private void TestSetting()
	{
		UserName = "Player";
		level = 99;
		gold = 99999;
		freegarnet = 99999;
		garnet = 99999;
		mandolin = 99999999;
        maxMandolin = 99999999;
		arenaCoin = 99999999;
		friendship_point = 9999999;

		AttendanceCount = 1;
		AttendanceState = 0;
		AttendanceType = 1;

		ServerGachaGarnetCoolTime = 99999;
		ServerGachaFriendCoolTime = 99999;

		uint hour	= (uint)(DateTime.Now.Hour);
		uint min	= (uint)(DateTime.Now.Minute);
		uint sec	= (uint)(DateTime.Now.Second);
		_startTime = (ulong)(sec + min * 60 + hour * 60 * 60);
    }
    #endregion

    #region NETWORK
    /// <summary>
    /// Maps each ACK id to one handler on Net. The four ids added to ackChecker are the bulk-data
    /// replies whose handlers are registered just before. Always returns true.
    /// </summary>
    public bool LoginPageNetworkInit ()
	{
		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.PING,					RecvPing);
		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.CLOSE,					RecvClose);
		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.LOGIN,					RecvLogin);
		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.MAKENICKNAME,	        RecvMakeNickName);
        
        // The arena, raid and scenario managers register their own handlers at this point.
        ArenaManager.NetInit();
        RaidManager.NetInit();

		ISingletonDontDestroy<ScenarioManager>.Instance.NetInit();

        Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.GET_ACCOUNT_INFO,		RecvAccountInfo);
        Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.GET_ACQUIRED_UNIT_LIST,  AcquiredUnitList.RecvHeroList);
		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.GET_ITEM_LIST,			 ItemDataManager.RecvItemList);
		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.GET_MATERIAL_LIST,		 ItemDataMaterialManager.RecvMaterialList);

        ackChecker.Add((int)EN_NETWORK.ACK.GET_ACCOUNT_INFO);
		ackChecker.Add((int)EN_NETWORK.ACK.GET_ACQUIRED_UNIT_LIST);
		ackChecker.Add((int)EN_NETWORK.ACK.GET_ITEM_LIST);
		ackChecker.Add((int)EN_NETWORK.ACK.GET_MATERIAL_LIST);

		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.LOAD_INFO_DONE,			RecvLoadInfoDone);

		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.REFRESH_SERVER_TIME,	RecvRefreshServerTime);

		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.MAIL_LIST,				ISingletonDontDestroy<MailSystemManager>.Instance.RecvFirstMailList);

		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.GET_STORE_INFO,				ISingletonDontDestroy<StorePreloadManager>.Instance.RecvStoreInfo);
		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.GET_GACHA_STORE_INFO,		RecvGachaStoreInfo);

		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.ATTENDANCE_CHECK,			RecvAttendanceCheck);

		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.GET_FRIEND_LIST,			ISingletonDontDestroy<FriendManager>.Instance.RecvFriendList);
		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.GET_RECOMMEND_LIST,			ISingletonDontDestroy<FriendManager>.Instance.RecvRecommendList);

		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.GET_RECEIVED_REQUEST_LIST,	ISingletonDontDestroy<FriendManager>.Instance.RecvReceivedRequestList);
		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.GET_REQUESTED_LIST,			ISingletonDontDestroy<FriendManager>.Instance.RecvRequestedList);
        
		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.INSERT_HERO_INFO,			AcquiredUnitList.RecvInsertHeroInfo);
        Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.DELETE_HERO_INFO,			AcquiredUnitList.RecvDeleteHeroInfo);
		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.INSERT_ITEM_INFO,			ItemDataManager.RecvInsertItemInfo);
		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.DELETE_ITEM_INFO,			ItemDataManager.RecvDeleteItemInfo);
		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.UPDATE_MATERIAL_INFO,		ItemDataMaterialManager.RecvUpdateMaterialInfo);

		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.UPDATE_GOLD,				RecvUpdateGold);					
		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.UPDATE_GARNET,				RecvUpdateGarnet);					
		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.UPDATE_FREEGARNET,			RecvUpdateFreeGarnet);					
		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.UPDATE_CRYSTAL,				RecvUpdateCrystal);					
		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.UPDATE_FRIENDSHIP_POINT,	RecvUpdateFriendShipPoint);					
		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.UPDATE_ARENA_COIN,			RecvUpdateArenaCoin);
		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.UPDATE_MANDOLIN,			RecvUpdateManDolin);

        Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.SEND_ARENA_STATICS,		    ArenaManager.RecvHeroPickStatics);
        Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.SEND_UPDATE_MANDOLIN,   RecvSendUpdateManDolin);
		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.CURRENCY_INFO,			RecvCurrencyInfo);

		Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.BATTLE_EXIT,			BattleController.RecvBattleExit);

        Net.Instance.AddNetworkFunction((int)EN_NETWORK.ACK.PVP_END,				BattleController.RecvPvpEnd);

		return true;
	}
	/// <summary>
	/// Only prepares the connection. A zero vid gets a warning popup and returns false. Otherwise
	/// it enables response checking, connects if not already connected and shows the wait
	/// indicator. The login packet itself is sent by SendLoginReq.
	/// </summary>
	public bool	SendLoginData(long vid, string sessionToken)
	{
		if (vid == 0)
		{
			Main.Instance.PopupDialogDefault (PopupDialog.Type.ConfirmButton, Localization.Get ("Warning"), Localization.Get ("msg_InputAccountID"));
			return false;
		}
			

		Net.Instance.ResponeCheckStart = true;

		if (ClientGlobalDefine.gameServerConnected == 0)
		{
			Net.Instance.ConnectGameServer(ClientGlobalDefine.serverIP);
		}

		Main.Instance.ShowWait();

		return true;
	}

	/// <summary>
	/// Stores vid as the local account id before sending, so it is set even if the login reply
	/// reports failure.
	/// </summary>
	public void	SendLoginReq(long vid, string _strSessionToken, bool isGuest)
	{
		m_nMyAccountID = vid;

		_SendLogin(vid, _strSessionToken, isGuest);
	}

	public void	SendMakeNickName(long vid, string nickName, bool isGuest)
	{
		_SendMakeNickName(nickName);
	}
	
	private void	_SendLogin(long vid, string subValue, bool isGuest)
	{
		// RecvLogin hides this wait indicator on its nickname path and its failure path.
		Main.Instance.ShowWait();

		byte isGuestByte	= Convert.ToByte(isGuest);
		
		// Field order is the wire format the server reads: id, session token, guest flag as a byte
		// (1 or 0 from Convert.ToByte), a short fixed at 1, device name, device id.
		PacketSend packet	= Net.Instance.GetPacketSend((int)EN_NETWORK.REQ.LOGIN);
		packet.Add(ref vid);
		packet.Add(ref subValue);
		packet.Add(ref isGuestByte);
		short nation		= 1;
		packet.Add(ref nation);
		packet.Add(ref HiveData._deviceName);
		packet.Add(ref HiveData._did);
		Net.Instance.SendPacket(packet);
	}

	private void	_SendMakeNickName(string nickName)
	{
		// RecvMakeNickName hides this wait indicator only on failure, and only when a listener is
		// set.
		Main.Instance.ShowWait();

		PacketSend packet = Net.Instance.GetPacketSend ((int)EN_NETWORK.REQ.MAKENICKNAME);
		packet.Add (ref nickName);
		Net.Instance.SendPacket (packet);
	}

	/// <summary>
	/// Parses the full account snapshot. A non-success flag shows a notice and returns before any
	/// state changes. Fields are read in wire order into locals and applied afterwards. HelpCount
	/// and the clear-stage entries are the exceptions: they are stored as soon as they are read.
	/// </summary>
	public static bool RecvAccountInfo (PacketRecv packet)
	{
		short flag = 0;
		packet.parse(ref flag);
		// flag is read as a short but compared against the byte value of _SUCCESS; the same check
		// appears in most handlers in this class.
		if ((byte)EN_MESSAGE_FLAG.FLAG._SUCCESS != flag)
		{
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)flag).ToString(), false);
			return false;
		}

		//ID base
		long aUnique				= 0;
		
		//CHAR
		short lvl					= 0;
		uint e						= 0;

		short heroSlot				= 0;
		short itemSlot				= 0;
		short materialSlot			= 0;

		//MONEY
		int c						= 0;
		int ga						= 0;
		int	fga						= 0;
		int g						= 0;
		short fp					= 0;
		int ac						= 0;
		short m						= 0;
		short mm					= 0;

		//KEY
		uint keyTime				= 0;
		long     RepresentHeroUKey = 0;

		int achievementPoint		= 0;

		packet.parse<long>(ref aUnique);
		packet.parse<short>(ref lvl);
		packet.parse<uint>(ref e);

		packet.parse<short>(ref heroSlot);
		packet.parse<short>(ref itemSlot);
		packet.parse<short>(ref materialSlot);

		packet.parse<int>(ref c);
		packet.parse<int>(ref ga);
		packet.parse<int>(ref fga);
		packet.parse<int>(ref g);
		packet.parse<short>(ref fp);
		packet.parse<int>(ref ac);
		packet.parse<short>(ref m);
		packet.parse<short>(ref mm);

		packet.parse<uint>(ref keyTime);
		packet.parse<long>(ref RepresentHeroUKey);

		packet.parse<int>(ref achievementPoint);
		// The achievementPoint value from the packet goes straight into FriendManager.HelpCount.
		ISingletonDontDestroy<FriendManager>.Instance.HelpCount	= achievementPoint;

		//STAGE INFO
		short clearStageCnt			= 0;
		// Each entry is a short stage value followed by a byte difficulty. A count of zero yields
		// empty arrays and adds no stage info.
		packet.parse<short>(ref clearStageCnt);
		
		short[] ClearStageInfos		= new short[clearStageCnt];
		byte[] StageDifficultys		= new byte[clearStageCnt];
        for ( int i = 0; i < clearStageCnt; i++)
        {
            packet.parse<short>(ref ClearStageInfos[i]);
            packet.parse<byte>(ref StageDifficultys[i]);
			StageManager.AddClearStageInfo(ClearStageInfos[i], StageDifficultys[i]);
        }

		AccountUnique = aUnique;
		level = (int)lvl;
		exp = e;
		ISingletonDontDestroy<AcquiredUnitList>.Instance.CurrentSlotCountID	= heroSlot;
		ISingletonDontDestroy<ItemDataManager>.Instance.CurrentSlotCountID	= itemSlot;
		ISingletonDontDestroy<ItemDataMaterialManager>.Instance.CurrentSlotCountID = materialSlot;
		
		// The static setter is used so values are stored even when ResourceMenu has no instance;
		// the display refresh below runs only when an instance exists.
		ResourceMenu.SetGoodsDataStatic(TypeCOSTTYPE.COST_TYPE.CRYSTAL,	c);
		ResourceMenu.SetGoodsDataStatic(TypeCOSTTYPE.COST_TYPE.GARNET,	ga);
		ResourceMenu.SetGoodsDataStatic(TypeCOSTTYPE.COST_TYPE.FREEGARNET,	fga);
		ResourceMenu.SetGoodsDataStatic(TypeCOSTTYPE.COST_TYPE.GOLD,		g);
		ResourceMenu.SetGoodsDataStatic(TypeCOSTTYPE.COST_TYPE.FRIENDSHIP_POINT,	fp);
		ResourceMenu.SetGoodsDataStatic(TypeCOSTTYPE.COST_TYPE.ARENACOIN,	ac);
		// maxMandolin is written before the MANDOLIN value is applied, the same order every
		// mandolin handler in this class uses.
		maxMandolin =		mm;
		ResourceMenu.SetGoodsDataStatic(TypeCOSTTYPE.COST_TYPE.MANDOLIN,	m);
		ISingletonDontDestroy<AccountKeyManager>.Instance.SetTime(keyTime);

		RepresentHeroUniqueKey = RepresentHeroUKey;

        if (ResourceMenu.Instance != null)
            ResourceMenu.Instance.UpdateCurrentGoods();

		// Marks the account info reply as received.
		ackChecker.Remove((int)EN_NETWORK.ACK.GET_ACCOUNT_INFO);
		return true;
	}
	public static void SendCurrencyInfo()
	{
		// RecvCurrencyInfo hides this wait indicator.
		Main.Instance.ShowWait();

		PacketSend packet = Net.Instance.GetPacketSend((int)EN_NETWORK.REQ.CURRENCY_INFO);
		Net.Instance.SendPacket(packet);
	}

	/// <summary>
	/// As in RecvAccountInfo, GARNET is set to the paid garnet and FREEGARNET to the free garnet.
	/// </summary>
	public static bool RecvCurrencyInfo(PacketRecv packet)
	{
		// Hidden before the flag check, so a failed reply does not leave the wait indicator
		// showing.
		Main.Instance.HideWait();

		short flag = 0;
		packet.parse(ref flag);
		if ((byte)EN_MESSAGE_FLAG.FLAG._SUCCESS != flag)
		{
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)flag).ToString(), false);
			return false;
		}

		short heroSlot = 0;
		short itemSlot = 0;
		short materialSlot = 0;
				
		int cystal = 0;
		int garnet = 0;
		int freegarnet = 0;
		int gold = 0;

		short friendship_point = 0;
		int arenaCoin = 0;

		short mandolin = 0;
		short	maxmandolin = 0;
		uint keyTime = 0;
	
		// Same layout as the slot-count-through-keyTime section of RecvAccountInfo, without the
		// id, level, exp and later fields.
		packet.parse<short>(ref heroSlot);
		packet.parse<short>(ref itemSlot);
		packet.parse<short>(ref materialSlot);
		packet.parse<int>(ref cystal);
		packet.parse<int>(ref garnet);
		packet.parse<int>(ref freegarnet);
		packet.parse<int>(ref gold);
		packet.parse<short>(ref friendship_point);
		packet.parse<int>(ref arenaCoin);
		packet.parse<short>(ref mandolin);
		packet.parse<short>(ref maxmandolin);
		packet.parse<uint>(ref keyTime);

		ISingletonDontDestroy<AcquiredUnitList>.Instance.CurrentSlotCountID = heroSlot;
		ISingletonDontDestroy<ItemDataManager>.Instance.CurrentSlotCountID = itemSlot;
		ISingletonDontDestroy<ItemDataMaterialManager>.Instance.CurrentSlotCountID = materialSlot;

		ResourceMenu.SetGoodsDataStatic(TypeCOSTTYPE.COST_TYPE.CRYSTAL, cystal);
		ResourceMenu.SetGoodsDataStatic(TypeCOSTTYPE.COST_TYPE.GARNET, garnet);
		ResourceMenu.SetGoodsDataStatic(TypeCOSTTYPE.COST_TYPE.FREEGARNET, freegarnet);
		ResourceMenu.SetGoodsDataStatic(TypeCOSTTYPE.COST_TYPE.GOLD, gold);
		ResourceMenu.SetGoodsDataStatic(TypeCOSTTYPE.COST_TYPE.FRIENDSHIP_POINT, friendship_point);
		ResourceMenu.SetGoodsDataStatic(TypeCOSTTYPE.COST_TYPE.ARENACOIN, arenaCoin);
		maxMandolin = maxmandolin;
		ResourceMenu.SetGoodsDataStatic(TypeCOSTTYPE.COST_TYPE.MANDOLIN, mandolin);
		ISingletonDontDestroy<AccountKeyManager>.Instance.SetTime(keyTime);

		return true;
	}

	/// <summary>
	/// The callback is stored after the request is sent. A second call before the reply replaces
	/// it, and the first callback is then never run.
	/// </summary>
	public static void SendRefreshServerTime(OnRecvServerTimeCallBack cb)
	{
		PacketSend packet = Net.Instance.GetPacketSend ((int)EN_NETWORK.REQ.REFRESH_SERVER_TIME);
		Net.Instance.SendPacket (packet);
		_onRecvServerTimeCB = cb;
	}

	public static bool RecvRefreshServerTime(PacketRecv packet)
	{
		short flag = 0;
		packet.parse (ref flag);
		if ((byte)EN_MESSAGE_FLAG.FLAG._SUCCESS != flag)
		{
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)flag).ToString(), false);
			return false;
		}

		uint time = 0;
		packet.parse (ref time);

		ServerTime = time;

		// ServerTime and _startTime are captured together so the cooldown getters can measure
		// elapsed local time from this moment.
		uint hour	= (uint)(DateTime.Now.Hour);
		uint min	= (uint)(DateTime.Now.Minute);
		uint sec	= (uint)(DateTime.Now.Second);
		_startTime = (ulong)(sec + min * 60 + hour * 60 * 60);

		// Runs only on a success reply; on failure the stored callback stays pending for the next
		// reply.
		if(_onRecvServerTimeCB != null)
		{
			_onRecvServerTimeCB();
			_onRecvServerTimeCB = null;
		}

		return true;
	}	

	/// <summary>
	/// Stores both gacha cooldowns as received, garnet first and then friend; the getters turn them
	/// into remaining seconds.
	/// </summary>
	public static bool RecvGachaStoreInfo (PacketRecv packet)
	{
		short flag = 0;
		packet.parse (ref flag);
		if ((byte)EN_MESSAGE_FLAG.FLAG._SUCCESS != flag)
		{
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)flag).ToString(), false);
			return false;
		}

		uint nGarnetCooltime = 0;
		uint nFriendCooltime = 0;
		packet.parse (ref nGarnetCooltime);
		packet.parse (ref nFriendCooltime);

		ServerGachaGarnetCoolTime = nGarnetCooltime;
		ServerGachaFriendCoolTime = nFriendCooltime;

		return true;
	}

	public static void SendLoadInfoDone()
	{
		Main.Instance.ShowWait ();

		PacketSend packet	= Net.Instance.GetPacketSend((int)EN_NETWORK.REQ.LOAD_INFO_DONE);
		Net.Instance.SendPacket(packet);

		// Added after sending; RecvLoadInfoDone removes it on success.
		ackChecker.Add ((int)EN_NETWORK.ACK.LOAD_INFO_DONE);
	}
    /// <summary>
    /// Hides the wait indicator whatever the flag is. On success it removes LOAD_INFO_DONE from
    /// ackChecker and refreshes every visible window. If the current scene is Battle and the battle
    /// type is anything but Arena, it also calls BattleController.SendRegame.
    /// </summary>
    public static bool RecvLoadInfoDone(PacketRecv packet)
    {
		Main.Instance.HideWait ();

        short flag = 0;
        packet.parse(ref flag);
        if ((byte)EN_MESSAGE_FLAG.FLAG._SUCCESS != flag)
        {
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)flag).ToString(), false);
            return false;
        }

		ackChecker.Remove((int)EN_NETWORK.ACK.LOAD_INFO_DONE);

        UIPageManager.RefreshAllShowingWindow();

		if(Main.CurrentScene == SceneType.Battle)
		{
			if(StageManager.BattleType != ClientGameDefine.BattleType.Arena)
			{
				BattleController.SendRegame();
			}
		}
			
        return true;
    }

    #region RECEIVE_UPDATE
    /// <summary>
    /// Each RecvUpdate currency handler reads the flag, then one value, and passes that value to
    /// ResourceMenu.Instance.SetGoodsData under its cost type.
    /// </summary>
    public static bool RecvUpdateGold(PacketRecv packet)
	{
		short flag = 0;
		packet.parse(ref flag);
		if ((byte)EN_MESSAGE_FLAG.FLAG._SUCCESS != flag)
		{
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)flag).ToString(), false);
			return false;
		}

		int updateValue = 0;
		packet.parse(ref updateValue);
		ResourceMenu.Instance.SetGoodsData(TypeCOSTTYPE.COST_TYPE.GOLD,	updateValue);

		return true;
	}
	public static bool RecvUpdateGarnet(PacketRecv packet)
	{
		short flag	= 0;
		packet.parse(ref flag);
		if ((byte)EN_MESSAGE_FLAG.FLAG._SUCCESS != flag)
		{
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)flag).ToString(), false);
			return false;
		}

		int updateValue = 0;
		packet.parse(ref updateValue);
		ResourceMenu.Instance.SetGoodsData(TypeCOSTTYPE.COST_TYPE.GARNET,	updateValue);

		return true;
	}
	public static bool RecvUpdateFreeGarnet(PacketRecv packet)
	{
		short flag	= 0;
		packet.parse(ref flag);
		if ((byte)EN_MESSAGE_FLAG.FLAG._SUCCESS != flag)
		{
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)flag).ToString(), false);
			return false;
		}

		int updateValue = 0;
		packet.parse(ref updateValue);
		ResourceMenu.Instance.SetGoodsData(TypeCOSTTYPE.COST_TYPE.FREEGARNET,	updateValue);

		return true;
	}
	public static bool RecvUpdateCrystal(PacketRecv packet)
	{
		short flag = 0;
		packet.parse(ref flag);
		if ((byte)EN_MESSAGE_FLAG.FLAG._SUCCESS != flag)
		{
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)flag).ToString(), false);
			return false;
		}

		int updateValue = 0;
		packet.parse(ref updateValue);
		ResourceMenu.Instance.SetGoodsData(TypeCOSTTYPE.COST_TYPE.CRYSTAL,	updateValue);

		return true;
	}
	public static bool RecvUpdateFriendShipPoint(PacketRecv packet)
	{
		short flag = 0;
		packet.parse(ref flag);
		if ((byte)EN_MESSAGE_FLAG.FLAG._SUCCESS != flag)
		{
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)flag).ToString(), false);
			return false;
		}

		// Friendship points arrive as a short, unlike the int currencies.
		short updateValue = 0;
		packet.parse(ref updateValue);
		ResourceMenu.Instance.SetGoodsData(TypeCOSTTYPE.COST_TYPE.FRIENDSHIP_POINT,	updateValue);

		return true;
	}
	public static bool RecvUpdateArenaCoin(PacketRecv packet)
	{
		short flag = 0;
		packet.parse(ref flag);
		if ((byte)EN_MESSAGE_FLAG.FLAG._SUCCESS != flag)
		{
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)flag).ToString(), false);
			return false;
		}

		int updateValue = 0;
		packet.parse(ref updateValue);
		ResourceMenu.Instance.SetGoodsData(TypeCOSTTYPE.COST_TYPE.ARENACOIN,	updateValue);

		return true;
	}
	/// <summary>
	/// Reads the mandolin amount, its maximum and the key time in that order. It then updates
	/// maxMandolin, the displayed amount and the AccountKeyManager timer.
	/// </summary>
	public static bool RecvUpdateManDolin(PacketRecv packet)
	{
		short flag = 0;
		packet.parse(ref flag);
		if ((byte)EN_MESSAGE_FLAG.FLAG._SUCCESS != flag)
		{
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)flag).ToString(), false);
			return false;
		}

		short updateValue = 0;
		short	maxupdateValue = 0;
		uint keytime = 0;
		packet.parse(ref updateValue);
		packet.parse(ref maxupdateValue);
		packet.parse(ref keytime);
        maxMandolin = maxupdateValue;
		ResourceMenu.Instance.SetGoodsData(TypeCOSTTYPE.COST_TYPE.MANDOLIN,	updateValue);
		ISingletonDontDestroy<AccountKeyManager>.Instance.SetTime(keytime);
		return true;
	}

	public static void SendUpdateManDolin()
	{
		// RecvSendUpdateManDolin hides this wait indicator.
		Main.Instance.ShowWait();

		PacketSend packet = Net.Instance.GetPacketSend((int)EN_NETWORK.REQ.SEND_UPDATE_MANDOLIN);
		Net.Instance.SendPacket(packet);
	}

	/// <summary>
	/// Same payload as RecvUpdateManDolin. This version hides the wait indicator first and checks
	/// ResourceMenu and AccountKeyManager for null before using them.
	/// </summary>
	public static bool RecvSendUpdateManDolin(PacketRecv packet)
	{
		Main.Instance.HideWait ();

		short flag = 0;
		packet.parse(ref flag);
		if ((byte)EN_MESSAGE_FLAG.FLAG._SUCCESS != flag)
		{
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)flag).ToString(), false);
			return false;
		}

		short updateValue = 0;
		short maxupdateValue = 0;
		uint keytime = 0;
		packet.parse(ref updateValue);
		packet.parse(ref maxupdateValue);
		packet.parse(ref keytime);
        maxMandolin = maxupdateValue;
        if ( ResourceMenu.Instance != null )
		    ResourceMenu.Instance.SetGoodsData(TypeCOSTTYPE.COST_TYPE.MANDOLIN,	updateValue);
        if ( ISingletonDontDestroy<AccountKeyManager>.Instance != null )
		    ISingletonDontDestroy<AccountKeyManager>.Instance.SetTime(keytime);
		
		return true;
	}

	/// <summary>
	/// A null packet returns false. Otherwise a ushort count (0 to 65535) is read and that many
	/// LoadDBTutorialInfo entries are parsed in turn.
	/// </summary>
	public static bool RecvTutorialInfo(PacketRecv packet)
	{
		if(packet == null)	return false;

		ushort keyCount		= 0;
		packet.parse(ref keyCount);
		for(int i = 0; i < keyCount; i++)
		{
			LoadDBTutorialInfo tInfo = new LoadDBTutorialInfo();
			packet.parse<LoadDBTutorialInfo>(ref tInfo);
		}

		return true;
	}

    #endregion
    #region RECEIVE_RESPONSE
    /// <summary>
    /// Hides the wait indicator and reports a non-success flag; it changes no state.
    /// </summary>
    protected bool RecvClose(PacketRecv packet)
	{
		Main.Instance.HideWait();
		short flag = 0;

		packet.parse(ref flag);
		if ((byte)EN_MESSAGE_FLAG.FLAG._SUCCESS != flag)
		{
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)flag).ToString(), false);
			return false;
		}

		return true;
	}

	protected bool RecvLogin (PacketRecv packet)
	{
        if(packet == null)  return false;

		short flag = 0;
        packet.parse<short>(ref flag);

		// 닉네임 생성 필요
		if( (byte)EN_MESSAGE_FLAG.FLAG._NEED_CREATE_NICKNAME == flag)
		{
			Main.Instance.HideWait();
			// Needing a nickname counts as handled: true is returned, and neither onLoginFailed
			// nor onLoginSucceed fires.
			if(openCreateNicknamePopupCallback != null)
				openCreateNicknamePopupCallback();
			return true;
		}
		
		// 그 외 요류
		if( (byte)EN_MESSAGE_FLAG.FLAG._SUCCESS != flag)
		{
			Main.Instance.HideWait();

			// The popup shows the flag's enum name as is, not a localized string.
			string errorMessage = ((EN_MESSAGE_FLAG.FLAG)flag).ToString ();
			Main.Instance.PopupDialogDefault (PopupDialog.Type.ConfirmButton, Localization.Get ("Warning"), errorMessage);

            if(onLoginFailed != null)
                onLoginFailed();

			return false;
		}

        // On success the payload is the user name string followed by a short country code.
        UserName = packet.parse();

		// 국가 코드
        ClientGlobalDefine.serverName = ClientUtilityDefine.GetCOUNTRY_CODE(packet.parse<short>());

        if(onLoginSucceed != null)
            onLoginSucceed();

		// clientOnly is cleared only after onLoginSucceed has run, so listeners still see its
		// earlier value.
		ClientGlobalDefine.clientOnly = false;

        return true;
    }

	/// <summary>
	/// The flag is read as an sbyte here. On failure the wait indicator is hidden only when
	/// onMakeNicknameFailed is set, and that callback receives the flag's enum name. Success
	/// returns true with no other change.
	/// </summary>
	protected bool RecvMakeNickName (PacketRecv packet)
	{
        if(packet == null)  return false;

		sbyte flag = -1;
        packet.parse<sbyte>(ref flag);
        if ( flag != (sbyte)EN_MESSAGE_FLAG.FLAG._SUCCESS)
        {
			if(onMakeNicknameFailed != null)
			{
				Main.Instance.HideWait();
				onMakeNicknameFailed(((EN_MESSAGE_FLAG.FLAG)flag).ToString());
			}
            return false;
        }

		return true;
	}

	/// <summary>
	/// Resets ackChecker to the four bulk-data ids, discarding any other pending id such as
	/// LOAD_INFO_DONE. It then re-runs SendLoginData with the stored credentials, which connects
	/// only when gameServerConnected is zero.
	/// </summary>
	public void Reconnect()
	{
		Main.Instance.isReconnecting = true;
		ackChecker.Clear();
		
		ackChecker.Add((int)EN_NETWORK.ACK.GET_ACCOUNT_INFO);
		ackChecker.Add((int)EN_NETWORK.ACK.GET_ACQUIRED_UNIT_LIST);
		ackChecker.Add((int)EN_NETWORK.ACK.GET_ITEM_LIST);
		ackChecker.Add((int)EN_NETWORK.ACK.GET_MATERIAL_LIST);

        ISingletonDontDestroy<AccountDataManager>.Instance.SendLoginData(HiveData._vid, HiveData._sessionToken);
	}


	protected bool RecvAttendanceCheck(PacketRecv packet)
	{
		short flag = 0;
		packet.parse (ref flag);
		if ((byte)EN_MESSAGE_FLAG.FLAG._SUCCESS != flag)
		{
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)flag).ToString(), false);
			return false;
		}

		// Type, count and state follow the flag as three bytes, in that order.
		byte type = 0;
		byte count = 0;
		byte state = 0;
		packet.parse (ref type);
		packet.parse (ref count);
		packet.parse (ref state);
		
		AttendanceType				= type;
		AttendanceCount				= count;
		AttendanceState				= state;

        return true;
	}

	/// <summary>
	/// Returns true without reading the packet.
	/// </summary>
	protected bool RecvAchievementList(PacketRecv packet)
	{
        return true;
	}

	public void SendPing()
	{
		PacketSend packet	= Net.Instance.GetPacketSend((int)EN_NETWORK.REQ.PING);
		// Environment.TickCount is an int of milliseconds since system start. The uint cast keeps
		// its bits, so negative values after it wraps become large unsigned numbers.
		uint timer = (uint)System.Environment.TickCount;
		packet.Add(ref timer);
		Net.Instance.SendPacket(packet);	
	}

	/// <summary>
	/// Only a flag of exactly 1 is accepted; any other value returns false without replying. Each
	/// accepted ping triggers SendPing, so the exchange keeps running as long as the server answers
	/// with 1.
	/// </summary>
	public bool RecvPing(PacketRecv _packet)
	{
		if( _packet == null )
			return false;
		
		ushort flag = 0;
		
		_packet.parse<ushort>(ref flag);
		
		if (flag != 1)
			return false;

		SendPing();

		return true;
	}
	#endregion
	#endregion NETWORK
}
