using UnityEngine;
using System.Collections.Generic;
using ClientNetwork;
using _SM_REP_PVP_MATCH_FLAG;

/// <summary>
/// Client-side state of the ranked arena: the player's season record, the opponent found by
/// matchmaking and the heroes the opponent picks, the ranking, record and hero statistics lists,
/// and the friend battle invitations. Almost everything is static, so it outlives the scene
/// changes between lobby, hero selection, loading and battle.
///
/// Flow of one match: SendMatchingReq (175) -> S2C_PVP_MACTHING (176, still searching) ->
/// S2C_PVP_PICK_LOBBY_INFO (177, opponent and teams) -> ArenaHeroSelectPage drafts the heroes
/// -> LoadingScreen reports its progress with SendLoading (186), the opponent's comes back
/// through S2C_PVP_LOADING (187).
/// </summary>
public class ArenaManager : ISingletonDontDestroy<ArenaManager>
{
	/// <summary>
	/// Friend battle invitation request. The protocol table has only its reply
	/// (SM_REP_INVITE_FRIEND_BATTLE, 371), so the request takes the first id after the table.
	/// </summary>
	public const ushort CM_QRY_INVITE_FRIEND_BATTLE = (ushort)Client_Header.CLIENT_PROTOCOL.MAX + 1;

	/// <summary>
	/// One of the player's most picked heroes, as the season info carries it.
	/// </summary>
	public struct HeroPickInfo
	{
		public int m_iHeroID;
		public uint m_dwVictoryCount;
		public uint m_dwTotalCount;
		public float m_fPickRate;
	}

	const int maxHeroPickInfo = 5;
	const int maxOtherPlayerPick = 5;

	#region Season record
	public static int Score { get; set; }
	public static int TopScore { get; set; }
	public static TypePVPTIER.PVP_TIER LeagueTier { get; set; }
	public static int TierLevel { get; set; }
	public static int LeagueRank { get; set; }
	public static int LeagueUserCount { get; set; }
	public static int Win { get; set; }
	public static int Lose { get; set; }
	#endregion

	#region Match
	/// <summary>
	/// Set by the battle result's "one more time": the ranking page starts matching again as
	/// soon as it opens.
	/// </summary>
	public static bool IsReserveRestart { get; set; }
	public static bool IsFirstSelect { get; set; }
	public static TeamColor PlayerTeam { get; set; }
	public static TeamColor OtherPlayerTeam { get; set; }
	/// <summary>
	/// True when the player is the blue side, which takes the first position on the battle HUD.
	/// </summary>
	public static bool pvpCamp = false;
	public static SelectHeroTurn SelectTurn { get; set; }
	public static ArenaPhase Phase { get; set; }

	public static long OtherPlayerUID { get; set; }
	public static string OtherPlayerName { get; set; }
	public static int OtherPlayerELOScore { get; set; }
	public static TypePVPTIER.PVP_TIER OtherPlayerTier { get; set; }
	public static int OtherPlayerTierLevel { get; set; }

	static bool isMatching = false;
	#endregion

	private static HeroPickInfo[] heroPickInfoList = new HeroPickInfo[maxHeroPickInfo];
	private static OtherPlayerPickHeroData[] otherPlayerPickHeroData = new OtherPlayerPickHeroData[maxOtherPlayerPick];

	private static List<PickStatics> heroPickStatics = new List<PickStatics>();
	private static List<RankingInfo> leagueRankingInfoList = new List<RankingInfo>();
	private static List<RankingInfo> highRankingInfoList = new List<RankingInfo>();
	private static List<RecordInfo> recordInfoList = new List<RecordInfo>();

	public void Init()
	{
		OtherPlayerName = string.Empty;
		PlayerTeam = TeamColor.Blue;
		OtherPlayerTeam = TeamColor.Red;
		isMatching = false;

		for (int i = 0; i < otherPlayerPickHeroData.Length; ++i)
		{
			otherPlayerPickHeroData[i] = new OtherPlayerPickHeroData();
		}
	}

