/*
 * Keeps the client-side state of a two-player raid room and turns server replies into that state,
 * page refreshes and popups. NetInit registers the static Recv handlers with Net. Those handlers
 * read their packets field by field in a fixed order, then update the static properties, the
 * per-team hero slot lists or the other player's pick records. Init must run before any slot or
 * pick helper, because it creates the three slot lists and pick records that Reset, AddHero and
 * the getters index into. All fields are static, so the state outlives any page and every caller
 * shares it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using _CM_QRY_RAID_MATCH_FLAG;
using _SM_REP_READY_RAID_START_FLAG;
using _SM_REP_RAID_CHAGE_MODE_FLAG;

/// <summary>
/// The handlers and helpers are static. Only Init and OnDestroy need the singleton instance.
/// </summary>
public class RaidManager : ISingletonDontDestroy<RaidManager>
{
    /// <summary>
    /// The raid room's requests and its ready reply. The protocol table has only the room's other
    /// replies (328..331), so these take the ids after the table, after ArenaManager's friend
    /// battle invitation (MAX + 1).
    /// </summary>
    public const ushort CM_QRY_RAID_PICK_HERO = (ushort)Client_Header.CLIENT_PROTOCOL.MAX + 2;
    public const ushort CM_QRY_READY_RAID_START = (ushort)Client_Header.CLIENT_PROTOCOL.MAX + 3;
    public const ushort SM_REP_READY_RAID_START = (ushort)Client_Header.CLIENT_PROTOCOL.MAX + 4;
    public const ushort CM_QRY_RAID_CHAGE_MODE = (ushort)Client_Header.CLIENT_PROTOCOL.MAX + 5;
    public const ushort CM_QRY_RAID_EXIT = (ushort)Client_Header.CLIENT_PROTOCOL.MAX + 6;

    /// <summary>
    /// One combatant entry read by RecvInitRaidBattle. Monster entries fill only battleIndex,
    /// heroIndex, level, hp and startPosition, and the remaining fields keep their default values.
    /// </summary>
    public struct RaidInfoData {
        public sbyte battleIndex;
        public sbyte unitAttributeType;
        public ushort heroIndex;
        public ushort unitStarRank;
        public ushort startPosition;
        public uint level;
        public uint hp;
        /// <summary>
        /// Team the hero was sent for. It is set only for player heroes, and monsters leave it at
        /// its default.
        /// </summary>
        public TeamMember.FLAG memeber;
        /// <summary>
        /// When this is 0, the packet carries the full stat block for the hero. Any other value
        /// makes RecvInitRaidBattle take star rank and attribute from the local unit list instead.
        /// </summary>
        public sbyte owner;
        public BattleInformationServerStat battleInfoServerStat;
    }

    /// <summary>
    /// Team of the local player. RecvRaidUserSet sets it when a member's name equals the account
    /// name. It decides which half of SetOtherPlayerInfo is filled and which slot list
    /// GetSelectedSameAttributeHeroKey scans.
    /// </summary>
    public static TeamMember.FLAG PlayerTeam { get; set; }
    /// <summary>
    /// Set from the room info on a user update, and set to 1 by a successful mode change.
    /// </summary>
    public static sbyte IsPublicRoom { get; set; }
    public static int RaidID { get; set; }
    public static uint RoomNumberID { get; set; }
    public static int StageID { get; set; }
    public static string MasterName { get; set; }
    public static int MasterLevel { get; set; }
    public static string MasterGuild { get; set; }
    public static bool MasterReady { get; set; }
    public static string MemberName { get; set; }
    public static int MemberLevel { get; set; }
    public static string MemberGuild { get; set; }
    public static bool MemberReady { get; set; }
    /// <summary>
    /// Number of players in the room. A leave notice sets it back to 1, and OnConfirmMemberOut then
    /// reopens the invite window.
    /// </summary>
    public static sbyte UserCount { get; set; }

    /// <summary>
    /// Slot lists indexed by (int)TeamMember.FLAG. After ClearRaidHeroList each list holds exactly
    /// three hero keys, with 0 marking an empty slot. The elements stay null until Init creates
    /// them.
    /// </summary>
    private static List<long>[] raidHeroList = new List<long>[3];
    /// <summary>
    /// Pending raid invites, capped at three by AddMail. Oldest entries come first.
    /// </summary>
    private static List<RaidMailData> raidMailList = new List<RaidMailData>();
    /// <summary>
    /// Filled by RecvInitRaidBattle in packet order and cleared again on each new battle or when
    /// the singleton is destroyed.
    /// </summary>
    public static Queue<RaidInfoData> playerHeroInfoDatas = new Queue<RaidInfoData>();
    public static Queue<RaidInfoData> monsterInfoDatas = new Queue<RaidInfoData>();

    /// <summary>
    /// The other player's picks. A record whose heroKey is 0 counts as free.
    /// </summary>
    private static OtherPlayerPickHeroData[] otherPlayerPickHeroData = new OtherPlayerPickHeroData[3];

    /// <summary>
    /// Calling Init again replaces the slot lists and pick records with fresh empty ones.
    /// </summary>
    public void Init()
    {
        if (ClientGlobalDefine.clientOnly == true) {
            TestSetting();
        }
        else {
            NetInit();
        }

        // Each list must exist before ClearRaidHeroList runs, since that method clears the list
        // and pads it to three zeros.
        for (int i = 0; i < raidHeroList.Length; ++i) {
            raidHeroList[i] = new List<long>();
            ClearRaidHeroList((TeamMember.FLAG)i);
        }

        // Giving every slot its own record lets Reset and the pick helpers dereference entries
        // without null checks.
        for (int i = 0; i < otherPlayerPickHeroData.Length; ++i) {
            otherPlayerPickHeroData[i] = new OtherPlayerPickHeroData();
        }
    }

    /// <summary>
    /// Only the battle queues are cleared here. Mails, slots and room properties stay in their
    /// static fields.
    /// </summary>
    protected override void OnDestroy()
    {
        playerHeroInfoDatas.Clear();
        monsterInfoDatas.Clear();
    }

    /// <summary>
    /// Returns the room to its pre-match state: ready flags off, LEADER and MEMBER1 slots back to
    /// three zeros, user count 0 and every pick record reset. In client-only mode the pick records
    /// are then refilled with test data.
    /// </summary>
    public static void Reset()
    {
        MasterReady = false;
        MemberReady = false;
        ClearRaidHeroList(TeamMember.FLAG.LEADER);
        ClearRaidHeroList(TeamMember.FLAG.MEMBER1);
        UserCount = 0;
        for (int i = 0; i < otherPlayerPickHeroData.Length; ++i) {
            otherPlayerPickHeroData[i].Reset();
        }

        if (ClientGlobalDefine.clientOnly == true) {
            TestSettingOtherPlayerPickHeroData();
        }
    }

    /// <summary>
    /// Writes into the first record whose heroKey is 0. When all three records are taken, the pick
    /// is dropped without notice. Keys are not checked for duplicates.
    /// </summary>
    public static void AddOtherPlayerPickHero(int _heroKey, int _slotNumber, int _starRank, int _level)
    {
        for (int i = 0; i < otherPlayerPickHeroData.Length; ++i) {
            if (otherPlayerPickHeroData[i].heroKey == 0) {
                otherPlayerPickHeroData[i].heroKey = _heroKey;
                otherPlayerPickHeroData[i].slotNumber = _slotNumber;
                otherPlayerPickHeroData[i].starRank = _starRank;
                otherPlayerPickHeroData[i].level = _level;
                break;
            }
        }
    }

    /// <summary>
    /// Resets every record that matches, not only the first one.
    /// </summary>
    public static void RemoveOtherPlayerPickHero(int _heroKey)
    {
        for (int i = 0; i < otherPlayerPickHeroData.Length; ++i) {
            if (otherPlayerPickHeroData[i].heroKey == _heroKey) {
                otherPlayerPickHeroData[i].Reset();
            }
        }
    }

    /// <summary>
    /// Returns the first matching record, or null if none matches. Passing 0 returns the first free
    /// record while one exists.
    /// </summary>
    public static OtherPlayerPickHeroData GetOtherPlayerPickHero(int _heroKey)
    {
        for (int i = 0; i < otherPlayerPickHeroData.Length; ++i) {
            if (otherPlayerPickHeroData[i].heroKey == _heroKey) {
                return otherPlayerPickHeroData[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Fills the local player's side from the account data and the other side from the arguments.
    /// The local player's own guild is always set to an empty string.
    /// </summary>
    public static void SetOtherPlayerInfo(string _name, int _level, string _memberGuild)
    {
        if (PlayerTeam == TeamMember.FLAG.LEADER)
        {
            MasterName = AccountDataManager.UserName;
            MasterLevel = AccountDataManager.level;
            MasterGuild = string.Empty;
            MemberName = _name;
            MemberLevel = _level;
            MemberGuild = _memberGuild;
        }
        else {
            MasterName = _name;
            MasterLevel = _level;
            MasterGuild = _memberGuild;
            MemberName = AccountDataManager.UserName;
            MemberLevel = AccountDataManager.level;
            MemberGuild = string.Empty;
        }
    }

    /// <summary>
    /// Keeps at most one invite per friend, so a repeat from the same friendID is ignored and does
    /// not update the room data. Example: holding mails from friends 1, 2 and 3, adding friend 4
    /// drops friend 1's mail and appends 4, which leaves 2, 3, 4.
    /// </summary>
    public static void AddMail(string _name, long _friendID, uint _raidUID, uint _battleRoom)
    {
        for (int i = 0; i < raidMailList.Count; ++i) {
            if (raidMailList[i].friendID == _friendID) {
                return;
            }
        }
        if (raidMailList.Count >= 3)
        {
            raidMailList.Remove(raidMailList[0]);
        }
        RaidMailData raidMailData = new RaidMailData();
        raidMailData.masterName = _name;
        raidMailData.friendID = _friendID;
        raidMailData.raidUID = _raidUID;
        raidMailData.roomNumber = _battleRoom;
        raidMailData.isRead = false;
        raidMailList.Add(raidMailData);
    }

    /// <summary>
    /// Drops the friend's invite. AddMail keeps at most one invite per friendID.
    /// </summary>
    public static void RemoveMail(long _friendID)
    {
        for (int i = 0; i < raidMailList.Count; ++i)
        {
            if (raidMailList[i].friendID == _friendID) {
                raidMailList.Remove(raidMailList[i]);
            }
        }
    }

    /// <summary>
    /// Returns the stored list itself, so any change a caller makes alters the mails kept here.
    /// </summary>
    public static List<RaidMailData> GetMailList()
    {
        return raidMailList;
    }

    public static int GetMailCount()
    {
        return raidMailList.Count;
    }

    /// <summary>
    /// Counts entries whose isRead is false. AddMail always stores new mails unread.
    /// </summary>
    public static int GetUnreadMailCount()
    {
        int count = 0;
        for (int i = 0; i < raidMailList.Count; ++i)
        {
            if (raidMailList[i].isRead == false) {
                ++count;
            }
        }
        return count;
    }

    /// <summary>
    /// Returns the live slot list. The cast team value must be 0, 1 or 2.
    /// </summary>
    public static List<long> GetHeroList(TeamMember.FLAG _team)
    {
        return raidHeroList[(int)_team];
    }

    /// <summary>
    /// Padding the list to three zeros keeps the fixed [0..2] indexing in the other slot methods
    /// valid.
    /// </summary>
    public static void ClearRaidHeroList(TeamMember.FLAG _team)
    {
        raidHeroList[(int)_team].Clear();
        for (int i = 0; i < 3; ++i) { raidHeroList[(int)_team].Add(0); }
    }

    /// <summary>
    /// Returns the index of the first zero slot, or -1 when the team is full. Example: slots [5, 0,
    /// 7] give 1.
    /// </summary>
    public static int GetFirstEmptySlot(TeamMember.FLAG _team)
    {
        int index = -1;
        for (int i = 0; i < 3; ++i) {
            if (raidHeroList[(int)_team][i] == 0) {
                index = i;
                break;
            }
        }
        return index;
    }

    /// <summary>
    /// Counts the non-zero slots, so [5, 0, 7] gives 2.
    /// </summary>
    public static int GetHeroCount(TeamMember.FLAG _team)
    {
        int heroCount = 0;
        if (raidHeroList[(int)_team] != null) {
            for (int i = 0; i < 3; ++i) {
                if (raidHeroList[(int)_team][i] != 0) {
                    ++heroCount;
                }
            }
        }
        return heroCount;
    }

    /// <summary>
    /// Returns the slot holding the key, or -1 if no slot holds it. A key of 0 matches the first
    /// empty slot.
    /// </summary>
    public static int GetSlotIndex(long _heroKey, TeamMember.FLAG _team)
    {
        int index = -1;
        if (raidHeroList[(int)_team] != null) {
            for (int i = 0; i < 3; ++i) {
                if (raidHeroList[(int)_team][i] == _heroKey) {
                    index = i;
                    break;
                }
            }
        }
        return index;
    }

    /// <summary>
    /// Finds a picked hero of the local team whose family and class_ columns match the clicked
    /// hero's. The clicked id goes straight into the table lookup. Each slot key is first resolved
    /// to a unique id through AcquiredUnitList. The method returns the first matching slot's key,
    /// or 0 when no slot matches.
    /// </summary>
    public static long GetSelectedSameAttributeHeroKey(long _clickHeroID)
    {
        int clickHeroFamily = (int)ClientTableDataBaseDefine.Hero.GetintColumn((int)_clickHeroID, FieldHero.FIELD.family);
        TypeATTRIBUTE.ATTRIBUTE clickHeroAttribute = (TypeATTRIBUTE.ATTRIBUTE)ClientTableDataBaseDefine.Hero.GetintColumn((int)_clickHeroID, FieldHero.FIELD.class_);
        // Empty slots are looked up too, using key 0.
        for (int i = 0; i < 3; ++i) {
            long heroKey = raidHeroList[(int)PlayerTeam][i];
            int pickHeroID = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetUnitUniqueID(heroKey);

            int pickHeroFamily = (int)ClientTableDataBaseDefine.Hero.GetintColumn(pickHeroID, FieldHero.FIELD.family);
            TypeATTRIBUTE.ATTRIBUTE pickHeroAttribute = (TypeATTRIBUTE.ATTRIBUTE)ClientTableDataBaseDefine.Hero.GetintColumn(pickHeroID, FieldHero.FIELD.class_);

            if (pickHeroFamily == clickHeroFamily && pickHeroAttribute == clickHeroAttribute) {
                return heroKey;
            }
        }
        return 0;
    }

    /// <summary>
    /// Places the key in the first empty slot. Nothing happens if the key is already listed or all
    /// three slots are filled. Example: [0, 9, 0] plus 4 gives [4, 9, 0].
    /// </summary>
    public static void AddHero(long _heroKey, TeamMember.FLAG _team)
    {
        if (raidHeroList[(int)_team] == null) { return; }
        if (raidHeroList[(int)_team].Contains(_heroKey) == true) { return; }

        for (int i = 0; i < 3; ++i) {
            if (raidHeroList[(int)_team][i] == 0) {
                raidHeroList[(int)_team][i] = _heroKey;
                return;
            }
        }
    }

    /// <summary>
    /// Overwrites whatever the slot held, so any displaced key simply leaves the list. Because an
    /// empty slot contains 0, adding key 0 is refused while any slot is empty.
    /// </summary>
    public static void AddHero(long _heroKey, int _slotIndex, TeamMember.FLAG _team)
    {
        if (raidHeroList[(int)_team] == null) { return; }
        if (_slotIndex < 0 || _slotIndex >= 3) { return; }
        if (raidHeroList[(int)_team].Contains(_heroKey) == true) { return; }

        raidHeroList[(int)_team][_slotIndex] = _heroKey;
    }

    /// <summary>
    /// Zeroes only the first matching slot. The other keys keep their positions, so slot indices
    /// stay stable.
    /// </summary>
    public static void RemoveHero(long _heroID, TeamMember.FLAG _team)
    {
        if (raidHeroList[(int)_team] == null) { return; }

        for (int i = 0; i < 3; ++i) {
            if (raidHeroList[(int)_team][i] == _heroID) {
                raidHeroList[(int)_team][i] = 0;
                return;
            }
        }
    }

    /// <summary>
    /// Adds four mails, so AddMail's cap of three leaves friends 2, 3 and 4.
    /// </summary>
    private void TestSetting()
    {
        AddMail("Test Master1", 1, 0, 0);
        AddMail("Test Master2", 2, 0, 0);
        AddMail("Test Master3", 3, 0, 0);
        AddMail("Test Master4", 4, 0, 0);

        TestSettingOtherPlayerPickHeroData();
    }

    private static void TestSettingOtherPlayerPickHeroData()
    {
        otherPlayerPickHeroData[0] = new OtherPlayerPickHeroData();
        otherPlayerPickHeroData[0].heroID = 1;
        otherPlayerPickHeroData[0].slotNumber = 0;
        otherPlayerPickHeroData[0].starRank = 1;
        otherPlayerPickHeroData[0].level = 1;

        otherPlayerPickHeroData[1] = new OtherPlayerPickHeroData();
        otherPlayerPickHeroData[1].heroID = 2;
        otherPlayerPickHeroData[1].slotNumber = 1;
        otherPlayerPickHeroData[1].starRank = 2;
        otherPlayerPickHeroData[1].level = 2;

        otherPlayerPickHeroData[2] = new OtherPlayerPickHeroData();
        otherPlayerPickHeroData[2].heroID = 3;
        otherPlayerPickHeroData[2].slotNumber = 2;
        otherPlayerPickHeroData[2].starRank = 3;
        otherPlayerPickHeroData[2].level = 3;
    }

    /// <summary>
    /// Returns null when the page is not found, or when it lacks a RaidPage component.
    /// </summary>
    static RaidPage GetRaidPage()
    {
        GameObject obj = UIPageManager.GetPage("RaidPage", "UI_Page");
        if (obj == null) { return null; }
        RaidPage trigger = obj.GetComponent<RaidPage>();
        return trigger;
    }

    public static RaidReadyPage GetRaidReadyPage()
    {
        GameObject obj = UIPageManager.GetPage("RaidReadyPage", "UI_Page");
        if (obj == null) { return null; }
        RaidReadyPage trigger = obj.GetComponent<RaidReadyPage>();
        return trigger;
    }

    /// <summary>
    /// Binds each reply id to its handler. The ready reply uses the constant declared above instead
    /// of a table id.
    /// </summary>
    public static void NetInit()
    {
        Net.Instance.AddNetworkFunction(300, new _NetworkFunction(RecvRaidMatch));
        Net.Instance.AddNetworkFunction(226, new _NetworkFunction(RecvRaidServerConnected));
        Net.Instance.AddNetworkFunction(328, new _NetworkFunction(RecvRaidUserSet));
        Net.Instance.AddNetworkFunction(329, new _NetworkFunction(RecvSelectHero));
        Net.Instance.AddNetworkFunction(331, new _NetworkFunction(RecvInitRaidBattle));
        Net.Instance.AddNetworkFunction(330, new _NetworkFunction(RecvModeChange));
        Net.Instance.AddNetworkFunction(SM_REP_READY_RAID_START, new _NetworkFunction(RecvReady));
    }

    /// <summary>
    /// Only clears the wait indicator. No data is read.
    /// </summary>
    static bool RecvRaidServerConnected(ClientNetwork.PacketRecv recv)
    {
        Main.Instance.HideWait();
        return true;
    }

    /// <summary>
    /// Reads in this order: a warning flag, the room info, a join id and the member count. Each
    /// member block follows as hero count, team, level and name, then that many entries of hero id,
    /// slot and star rank.
    /// </summary>
    static bool RecvRaidUserSet(ClientNetwork.PacketRecv packet)
    {
        Main.Instance.HideWait();
        if (packet == null) { return false; }

        sbyte warningFlag = 0;
        RaidInfo roomInfo = new RaidInfo();
        sbyte memberCount = 0;
        sbyte lastJoinID = 0;

        packet.parse<sbyte>(ref warningFlag);
        packet.parse<RaidInfo>(ref roomInfo);
        packet.parse<sbyte>(ref lastJoinID);
        packet.parse<sbyte>(ref memberCount);

        // The count is stored before the loop, so the invite check below sees the room size from
        // this packet.
        UserCount = memberCount;
        IsPublicRoom = (sbyte)roomInfo.m_byIsPublic;
        RoomNumberID = roomInfo.m_dwRoomNumber;

        // Every member block has to be read in full, because the fields that follow are read
        // sequentially from the same packet.
        for (int i = 0; i < memberCount; ++i) {
            sbyte heroCount = 0;
            sbyte team = 0;
            int level = 0;
            string name = string.Empty;

            packet.parse<sbyte>(ref heroCount);
            packet.parse<sbyte>(ref team);
            packet.parse<int>(ref level);
            name = packet.parse();

            TeamMember.FLAG userTeam = (TeamMember.FLAG)team;
            // The local player is identified by matching the account name, not by any id.
            if (name == AccountDataManager.UserName) {
                PlayerTeam = userTeam;
            }
            if (userTeam == TeamMember.FLAG.LEADER) {
                MasterName = name;
                MasterLevel = level;
            }
            else if (userTeam == TeamMember.FLAG.MEMBER1) {
                MemberName = name;
                MemberLevel = level;
            }

            for (int j = 0; j < heroCount; ++j) {
                int heroID = 0;
                sbyte slotNumber = 0;
                ushort starRank = 0;

                packet.parse<int>(ref heroID);
                packet.parse<sbyte>(ref slotNumber);
                packet.parse<ushort>(ref starRank);

                // MEMBER1's entries are still read to keep the read position in step. Only picks
                // from other teams reach the slot list and pick records, and those are stored with
                // level 0.
                if (userTeam == TeamMember.FLAG.MEMBER1) { continue; }

                AddHero(heroID, userTeam);
                AddOtherPlayerPickHero(heroID, slotNumber, starRank, 0);
            }
        }

        // With a second player present, the invite window is closed and the page is redrawn.
        if (UserCount > 1)
        {
            RaidReadyPage InviteButton = GetRaidReadyPage();
            if (InviteButton != null)
            {
                InviteButton.ShowInviteWindow(false);
                InviteButton.RefreshAll();
            }
        }

        // Flag 0 stores the public setting again. Flags 1 to 4 each show a warning popup with
        // their own message key. Any other value is ignored.
        if (warningFlag == 0) {
            IsPublicRoom = (sbyte)roomInfo.m_byIsPublic;
        }
        else if (warningFlag == 1) {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_OtherPlayerOut"),
                            null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
        }
        else if (warningFlag == 2) {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_Invalid_UserInfo"),
                            null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);

        }
        else if (warningFlag == 3) {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_Invalid_RoomIndex"),
                            null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
        }
        else if (warningFlag == 4) {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_unknown_error"),
                            null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
        }

        return true;
    }

    /// <summary>
    /// Writes the match type, raid id, room number and public flag in that order. Random search
    /// does not show the wait indicator, while every other match type does until RecvRaidMatch
    /// hides it.
    /// </summary>
    public static void SendRaidMatchReq(_CM_QRY_RAID_MATCH_FLAG.FLAG _matchType, uint _raidID = 0, uint _roomNumber = 0, sbyte _isPublic = 1)
    {
        if (_matchType != _CM_QRY_RAID_MATCH_FLAG.FLAG.RANDOM_SEARCH) {
            Main.Instance.ShowWait();
        }

        ClientNetwork.PacketSend packet = Net.Instance.GetPacketSend(299);

        sbyte type = (sbyte)_matchType;

        packet.Add(ref type);
        packet.Add(ref _raidID);
        packet.Add(ref _roomNumber);
        packet.Add(ref _isPublic);

        Net.Instance.SendPacket(packet);
    }

    /// <summary>
    /// Reads a result flag first. Flag 1 is followed by the battle room id, an item name and count,
    /// and a RaidInfo. The remaining flags map to notice or warning popups.
    /// </summary>
    static bool RecvRaidMatch(ClientNetwork.PacketRecv packet)
    {
        Main.Instance.HideWait();
        if (packet == null) { return false; }

        sbyte flag = 0;
        packet.parse<sbyte>(ref flag);

        RaidPage raidPage = GetRaidPage();
        // The search popup stays open only when the flag is 0.
        if (raidPage != null && flag != 0) {
            raidPage.HidePopup();
        }

        if (flag == 1) {
            uint battleRoomID = 0;
            string itemName = string.Empty;
            ushort itemCount = 0;

            packet.parse<uint>(ref battleRoomID);
            itemName = packet.parse();
            packet.parse<ushort>(ref itemCount);

            RaidInfo roomInfo = new RaidInfo();
            packet.parse<RaidInfo>(ref roomInfo);

            // The room info and battle room id are kept on Net before RaidReadyPage is opened.
            Net.Instance.RaidRoomInfo = roomInfo;
            Net.Instance.BattleRoomArray = battleRoomID;
        
            RaidID = (int)roomInfo.m_dwRaidUID;
            UIPageManager.HideAllPopup();
            UIPageManager.SetPage("RaidReadyPage");
        }
        else if (flag == 6) {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_Banned"),
                            OnConfirmBanned, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
        }
        else if (flag == 2) {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_Can't_Find_Room"),
                            null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
        }
        else if (flag == 5) {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_Invalid_Stage"),
                            null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
        }
        else if (flag == 3) {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_Room_Already_Full"),
                            null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
        }
        else if (flag == 4 || flag == 7) {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_unknown_error"),
                            null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
        }
        else if (flag == 8) {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_unknown_error"),
                            null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
        }
        return true;
    }

    /// <summary>
    /// Pressing back, when a back button exists, takes the player off the current page.
    /// </summary>
    static void OnConfirmBanned()
    {
        if (GoBackButton.Instance != null) {
            GoBackButton.Instance.DoClickNoDelay();
        }
    }

    /// <summary>
    /// Reads flag, team, hero id, slot, star rank and level. Flag 0 adds a pick and flag 1 removes
    /// it. Flag 3 reports a player leaving, and flags 4 and 5 show errors. The local team's picks
    /// only change the slot list, while the other team's picks also update the pick records.
    /// </summary>
    static bool RecvSelectHero(ClientNetwork.PacketRecv packet)
    {
        Main.Instance.HideWait();
        if (packet == null) { return false; }

        sbyte flag = 0;
        sbyte team = 0;
        int heroID = 0;
        sbyte slot = 0;
        sbyte starRank = 0;
        ushort level = 0;

        packet.parse<sbyte>(ref flag);
        packet.parse<sbyte>(ref team);
        packet.parse<int>(ref heroID);
        packet.parse<sbyte>(ref slot);
        packet.parse<sbyte>(ref starRank);
        packet.parse<ushort>(ref level);


        TeamMember.FLAG userTeam = (TeamMember.FLAG)team;
        RaidReadyPage readyPage = GetRaidReadyPage();

        if (flag == 0) {
            AddHero(heroID, userTeam);
            if (userTeam != PlayerTeam) {
                AddOtherPlayerPickHero(heroID, slot, starRank, level);
            }

            if (readyPage != null) {
                readyPage.RefreshAll();
            }
        }
        else if (flag == 1) {
            RemoveHero(heroID, userTeam);
            if (userTeam != PlayerTeam) {
                RemoveOtherPlayerPickHero(heroID);
            }

            if (readyPage != null) {
                readyPage.RefreshAll();
            }
        }
        else if (flag == 3) {
            // During a battle the leave notice is ignored and UserCount stays unchanged.
            // RecvInitRaidBattle sets this mode.
            if (StageManager.Mode == SceneMode.BattleInGame) { return true; }

            UserCount = 1;
            // The host leaving sends the player back through OnConfirmMasterOut. A member leaving
            // keeps the host in the room through OnConfirmMemberOut.
            if (userTeam == TeamMember.FLAG.LEADER) {
                Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_Host_Out"),
                                OnConfirmMasterOut, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
            }
            else if (userTeam == TeamMember.FLAG.MEMBER1) {
                Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_OtherPlayerOut"),
                                OnConfirmMemberOut, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
            }

            // Once one player is gone, both ready states are cancelled so neither side remains
            // marked ready.
            if (readyPage != null) {
                readyPage.ReadyCancel(TeamMember.FLAG.LEADER);
                readyPage.ReadyCancel(TeamMember.FLAG.MEMBER1);
                readyPage.RefreshAll();
            }
        }
        else if (flag == 4) {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_Pick_Error"),
                            null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
        }
        else if (flag == 5)
        {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_unknown_error"),
                            null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
        }
        return true;
    }

    static void OnConfirmMasterOut()
    {
        if (GoBackButton.Instance != null) {
            GoBackButton.Instance.DoClickNoDelay();
        }
    }

    /// <summary>
    /// Reopens the invite window only while the room holds a single player.
    /// </summary>
    static void OnConfirmMemberOut()
    {
        RaidReadyPage readyPage = GetRaidReadyPage();
        if (readyPage == null) { return; }

        if (UserCount == 1) {
            readyPage.ShowInviteWindow(true);
        }
        readyPage.RefreshAll();
    }

    /// <summary>
    /// Returns false without reading the packet when the ready page is missing.
    /// </summary>
    static bool RecvReady(ClientNetwork.PacketRecv packet)
    {
        Main.Instance.HideWait();
        if (packet == null) { return false; }

        RaidReadyPage readyPage = GetRaidReadyPage();
        if (readyPage == null) { return false; }

        sbyte flag = 0;
        sbyte team = 0;

        packet.parse<sbyte>(ref flag);
        packet.parse<sbyte>(ref team);

        // The raw flag is cast to the reply enum, and values other than the three handled ones are
        // ignored.
        _SM_REP_READY_RAID_START_FLAG.SM_REP_READY_RAID_START_FLAG readyFlag = (_SM_REP_READY_RAID_START_FLAG.SM_REP_READY_RAID_START_FLAG)flag;
        if (readyFlag == _SM_REP_READY_RAID_START_FLAG.SM_REP_READY_RAID_START_FLAG.READY) {
            readyPage.SetReady((TeamMember.FLAG)team);
        }
        else if (readyFlag == _SM_REP_READY_RAID_START_FLAG.SM_REP_READY_RAID_START_FLAG.READY_CANCEL) {
            readyPage.ReadyCancel((TeamMember.FLAG)team);
        }
        else if (readyFlag == _SM_REP_READY_RAID_START_FLAG.SM_REP_READY_RAID_START_FLAG.UNKNOWN_ERROR) {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_unknown_error"),
                            null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
        }

        return true;
    }

    /// <summary>
    /// Reads the player hero count, then per hero the battle index, hero index, level, hp, start
    /// position, team and owner. When owner is 0, eight stat floats, a star rank and an attribute
    /// follow. The monster count and five fields per monster come next. Both queues are cleared
    /// first, so only this battle's entries remain.
    /// </summary>
    static bool RecvInitRaidBattle(ClientNetwork.PacketRecv packet)
    {
        Main.Instance.HideWait();
        if (packet == null) { return false; }

        playerHeroInfoDatas.Clear();
        sbyte playerHeroInfoCount = 0;
        packet.parse<sbyte>(ref playerHeroInfoCount);
        for (int i = 0; i < playerHeroInfoCount; ++i) {
            sbyte team = 0;
            RaidInfoData userHeroInfoData = new RaidInfoData();
            packet.parse<sbyte>(ref userHeroInfoData.battleIndex);
            packet.parse<ushort>(ref userHeroInfoData.heroIndex);
            packet.parse<uint>(ref userHeroInfoData.level);
            packet.parse<uint>(ref userHeroInfoData.hp);
            packet.parse<ushort>(ref userHeroInfoData.startPosition);
            packet.parse<sbyte>(ref team);
            userHeroInfoData.memeber = (TeamMember.FLAG)team;
            packet.parse<sbyte>(ref userHeroInfoData.owner);
            if (userHeroInfoData.owner == 0) {
                packet.parse<float>(ref userHeroInfoData.battleInfoServerStat.battlePower);
                packet.parse<float>(ref userHeroInfoData.battleInfoServerStat.physicalAttack);
                packet.parse<float>(ref userHeroInfoData.battleInfoServerStat.magicAttack);
                packet.parse<float>(ref userHeroInfoData.battleInfoServerStat.physicalDefence);
                packet.parse<float>(ref userHeroInfoData.battleInfoServerStat.magicDefence);
                packet.parse<float>(ref userHeroInfoData.battleInfoServerStat.critical);
                packet.parse<float>(ref userHeroInfoData.battleInfoServerStat.actionSpeed);
                packet.parse<float>(ref userHeroInfoData.battleInfoServerStat.block);
                packet.parse<ushort>(ref userHeroInfoData.unitStarRank);
                packet.parse<sbyte>(ref userHeroInfoData.unitAttributeType);
            }
            else {
                // Without stats in the packet, star rank and attribute come from the local unit
                // list. If no entry exists, both default to 1.
                ServerStat statInfo = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(userHeroInfoData.heroIndex);
                if (statInfo != null) {
                    userHeroInfoData.unitStarRank = (ushort)statInfo.starRank;
                    userHeroInfoData.unitAttributeType = (sbyte)statInfo.GetAttributeType();
                }
                else {
                    userHeroInfoData.unitStarRank = 1;
                    userHeroInfoData.unitAttributeType = 1;
                }
            }

            playerHeroInfoDatas.Enqueue(userHeroInfoData);
        }
        monsterInfoDatas.Clear();
        sbyte monsterInfoCount = 0;
        packet.parse<sbyte>(ref monsterInfoCount);
        for (int i = 0; i < monsterInfoCount; ++i) {
            RaidInfoData monsterInfoData = new RaidInfoData();
            packet.parse<sbyte>(ref monsterInfoData.battleIndex);
            packet.parse<ushort>(ref monsterInfoData.heroIndex);
            packet.parse<uint>(ref monsterInfoData.level);
            packet.parse<uint>(ref monsterInfoData.hp);
            packet.parse<ushort>(ref monsterInfoData.startPosition);

            monsterInfoDatas.Enqueue(monsterInfoData);
        }

        // Entering battle mode makes RecvSelectHero ignore later leave notices.
        StageManager.Mode = SceneMode.BattleInGame;
        ISingletonWithPrefab<LoadingScreen>.Instance.Show(LoadingType.Raid, true);

        return true;
    }

    /// <summary>
    /// Only SUCCESS switches the room to public. This handler has no path back to private.
    /// </summary>
    static bool RecvModeChange(ClientNetwork.PacketRecv packet)
    {
        Main.Instance.HideWait();
        if (packet == null) { return false; }

        RaidReadyPage readyPage = GetRaidReadyPage();
        // Returns false without reading the packet when the ready page is missing.
        if (readyPage == null) { return false; }

        sbyte flag = 0;
        packet.parse<sbyte>(ref flag);

        _SM_REP_RAID_CHAGE_MODE_FLAG.FLAG changeFlag = (_SM_REP_RAID_CHAGE_MODE_FLAG.FLAG)flag;
        if (changeFlag == _SM_REP_RAID_CHAGE_MODE_FLAG.FLAG.SUCCESS) {
            IsPublicRoom = 1;

            readyPage.SetPublic(true);

            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_chage_to_public"),
                            null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
        }
        else if (changeFlag == _SM_REP_RAID_CHAGE_MODE_FLAG.FLAG.MEMBER_FORCE_OUT) {
            // A forced-out notice is handed to the page instead of raising a popup.
            readyPage.BanMember();
        }
        else if (changeFlag == _SM_REP_RAID_CHAGE_MODE_FLAG.FLAG.INVALID_ROOM) {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_Invalid_RoomIndex"),
                            null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
        }
        else if (changeFlag == _SM_REP_RAID_CHAGE_MODE_FLAG.FLAG.NOT_LEADER) {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_Not_Leader"),
                            null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
        }
        else if (changeFlag == _SM_REP_RAID_CHAGE_MODE_FLAG.FLAG.UNKNOWN_ERROR) {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_unknown_error"),
                            null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
        }

        return true;
    }
}