	protected override void OnDestroy()
	{
	}

	/// <summary>
	/// Starts a new draft: the opponent's picks are forgotten and the phase is hero selection.
	/// The teams and who picks first stay as matchmaking set them.
	/// </summary>
	public static void Reset()
	{
		for (int i = 0; i < otherPlayerPickHeroData.Length; ++i)
		{
			if (otherPlayerPickHeroData[i] == null)
				otherPlayerPickHeroData[i] = new OtherPlayerPickHeroData();
			else
				otherPlayerPickHeroData[i].Reset();
		}

		Phase = ArenaPhase.SelectHero;
	}

	#region Opponent picks

	/// <summary>
	/// Stores one hero the opponent picked in the given deck slot, replacing what was there: its key
	/// in that slot of the opponent's arena deck (the team that the hero selection page and the
	/// loading screen show, and whose heroes the player cannot pick) and its data under the key.
	/// </summary>
	public static void AddOtherPlayerPickHero(long _heroKey, int _heroID, int _slotNumber, int _starRank, int _level)
	{
		if (_slotNumber < 0 || _slotNumber >= otherPlayerPickHeroData.Length)
			return;

		if (otherPlayerPickHeroData[_slotNumber] == null)
			otherPlayerPickHeroData[_slotNumber] = new OtherPlayerPickHeroData();

		otherPlayerPickHeroData[_slotNumber].Set(_heroKey, _heroID, _slotNumber, _starRank, _level);
		UnitDeckManager.AddUnit(_heroKey, _slotNumber, EN_SERVER_COMMON.__DECK__.DECK_ARENAOTHER_PLAYER);
	}

	/// <summary>
	/// The opponent's pick with this hero key, or null when there is none (key 0 never matches).
	/// </summary>
	public static OtherPlayerPickHeroData GetOtherPlayerPickHero(long _heroKey)
	{
		if (_heroKey == 0)
			return null;

		for (int i = 0; i < otherPlayerPickHeroData.Length; ++i)
		{
			if (otherPlayerPickHeroData[i] != null && otherPlayerPickHeroData[i].heroKey == _heroKey)
				return otherPlayerPickHeroData[i];
		}

		return null;
	}

	/// <summary>
	/// The opponent swapped two of its heroes: each keeps its data and takes the other's slot.
	/// </summary>
	public static void SwapOtherPlayerPickHeroByKey(long _heroKey1, long _heroKey2)
	{
		OtherPlayerPickHeroData hero1 = GetOtherPlayerPickHero(_heroKey1);
		OtherPlayerPickHeroData hero2 = GetOtherPlayerPickHero(_heroKey2);
		if (hero1 == null || hero2 == null)
			return;

		int slot1 = hero1.slotNumber;
		int slot2 = hero2.slotNumber;
		hero1.slotNumber = slot2;
		hero2.slotNumber = slot1;

		otherPlayerPickHeroData[slot2] = hero1;
		otherPlayerPickHeroData[slot1] = hero2;
	}

	#endregion

	#region Lists

	public static List<PickStatics> GetHeroPickStatics()
	{
		return heroPickStatics;
	}

	public static HeroPickInfo[] GetHeroPickInfoList()
	{
		return heroPickInfoList;
	}

	public static List<RankingInfo> GetLeagueRankingInfoList()
	{
		return leagueRankingInfoList;
	}

	public static List<RankingInfo> GetHighRankingInfoList()
	{
		return highRankingInfoList;
	}

	public static List<RecordInfo> GetRecordInfoList()
	{
		return recordInfoList;
	}

	/// <summary>
	/// The player's place in the league as a percentage from the top, e.g. rank 30 of 200 is 15.
	/// 100 while the league size is unknown.
	/// </summary>
	public static float GetTopPercent()
	{
		if (LeagueUserCount <= 0 || LeagueRank <= 0)
			return 100.0f;

		return (float)LeagueRank / (float)LeagueUserCount * 100.0f;
	}

	#endregion

	#region Tier display

	/// <summary>
	/// Sprite of a tier and level in the arena atlas, e.g. "Lobby_pvp_tier_02_3" for silver 3.
	/// </summary>
	public static string GetTierSprite(TypePVPTIER.PVP_TIER _tier, int _tierLevel)
	{
		return string.Format("Lobby_pvp_tier_{0:D2}_{1}", (int)_tier, _tierLevel);
	}

	/// <summary>
	/// Sets only the sprite name; the caller has put the atlas on the sprite.
	/// </summary>
	public static void GetTierSprite(TypePVPTIER.PVP_TIER _tier, int _tierLevel, UISprite _sprite)
	{
		if (_sprite == null)
			return;

		_sprite.spriteName = GetTierSprite(_tier, _tierLevel);
	}

	/// <summary>
	/// Localized tier name; the tier's enum name is the localization key.
	/// </summary>
	public static string GetTierString(TypePVPTIER.PVP_TIER _tier)
	{
		return Localization.Get(_tier.ToString());
	}

	#endregion

	#region Network

	public static void NetInit()
	{
		Net.Instance.AddNetworkFunction((ushort)Client_Header.CLIENT_PROTOCOL.S2C_PVP_MACTHING, new _NetworkFunction(RecvMatching));
		Net.Instance.AddNetworkFunction((ushort)Client_Header.CLIENT_PROTOCOL.S2C_PVP_PICK_LOBBY_INFO, new _NetworkFunction(RecvPickLobbyInfo));
		Net.Instance.AddNetworkFunction((ushort)Client_Header.CLIENT_PROTOCOL.S2C_PVP_LOADING, new _NetworkFunction(RecvLoading));
		Net.Instance.AddNetworkFunction((ushort)Client_Header.CLIENT_PROTOCOL.S2C_PVP_SEASON_INFO, new _NetworkFunction(RecvSeasonInfo));
		Net.Instance.AddNetworkFunction((ushort)Client_Header.CLIENT_PROTOCOL.S2C_PVP_HERO_PICK_STASTICS_INFO, new _NetworkFunction(RecvHeroPickStatics));
		Net.Instance.AddNetworkFunction((ushort)Client_Header.CLIENT_PROTOCOL.S2C_PVP_LEAGUE_RANK_USER_INFO, new _NetworkFunction(RecvLeagueRankingInfo));
		Net.Instance.AddNetworkFunction((ushort)Client_Header.CLIENT_PROTOCOL.S2C_PVP_TOTAL_TOP_RANK_USER_INFO, new _NetworkFunction(RecvHighRankingInfo));
		Net.Instance.AddNetworkFunction((ushort)Client_Header.CLIENT_PROTOCOL.S2C_PVP_MATCH_HISTORY_INFO, new _NetworkFunction(RecvRecordInfo));
		Net.Instance.AddNetworkFunction((ushort)Client_Header.CLIENT_PROTOCOL.S2C_PVP_INFO_SEASON_REWARD_RECEIVE, new _NetworkFunction(RecvSeasonReward));
		Net.Instance.AddNetworkFunction((ushort)Client_Header.CLIENT_PROTOCOL.S2C_PVP_MACTHING_CANCEL, new _NetworkFunction(RecvMatchingCancel));
		Net.Instance.AddNetworkFunction((ushort)Client_Header.CLIENT_PROTOCOL.SM_REP_INVITE_FRIEND_BATTLE, new _NetworkFunction(RecvInviteFriend));
	}

	#region Matching

	/// <summary>
	/// Asks to be matched with an opponent. The request carries nothing: the server matches by
	/// the account's own record.
	/// </summary>
	public static void SendMatchingReq()
	{
		ISingletonDontDestroy<Main>.Instance.ShowWait();
		isMatching = true;
		PacketSend packet = Net.Instance.GetPacketSend((ushort)Client_Header.CLIENT_PROTOCOL.C2S_PVP_MACTHING);
		Net.Instance.SendPacket(packet);
	}

	/// <summary>
	/// short result (1 = success), sbyte SM_REP_PVP_MATCH_FLAG. While the server searches, a
	/// dialog says so and offers to cancel; SET_READY means an opponent was found and the pick
	/// lobby info follows.
	/// </summary>
	static bool RecvMatching(PacketRecv packet)
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();
		if (packet == null)
			return false;

		short result = 0;
		packet.parse<short>(ref result);
		if (result != 1)
		{
			isMatching = false;
			ClientGameDefine.NetworkMsgNotify((EN_MESSAGE_FLAG.FLAG)result);
			return false;
		}

		sbyte flag = 0;
		packet.parse<sbyte>(ref flag);

		switch ((SM_REP_PVP_MATCH_FLAG)flag)
		{
		case SM_REP_PVP_MATCH_FLAG.SEARCH_WAIT:
			Main.Instance.PopupDialogDefault(
				PopupDialog.Type.CancelButton,
				Localization.Get("Notice"),
				Localization.Get("msg_FindingMatchingUser"),
				OnClickMatchingCancel,
				Localization.Get("Cancel"));
			break;
		case SM_REP_PVP_MATCH_FLAG.SET_READY:
			break;
		default:
			isMatching = false;
			Main.Instance.HidePopupDialog();
			ClientGameDefine.MsgNotify(((SM_REP_PVP_MATCH_FLAG)flag).ToString(), false);
			break;
		}

		return true;
	}

	static void OnClickMatchingCancel()
	{
		SendMatchingCancelReq();
	}

	/// <summary>
	/// Leaves the matching queue; does nothing when not in it, so closing the waiting popup
	/// and its cancel button do not both send it.
	/// </summary>
	public static void SendMatchingCancelReq()
	{
		if (!isMatching)
			return;

		isMatching = false;
		PacketSend packet = Net.Instance.GetPacketSend((ushort)Client_Header.CLIENT_PROTOCOL.C2S_PVP_MACTHING_CANCEL);
		Net.Instance.SendPacket(packet);
	}

	/// <summary>
	/// short result.
	/// </summary>
	static bool RecvMatchingCancel(PacketRecv packet)
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();
		if (packet == null)
			return false;

		short result = 0;
		packet.parse<short>(ref result);
		if (result != 1)
		{
			ClientGameDefine.NetworkMsgNotify((EN_MESSAGE_FLAG.FLAG)result);
			return false;
		}

		Main.Instance.HidePopupDialog();
		return true;
	}

	/// <summary>
	/// The opponent is found: short result, byte the player's team (TeamColor), byte 1 when the
	/// player picks first, long opponent account, string opponent name, uint opponent score,
	/// byte opponent tier, byte opponent tier level. Hero selection opens.
	/// </summary>
	static bool RecvPickLobbyInfo(PacketRecv packet)
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();
		if (packet == null)
			return false;

		short result = 0;
		packet.parse<short>(ref result);
		if (result != 1)
		{
			isMatching = false;
			Main.Instance.HidePopupDialog();
			ClientGameDefine.NetworkMsgNotify((EN_MESSAGE_FLAG.FLAG)result);
			return false;
		}

		byte team = 0;
		byte firstSelect = 0;
		long otherUID = 0;
		string otherName = string.Empty;
		uint otherScore = 0;
		byte otherTier = 0;
		byte otherTierLevel = 0;

		packet.parse<byte>(ref team);
		packet.parse<byte>(ref firstSelect);
		packet.parse<long>(ref otherUID);
		otherName = packet.parse();
		packet.parse<uint>(ref otherScore);
		packet.parse<byte>(ref otherTier);
		packet.parse<byte>(ref otherTierLevel);

		PlayerTeam = ((TeamColor)team == TeamColor.Red) ? TeamColor.Red : TeamColor.Blue;
		OtherPlayerTeam = (PlayerTeam == TeamColor.Blue) ? TeamColor.Red : TeamColor.Blue;
		pvpCamp = (PlayerTeam == TeamColor.Blue);
		IsFirstSelect = (firstSelect == 1);

		OtherPlayerUID = otherUID;
		OtherPlayerName = otherName;
		OtherPlayerELOScore = (int)otherScore;
		OtherPlayerTier = (TypePVPTIER.PVP_TIER)otherTier;
		OtherPlayerTierLevel = otherTierLevel;

		isMatching = false;
		Phase = ArenaPhase.SelectHero;

		UIPageManager.SetPage("ArenaHeroSelectPage");
		Main.Instance.HidePopupDialog();

		return true;
	}

	#endregion

	#region Loading

	/// <summary>
	/// This side's loading progress in percent, so the opponent's loading screen can show it.
	/// </summary>
	public static void SendLoading(byte _percent)
	{
		PacketSend packet = Net.Instance.GetPacketSend((ushort)Client_Header.CLIENT_PROTOCOL.C2S_PVP_LOADING);
		packet.Add<byte>(ref _percent);
		Net.Instance.SendPacket(packet);
	}

	/// <summary>
	/// short result, long account, byte percent. The opponent's progress moves its gauge; the
	/// player's own echo is ignored.
	/// </summary>
	static bool RecvLoading(PacketRecv packet)
	{
		if (packet == null)
			return false;

		short result = 0;
		packet.parse<short>(ref result);
		if (result != 1)
		{
			ClientGameDefine.NetworkMsgNotify((EN_MESSAGE_FLAG.FLAG)result);
			return false;
		}

		long accountUnique = 0;
		byte percent = 0;
		packet.parse<long>(ref accountUnique);
		packet.parse<byte>(ref percent);

		if (accountUnique == AccountDataManager.AccountUnique)
			return true;

		if (ISingletonWithPrefab<LoadingScreen>.IsCreated())
		{
			ISingletonWithPrefab<LoadingScreen>.Instance.UpdateOtherPlayerLoadingGauge(percent);
		}

		return true;
	}

	#endregion

	#region Season info

	public static void SendSeasonInfoReq()
	{
		ISingletonDontDestroy<Main>.Instance.ShowWait();
		PacketSend packet = Net.Instance.GetPacketSend((ushort)Client_Header.CLIENT_PROTOCOL.C2S_PVP_SEASON_INFO);
		Net.Instance.SendPacket(packet);
	}

	/// <summary>
	/// short result, uint score, uint top score, byte tier, byte tier level, uint league rank,
	/// uint league user count, ushort wins, ushort losses, then five most picked heroes, each
	/// int hero id, uint victories, uint battles, float pick rate.
	/// </summary>
	static bool RecvSeasonInfo(PacketRecv packet)
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();
		if (packet == null)
			return false;

		short result = 0;
		packet.parse<short>(ref result);
		if (result != 1)
		{
			ClientGameDefine.NetworkMsgNotify((EN_MESSAGE_FLAG.FLAG)result);
			return false;
		}

		uint score = 0;
		uint topScore = 0;
		byte tier = 0;
		byte tierLevel = 0;
		uint leagueRank = 0;
		uint leagueUserCount = 0;
		ushort win = 0;
		ushort lose = 0;

		packet.parse<uint>(ref score);
		packet.parse<uint>(ref topScore);
		packet.parse<byte>(ref tier);
		packet.parse<byte>(ref tierLevel);
		packet.parse<uint>(ref leagueRank);
		packet.parse<uint>(ref leagueUserCount);
		packet.parse<ushort>(ref win);
		packet.parse<ushort>(ref lose);

		for (int i = 0; i < heroPickInfoList.Length; ++i)
		{
			packet.parse<int>(ref heroPickInfoList[i].m_iHeroID);
			packet.parse<uint>(ref heroPickInfoList[i].m_dwVictoryCount);
			packet.parse<uint>(ref heroPickInfoList[i].m_dwTotalCount);
			packet.parse<float>(ref heroPickInfoList[i].m_fPickRate);
		}

		Score = (int)score;
		TopScore = (int)topScore;
		LeagueTier = (TypePVPTIER.PVP_TIER)tier;
		TierLevel = tierLevel;
		LeagueRank = (int)leagueRank;
		LeagueUserCount = (int)leagueUserCount;
		Win = win;
		Lose = lose;

		if (ArenaRankingBattlePage.Instance != null && ArenaRankingBattlePage.Instance.gameObject.activeInHierarchy)
		{
			ArenaRankingBattlePage.Instance.RefreshAll();
		}
		RefreshInfoTab<ArenaMyInfoTabPage>();

		return true;
	}

	/// <summary>
	/// Receives the season reward of the player's tier.
	/// </summary>
	public static void SendSeasonRewardReq()
	{
		ISingletonDontDestroy<Main>.Instance.ShowWait();
		PacketSend packet = Net.Instance.GetPacketSend((ushort)Client_Header.CLIENT_PROTOCOL.C2S_PVP_INFO_SEASON_REWARD_RECEIVE);
		Net.Instance.SendPacket(packet);
	}

	/// <summary>
	/// short result, byte count, then per reward byte reward type, ushort index, uint count. The
	/// currencies come with their own updates; a notice gives the counts received.
	/// </summary>
	static bool RecvSeasonReward(PacketRecv packet)
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();
		if (packet == null)
			return false;

		short result = 0;
		packet.parse<short>(ref result);
		if (result != 1)
		{
			ClientGameDefine.NetworkMsgNotify((EN_MESSAGE_FLAG.FLAG)result);
			return false;
		}

		byte count = 0;
		packet.parse<byte>(ref count);

		List<string> rewards = new List<string>();
		for (int i = 0; i < count; ++i)
		{
			byte type = 0;
			ushort index = 0;
			uint rewardCount = 0;
			packet.parse<byte>(ref type);
			packet.parse<ushort>(ref index);
			packet.parse<uint>(ref rewardCount);
			rewards.Add(rewardCount.ToString());
		}

		Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"),
			string.Format(Localization.Get("Weeklyreward"), string.Join(", ", rewards.ToArray())));
		return true;
	}

	#endregion

	#region Hero pick statistics

	public static void SendHeroPickStaticsReq()
	{
		ISingletonDontDestroy<Main>.Instance.ShowWait();
		PacketSend packet = Net.Instance.GetPacketSend((ushort)Client_Header.CLIENT_PROTOCOL.C2S_PVP_HERO_PICK_STASTICS_INFO);
		Net.Instance.SendPacket(packet);
	}

	/// <summary>
	/// short result, byte count, then per hero int hero id, ushort picks, ushort wins,
	/// ushort losses. Also pushed after login.
	/// </summary>
	public static bool RecvHeroPickStatics(PacketRecv packet)
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();
		if (packet == null)
			return false;

		short result = 0;
		packet.parse<short>(ref result);
		if (result != 1)
		{
			ClientGameDefine.NetworkMsgNotify((EN_MESSAGE_FLAG.FLAG)result);
			return false;
		}

		byte count = 0;
		packet.parse<byte>(ref count);

		heroPickStatics.Clear();
		for (int i = 0; i < count; ++i)
		{
			int heroID = 0;
			ushort pickCount = 0;
			ushort win = 0;
			ushort lose = 0;
			packet.parse<int>(ref heroID);
			packet.parse<ushort>(ref pickCount);
			packet.parse<ushort>(ref win);
			packet.parse<ushort>(ref lose);

			PickStatics statics = new PickStatics();
			statics.heroID = heroID;
			statics.pickCount = pickCount;
			statics.win = win;
			statics.lose = lose;
			heroPickStatics.Add(statics);
		}

		if (ArenaFavoriteHeroPopup.Instance != null && ArenaFavoriteHeroPopup.Instance.gameObject.activeInHierarchy)
		{
			ArenaFavoriteHeroPopup.Instance.RefreshAll();
		}

		return true;
	}

	#endregion

	#region Ranking and record

	public static void SendLeagueRankingInfoReq()
	{
		ISingletonDontDestroy<Main>.Instance.ShowWait();
		PacketSend packet = Net.Instance.GetPacketSend((ushort)Client_Header.CLIENT_PROTOCOL.C2S_PVP_LEAGUE_RANK_USER_INFO);
		Net.Instance.SendPacket(packet);
	}

	public static void SendHighRankingInfoReq()
	{
		ISingletonDontDestroy<Main>.Instance.ShowWait();
		PacketSend packet = Net.Instance.GetPacketSend((ushort)Client_Header.CLIENT_PROTOCOL.C2S_PVP_TOTAL_TOP_RANK_USER_INFO);
		Net.Instance.SendPacket(packet);
	}

	public static void SendRecordInfoReq()
	{
		ISingletonDontDestroy<Main>.Instance.ShowWait();
		PacketSend packet = Net.Instance.GetPacketSend((ushort)Client_Header.CLIENT_PROTOCOL.C2S_PVP_MATCH_HISTORY_INFO);
		Net.Instance.SendPacket(packet);
	}

	/// <summary>
	/// short result, ushort count, then per row in rank order long account, long leader hero
	/// id, string nickname, string guild name, uint score.
	/// </summary>
	static bool ParseRankingList(PacketRecv packet, List<RankingInfo> _list)
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();
		if (packet == null)
			return false;

		short result = 0;
		packet.parse<short>(ref result);
		if (result != 1)
		{
			ClientGameDefine.NetworkMsgNotify((EN_MESSAGE_FLAG.FLAG)result);
			return false;
		}

		ushort count = 0;
		packet.parse<ushort>(ref count);

		_list.Clear();
		for (int i = 0; i < count; ++i)
		{
			RankingInfo info = new RankingInfo();
			uint score = 0;
			packet.parse<long>(ref info.userID);
			packet.parse<long>(ref info.leaderHeroID);
			info.userNickname = packet.parse();
			info.userGuildName = packet.parse();
			packet.parse<uint>(ref score);
			info.score = (int)score;
			_list.Add(info);
		}

		RefreshRankingPopup();
		return true;
	}

	static bool RecvLeagueRankingInfo(PacketRecv packet)
	{
		return ParseRankingList(packet, leagueRankingInfoList);
	}

	static bool RecvHighRankingInfo(PacketRecv packet)
	{
		return ParseRankingList(packet, highRankingInfoList);
	}

	/// <summary>
	/// short result, byte count, then per match, newest first, byte 1 for a win, uint score
	/// after it, short score change, long opponent account, string opponent name,
	/// uint opponent score.
	/// </summary>
	static bool RecvRecordInfo(PacketRecv packet)
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();
		if (packet == null)
			return false;

		short result = 0;
		packet.parse<short>(ref result);
		if (result != 1)
		{
			ClientGameDefine.NetworkMsgNotify((EN_MESSAGE_FLAG.FLAG)result);
			return false;
		}

		byte count = 0;
		packet.parse<byte>(ref count);

		recordInfoList.Clear();
		for (int i = 0; i < count; ++i)
		{
			RecordInfo info = new RecordInfo();
			uint myScore = 0;
			uint opponentScore = 0;
			packet.parse<byte>(ref info.isWin);
			packet.parse<uint>(ref myScore);
			packet.parse<short>(ref info.deltaScore);
			packet.parse<long>(ref info.opponentID);
			info.opponentNickname = packet.parse();
			packet.parse<uint>(ref opponentScore);
			info.myScore = (int)myScore;
			info.opponentScore = (int)opponentScore;
			recordInfoList.Add(info);
		}

		RefreshRankingPopup();
		RefreshInfoTab<ArenaRecordTabPage>();
		return true;
	}

	/// <summary>
	/// The info page's tab of this class, when it is shown (the page opened from the mode select
	/// page asks for its data), shows what has come.
	/// </summary>
	static void RefreshInfoTab<T>() where T : BaseTabPage
	{
		GameObject page = UIPageManager.GetPage("ArenaInfoPage", "UI_Page");
		T tab = page != null ? page.GetComponentInChildren<T>() : null;
		if (tab != null && tab.gameObject.activeInHierarchy)
		{
			tab.RefreshAll();
		}
	}

	static void RefreshRankingPopup()
	{
		if (ArenaRankingPopup.Instance != null && ArenaRankingPopup.Instance.gameObject.activeInHierarchy)
		{
			ArenaRankingPopup.Instance.RefreshAll();
		}
	}

	#endregion

	#region Friend battle invitation

	/// <summary>
	/// Invites a friend to a friendly duel or to the player's raid room, accepts a raid
	/// invitation, or withdraws an invitation: sbyte flag, long friend account, uint raid,
	/// uint room number.
	/// </summary>
	public void SendInviteFriend(_CM_QRY_INVITE_FRIEND_BATTLE_FLAG.FLAG _flag, long _friendUID = 0, uint _raidUID = 0, uint _roomNumber = 0)
	{
		sbyte flag = (sbyte)_flag;

		PacketSend packet = Net.Instance.GetPacketSend(CM_QRY_INVITE_FRIEND_BATTLE);
		packet.Add<sbyte>(ref flag);
		packet.Add<long>(ref _friendUID);
		packet.Add<uint>(ref _raidUID);
		packet.Add<uint>(ref _roomNumber);
		Net.Instance.SendPacket(packet);
	}

	/// <summary>
	/// An invitation from a friend, or its withdrawal: sbyte flag, long friend account,
	/// string friend name, uint raid, uint room number. A raid invitation goes to the raid
	/// mailbox; a duel invitation opens the friend battle popup, which its withdrawal closes.
	/// </summary>
	static bool RecvInviteFriend(PacketRecv packet)
	{
		if (packet == null)
			return false;

		sbyte flag = 0;
		long friendUID = 0;
		string friendName = string.Empty;
		uint raidUID = 0;
		uint roomNumber = 0;

		packet.parse<sbyte>(ref flag);
		packet.parse<long>(ref friendUID);
		friendName = packet.parse();
		packet.parse<uint>(ref raidUID);
		packet.parse<uint>(ref roomNumber);

		switch ((_CM_QRY_INVITE_FRIEND_BATTLE_FLAG.FLAG)flag)
		{
		case _CM_QRY_INVITE_FRIEND_BATTLE_FLAG.FLAG.REQUEST_RAID:
			RaidManager.AddMail(friendName, friendUID, raidUID, roomNumber);
			break;
		case _CM_QRY_INVITE_FRIEND_BATTLE_FLAG.FLAG.REQUEST_PVP:
			// The popup sets Instance when it first wakes; until it has been shown it is the lobby's hidden one.
			GameObject hidden = FriendPvPPopup.Instance != null ? null : UIPageManager.GetPage("FriendPvPPopup", "UI_Popup");
			FriendPvPPopup popup = hidden != null ? hidden.GetComponent<FriendPvPPopup>() : FriendPvPPopup.Instance;
			if (popup != null)
			{
				popup.Init(Localization.Get("결투신청"), string.Format(Localization.Get("{0}님으로부터\n친선결투 신청이 왔습니다."), friendName), 30, friendName, false);
			}
			break;
		case _CM_QRY_INVITE_FRIEND_BATTLE_FLAG.FLAG.CANCEL:
			if (FriendPvPPopup.Instance != null)
			{
				FriendPvPPopup.Instance.ClosePopup();
			}
			break;
		}

		return true;
	}

	#endregion

	#endregion
}
