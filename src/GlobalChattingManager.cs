/*
 * Receives chat, whisper, channel, ban and broadcast packets, turns each into a stChatMsg or a
 * colored notice string, keeps them in capped per-tab queues, and rebuilds NGUI text lists from
 * those queues on request. Init registers six packet handlers with Net and resets the queues. Each
 * handler parses its packet fields in a fixed order, pushes messages through QueueAdd, then pings
 * the registered receiver object by SendMessage so the chat UI can refresh. RequestList is the
 * read side: it turns queue contents into markup with color tags and url links. Shared state
 * includes the viewed tab and channels, which gate popups, and the chat-block flag. Ban replies
 * set that flag, and a delayed ChatUnlocked call or an OK chat reply clears it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ClientNetwork;
using static ClientTableDataBaseDefine;
using UnityEngine;

/// <summary>
/// Central chat store: every handler writes through QueueAdd and every view reads through
/// RequestList, so a change to the queue layout must be made on both sides.
/// </summary>
public class GlobalChattingManager : ISingletonDontDestroy<GlobalChattingManager>
{
    /// <summary>
    /// Capacity of each message queue; QueueAdd drops the oldest entry once a queue holds this
    /// many, so the 31st channel message evicts the first.
    /// </summary>
    public const int MAX_CHAT_LINE = 30;
    public const ushort MIN_CHANNEL = 1;
    public const ushort MAX_CHANNEL = 999;
    public const int MAX_CHAT_LIMIT = 50;
    /// <summary>
    /// Seconds that chat stays blocked after a spam-ban reply before ChatUnlocked runs; 180 seconds
    /// is 3 minutes.
    /// </summary>
    private const float _BanTime = 180f;

    /// <summary>
    /// Fixed run of spaces placed before the hero name in the hero level-up line kept in the main
    /// channel queue, while the second channel queue gets padding measured by StarSpace.
    /// </summary>
    private const string StarSizeSpace = "           ";
    
    /// <summary>
    /// Tabs selecting which queue QueueAdd and RequestList use; MAX is handled by neither switch,
    /// so passing it stores or lists nothing.
    /// </summary>
    public enum CHAT_TAB
    {
        CHANNEL = 0,
        WHISPER,
        RAID,
        GUILD,
        SYSTEM,
        PVP,
        MAX
    }

    /// <summary>
    /// Kinds of notice NoticeStringAdd accepts; each kind picks a color tag except GOODS_NOTICE,
    /// which keeps the text untagged, and every kind lands in the SYSTEM queue.
    /// </summary>
    public enum NOTICE_CHAT_TYPE
    {
        NOTICE = 1,
        SYSTEM,
        GOODS_NOTICE,
        CHANNEL,
        ALL,
    }
    /// <summary>
    /// One stored chat line; being a struct it is copied into a queue on each QueueAdd, so a
    /// handler can reuse one local value for several inserts.
    /// </summary>
    public struct stChatMsg
    {
        public CHAT_TAB msgType;
        /// <summary>
        /// Character id written into the url=UID link by RequestList; lines built in RecvChatting
        /// always carry 0 here.
        /// </summary>
        public long UNIQUE_ID;
        /// <summary>
        /// Sender name as received; for whispers RequestList compares it with the player's own
        /// account name to choose a from or to prefix.
        /// </summary>
        public string userName;
        public string Text;
        public int ITEM_ID;
        /// <summary>
        /// Marks a whisper; in the CHANNEL tab this is checked before Is_Goods_Notice when
        /// RequestList formats the line.
        /// </summary>
        public bool IsWHISPER;
        /// <summary>
        /// Marks text that is already complete markup, which RequestList shows as is.
        /// </summary>
        public bool Is_Goods_Notice;
    }

    // =============================================
    public UnityEngine.GameObject _ReceiveObject              = null;
    /// <summary>
    /// Optional battle chat root; the leave handlers look for a child named ChatWindow3 under it
    /// and close that child's ChatManager.
    /// </summary>
    public UnityEngine.GameObject _BattleChatObject           = null;
    /// <summary>
    /// Optional popup; when set, incoming lines are shown through its ChatPopupWindow while the
    /// main receiver is missing or inactive.
    /// </summary>
    public UnityEngine.GameObject _ChatPopupObject            = null;
    /// <summary>
    /// Label used only as a ruler: text is assigned to it and its width read back to size the hero
    /// level-up padding.
    /// </summary>
    private UILabel StarFontLabel                             = null;
    private UnityEngine.GameObject StarFontObject             = null;

    /// <summary>
    /// Backs the SYSTEM tab and receives every NoticeStringAdd line plus system and operator chat.
    /// </summary>
    private Queue<stChatMsg> _NoticeMsgQueue                       = new Queue<stChatMsg>(MAX_CHAT_LINE);
    /// <summary>
    /// Main CHANNEL history, paired one to one with _ChannelNoticeMsgQueue below.
    /// </summary>
    private Queue<stChatMsg> _ChannelMsgQueue                      = new Queue<stChatMsg>(MAX_CHAT_LINE);
    /// <summary>
    /// Second CHANNEL history filled when QueueAdd gets _isSecondInput. Every CHANNEL insert in
    /// this class goes to both queues, so the two stay the same length and RequestList can build
    /// two row-aligned lists.
    /// </summary>
    private Queue<stChatMsg> _ChannelNoticeMsgQueue                = new Queue<stChatMsg>(MAX_CHAT_LINE);
    /// <summary>
    /// Whisper, raid, arena and guild histories; QueueAdd is the only writer of these queues.
    /// </summary>
    private Queue<stChatMsg> _WhisperMsgQueue                      = new Queue<stChatMsg>(MAX_CHAT_LINE);
    private Queue<stChatMsg> _RaidMsgQueue                         = new Queue<stChatMsg>(MAX_CHAT_LINE);
    private Queue<stChatMsg> _PvPMsgQueue                          = new Queue<stChatMsg>(MAX_CHAT_LINE);
    private Queue<stChatMsg> _GuildMsgQueue                        = new Queue<stChatMsg>(MAX_CHAT_LINE);

    /// <summary>
    /// Tab the player is viewing; channel, system, raid and arena popups appear only while it
    /// matches the message's tab, and whisper popups ignore it.
    /// </summary>
    public CHAT_TAB MY_VIEW_TAB { get; set; }
    /// <summary>
    /// Set from the enter-channel reply and used in the enter and exit notices; the exit handler
    /// leaves it unchanged.
    /// </summary>
    public uint MY_VIEW_CHANNEL { get; set; }
    /// <summary>
    /// Raid and arena room channels, each set by its channel packet and reset to 0 by the matching
    /// leave handler.
    /// </summary>
    public uint MY_VIEW_Raid_CHANNEL { get; set; }
    public uint MY_VIEW_PvP_CHANNEL { get; set; }

    /// <summary>
    /// True while chat is banned; spam-ban replies and RecvBanTimeCheck set it, and ChatUnlocked or
    /// an OK reply to a raid, arena or whisper message clears it.
    /// </summary>
    private bool _IsChatBlocked { get; set; }

    /// <summary>
    /// Stores a measuring object and its label, reparents the object under this manager, and
    /// returns whether an object was stored. It must run before a hero level-up notice arrives,
    /// because that path and StarSpace read StarFontLabel.
    /// </summary>
    public bool AttachLabel(UnityEngine.GameObject mgo, UILabel mlbl)
    {
        StarFontObject = mgo;
        StarFontObject.transform.parent = this.gameObject.transform;
        StarFontLabel = mlbl;
        if (StarFontObject != null)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// The raid room's chat channel (RecvRaidChattingChannel). The protocol table has no id for it, so it
    /// takes the id after RaidManager's, after the table.
    /// </summary>
    public const ushort SM_CMD_RAID_CHAT_CHANNEL = (ushort)Client_Header.CLIENT_PROTOCOL.MAX + 7;

    /// <summary>The arena match's chat channel (RecvPvPChattingChannel), the id after the raid room's.</summary>
    public const ushort SM_CMD_PVP_CHAT_CHANNEL = (ushort)Client_Header.CLIENT_PROTOCOL.MAX + 8;

    /// <summary>
    /// Registers six packet handlers with Net, four by literal id and two by the computed ids
    /// declared above, then empties the history queues. The handlers are reachable only through
    /// this registration.
    /// </summary>
    public void Init()
    {
        _IsChatBlocked = false;
        // Ids 41, 39 and 37 go to the chat, enter-channel and exit-channel handlers, and 339 goes
        // to raid chat.
        Net.Instance.AddNetworkFunction(41, new _NetworkFunction(this.RecvChatting));
        Net.Instance.AddNetworkFunction(39, new _NetworkFunction(this.RecvEnterChannel));
        Net.Instance.AddNetworkFunction(37, new _NetworkFunction(this.RecvExitChannel));
        Net.Instance.AddNetworkFunction(339, new _NetworkFunction(this.RecvRaidChatting));
        Net.Instance.AddNetworkFunction(SM_CMD_RAID_CHAT_CHANNEL, new _NetworkFunction(this.RecvRaidChattingChannel));
        Net.Instance.AddNetworkFunction(SM_CMD_PVP_CHAT_CHANNEL, new _NetworkFunction(this.RecvPvPChattingChannel));

        // Drops the history left from any earlier use of the manager.
        _NoticeMsgQueue.Clear();
        _ChannelMsgQueue.Clear();
        _WhisperMsgQueue.Clear();
        _RaidMsgQueue.Clear();
        _PvPMsgQueue.Clear();
        _GuildMsgQueue.Clear();

        // Android only, and only once per process: JCInit and JC are static, so later Init calls
        // or new instances reuse the same Java class handle.
        if (Application.platform == RuntimePlatform.Android && !JCInit && JC == null)
        {
            JCInit = true;
            // Loads the named Java class through Unity's JNI bridge and calls its static KT method
            // once.
            JC = new AndroidJavaClass("oyo.util.unity3d_keyboard.NativeKeyboard");
            JC.CallStatic("KT");
        }
    }
    static bool JCInit = false;
    static AndroidJavaClass JC = null;

    /// <summary>
    /// Returns the shared Java class handle, which stays null on other platforms or before Init has
    /// run on Android.
    /// </summary>
    public AndroidJavaClass GetJC()
    {
        return JC;
    }

    /// <summary>
    /// Variant that takes the UILabel from the object itself; StarFontLabel becomes null if the
    /// object has no UILabel component.
    /// </summary>
    public bool AttachLabel(UnityEngine.GameObject mgo)
    {
        StarFontObject = mgo;
        StarFontObject.transform.parent = this.gameObject.transform;
        StarFontLabel = StarFontObject.GetComponent<UILabel>();
        if (StarFontObject != null)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Called by name through Invoke, so renaming it silently breaks the ban timers. It lifts the
    /// block, posts the unlock notice to the SYSTEM queue and pings the receiver so the UI shows
    /// it.
    /// </summary>
    private void ChatUnlocked()
    {
        _IsChatBlocked = false;
        NoticeStringAdd(NOTICE_CHAT_TYPE.SYSTEM, Localization.Get("msg_chat_Ban_unlock"));

        if (_ReceiveObject != null)
        {
            // SendMessage with DontRequireReceiver calls PacketReceive on the receiver's
            // components if one defines it and raises no error otherwise; this is the refresh
            // signal used throughout.
            _ReceiveObject.SendMessage("PacketReceive", UnityEngine.SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// The receiver is the chat UI object pinged after each packet, and its active state also
    /// decides whether popups show.
    /// </summary>
    public void RegisterReceiver(UnityEngine.GameObject _RObject)
    {
        _ReceiveObject = _RObject;
    }

    public bool IsBlock()
    {
        return _IsChatBlocked;
    }

    /// <summary>
    /// Clears only the SYSTEM tab history.
    /// </summary>
    public void ClearNoticeQueue()
    {
        _NoticeMsgQueue.Clear();
    }

    /// <summary>
    /// Handles a channel chat packet laid out as ushort result, byte chat type, sender name,
    /// message. A non-success result becomes a system notice and returns false. Otherwise the chat
    /// type picks the queues, filtering and popup behavior, and the receiver is pinged for every
    /// type, including types that store nothing.
    /// </summary>
    public bool RecvChatting(PacketRecv packet)
    {
        ushort usResult = 0;
        packet.parse(ref usResult);

        // Failure path: the flag's enum name is shown through MsgNotify and is also used as a
        // localization key for the SYSTEM notice.
        if (usResult != (ushort)EN_MESSAGE_FLAG.FLAG.FLAG_MESSAGE_SUCCESS)
        {
            ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)usResult).ToString(), false);
            NoticeStringAdd(NOTICE_CHAT_TYPE.SYSTEM, Localization.Get(((EN_MESSAGE_FLAG.FLAG)usResult).ToString()));

            if (_ReceiveObject != null)
            {
                _ReceiveObject.SendMessage("PacketReceive", UnityEngine.SendMessageOptions.DontRequireReceiver);
            }
            return false;
        }

        byte _byType = 0;
        string _ChatIconUID = string.Empty;
        string _Message = string.Empty;

        // After the result, the fields must be read in this order; any other order misaligns the
        // packet cursor.
        packet.parse(ref _byType);
        _ChatIconUID = packet.parse();
        _Message = packet.parse();

        stChatMsg _msg = new stChatMsg();
        StringBuilder _szTemp = new StringBuilder();

        switch ((EN_SERVER_COMMON.__CHAT_TYPE__)_byType)
        {
            case EN_SERVER_COMMON.__CHAT_TYPE__.CHAT_TYPE_NORMAL:        //일반
                // Normal chat: the filtered text goes to both channel queues with UNIQUE_ID 0.
                _msg.msgType = CHAT_TAB.CHANNEL;
                _msg.UNIQUE_ID = 0;
                _msg.userName = _ChatIconUID;
                _msg.Text = BadWordCheck(_Message);
                _msg.ITEM_ID = 0;
                _msg.IsWHISPER = false;
                _msg.Is_Goods_Notice = false;
                QueueAdd(_msg.msgType, _msg);
                QueueAdd(_msg.msgType, _msg, true);

                if (_ChatPopupObject != null)
                {
                    if (MY_VIEW_TAB == CHAT_TAB.CHANNEL)
                    {
                        // Parsed as (receiver set and inactive) or receiver missing, because &&
                        // binds tighter than ||, so the popup shows only when the chat window is
                        // not visible.
                        if (_ReceiveObject != null
                            && _ReceiveObject.activeInHierarchy == false || _ReceiveObject == null)
                        {
                            _szTemp.Remove(0, _szTemp.Length);
                            _szTemp.Append(_msg.userName);
                            _szTemp.Append(": ");
                            _szTemp.Append(_msg.Text);
                            // Popup text is name, colon, text; a sender A saying hi gives "A: hi".
                            _ChatPopupObject.GetComponent<ChatPopupWindow>().Init(_szTemp.ToString());
                        }
                    }
                }

                break;
            case EN_SERVER_COMMON.__CHAT_TYPE__.CHAT_TYPE_WHISPER:       //귓말
                // Whisper: stored in both channel queues and the whisper queue, and popped up
                // whatever tab is viewed, as a "to" prefix inside a color tag.
                _msg.msgType = CHAT_TAB.WHISPER;
                _msg.UNIQUE_ID = 0;
                _msg.userName = _ChatIconUID;
                _msg.Text = BadWordCheck(_Message);
                _msg.ITEM_ID = 0;
                _msg.IsWHISPER = true;
                QueueAdd(CHAT_TAB.CHANNEL, _msg);
                QueueAdd(CHAT_TAB.CHANNEL, _msg, true);
                QueueAdd(CHAT_TAB.WHISPER, _msg);

                if (_ChatPopupObject != null)
                {
                    if (_ReceiveObject != null
                        && _ReceiveObject.activeInHierarchy == false || _ReceiveObject == null)
                    {
                        _szTemp.Remove(0, _szTemp.Length);
                        _szTemp.Append("[1da1de]to ");
                        _szTemp.Append(_msg.userName);
                        _szTemp.Append(" : ");
                        _szTemp.Append(_msg.Text);
                        _szTemp.Append("[-]");
                        _ChatPopupObject.GetComponent<ChatPopupWindow>().Init(_szTemp.ToString());
                    }
                }

                break;
            // Guild and item types store nothing; only the receiver ping below runs.
            case EN_SERVER_COMMON.__CHAT_TYPE__.CHAT_TYPE_GUILD:
                break;
            case EN_SERVER_COMMON.__CHAT_TYPE__.CHAT_TYPE_ITEM:           // 아이템
                break;
            case EN_SERVER_COMMON.__CHAT_TYPE__.CHAT_TYPE_SYSTEM:        //시스템
                // System type skips BadWordCheck and goes only to the SYSTEM queue, and its popup
                // shows the bare text.
                _msg.msgType = CHAT_TAB.SYSTEM;
                _msg.UNIQUE_ID = 0;
                _msg.userName = _ChatIconUID;
                _msg.Text = _Message;
                _msg.ITEM_ID = 0;
                _msg.IsWHISPER = false;
                _msg.Is_Goods_Notice = false;
                QueueAdd(_msg.msgType, _msg);

                {
                    if (_ChatPopupObject != null)
                    {
                        if (MY_VIEW_TAB == CHAT_TAB.CHANNEL)
                        {
                            if (_ReceiveObject != null
                                && _ReceiveObject.activeInHierarchy == false || _ReceiveObject == null)
                            {
                                _szTemp.Remove(0, _szTemp.Length);
                                _szTemp.Append(_msg.Text);
                                _ChatPopupObject.GetComponent<ChatPopupWindow>().Init(_szTemp.ToString());
                            }
                        }
                    }
                }

                break;
            case EN_SERVER_COMMON.__CHAT_TYPE__.CHAT_TYPE_NOTICE:        //운영자
                // Operator notice is also handed to NoticeManager, then follows the same path as
                // the system type.
                NoticeManager.Instance.InitText(_Message);
                _msg.msgType = CHAT_TAB.SYSTEM;
                _msg.UNIQUE_ID = 0;
                _msg.userName = _ChatIconUID;
                _msg.Text = _Message;
                _msg.ITEM_ID = 0;
                _msg.IsWHISPER = false;
                _msg.Is_Goods_Notice = false;
                QueueAdd(_msg.msgType, _msg);

                if (_ChatPopupObject != null)
                {
                    if (MY_VIEW_TAB == CHAT_TAB.CHANNEL)
                    {
                        if (_ReceiveObject != null
                            && _ReceiveObject.activeInHierarchy == false || _ReceiveObject == null)
                        {
                            _szTemp.Remove(0, _szTemp.Length);
                            _szTemp.Append(_msg.Text);
                            _ChatPopupObject.GetComponent<ChatPopupWindow>().Init(_szTemp.ToString());
                        }
                    }
                }
                break;
            case EN_SERVER_COMMON.__CHAT_TYPE__.CHAT_TYPE_CHEAT:         // 치팅
                // Cheat type stores unfiltered text in both channel queues and never pops up.
                _msg.msgType = CHAT_TAB.CHANNEL;
                _msg.UNIQUE_ID = 0;
                _msg.userName = _ChatIconUID;
                _msg.Text = _Message;
                _msg.ITEM_ID = 0;
                _msg.IsWHISPER = false;
                _msg.Is_Goods_Notice = false;
                QueueAdd(_msg.msgType, _msg);
                QueueAdd(_msg.msgType, _msg, true);
                break;
            case EN_SERVER_COMMON.__CHAT_TYPE__.CHAT_TYPE_NONE:
                break;
        }

        if (_ReceiveObject != null)
        {
            _ReceiveObject.SendMessage("PacketReceive", UnityEngine.SendMessageOptions.DontRequireReceiver);
        }
        return true;
    }

    /// <summary>
    /// Whisper reply: ushort result, then long character id, name and message. A non-success result
    /// returns early, as in RecvChatting. After that the result code, read as a whisper reply kind,
    /// chooses between storing the whisper and posting one of several error notices.
    /// </summary>
    public bool RecvWhisper(PacketRecv packet)
    {
        ushort usResult = 0;
        packet.parse(ref usResult);

        if (usResult != (ushort)EN_MESSAGE_FLAG.FLAG.FLAG_MESSAGE_SUCCESS)
        {
            ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)usResult).ToString(), false);
            NoticeStringAdd(NOTICE_CHAT_TYPE.SYSTEM, Localization.Get(((EN_MESSAGE_FLAG.FLAG)usResult).ToString()));

            if (_ReceiveObject != null)
            {
                _ReceiveObject.SendMessage("PacketReceive", UnityEngine.SendMessageOptions.DontRequireReceiver);
            }
            return false;
        }

        long _UID = 0;
        string _ChatIconUID = string.Empty;
        string _Message = string.Empty;

        packet.parse(ref _UID);
        _ChatIconUID = packet.parse();
        _Message = packet.parse();

        StringBuilder _szTemp = new StringBuilder();
        stChatMsg _msg = new stChatMsg();

        switch ((_SM_REP_WHISPER.SM_REP_WHISPER)usResult)
        {
            // OK stores the line in both channel queues and the whisper queue with the real
            // character id, so RequestList can build a UID link.
            case _SM_REP_WHISPER.SM_REP_WHISPER.OK:
                _IsChatBlocked = false;
                _msg.msgType = CHAT_TAB.WHISPER;
                _msg.UNIQUE_ID = _UID;
                _msg.userName = _ChatIconUID;
                _msg.Text = BadWordCheck(_Message);
                _msg.ITEM_ID = 0;
                _msg.IsWHISPER = true;
                QueueAdd(CHAT_TAB.CHANNEL, _msg);
                QueueAdd(CHAT_TAB.CHANNEL, _msg, true);
                QueueAdd(CHAT_TAB.WHISPER, _msg);

                if (_ChatPopupObject != null)
                {
                    if (_ReceiveObject != null
                        && _ReceiveObject.activeInHierarchy == false || _ReceiveObject == null)
                    {
                        _szTemp.Remove(0, _szTemp.Length);
                        _szTemp.Append("[1da1de]to ");
                        _szTemp.Append(_msg.userName);
                        _szTemp.Append(" : ");
                        _szTemp.Append(_msg.Text);
                        _szTemp.Append("[-]");
                        _ChatPopupObject.GetComponent<ChatPopupWindow>().Init(_szTemp.ToString());
                    }
                }
                break;

            case _SM_REP_WHISPER.SM_REP_WHISPER.CHANNEL_NO_USER:           //채널 수용 유저 초과
                NoticeStringAdd(NOTICE_CHAT_TYPE.SYSTEM, Localization.Get("msg_NoChannelUser"));
                break;

            case _SM_REP_WHISPER.SM_REP_WHISPER.INVALID_CHANNEL:           //존재하지 않는 채널
                NoticeStringAdd(NOTICE_CHAT_TYPE.SYSTEM, Localization.Get("msg_chat_Invalid_Channel"));
                break;

            // Spam ban: the literal 3 is formatted into the notice, and the unlock is scheduled
            // after _BanTime seconds.
            case _SM_REP_WHISPER.SM_REP_WHISPER.CHATTING_BAN_BY_REPEAT:    //도배로 인한 채팅 금지
                NoticeStringAdd(NOTICE_CHAT_TYPE.SYSTEM, string.Format(Localization.Get("msg_chat_Ban"), 3));
                _IsChatBlocked = true;
                Invoke("ChatUnlocked", _BanTime);
                break;

            case _SM_REP_WHISPER.SM_REP_WHISPER.INVALID_RECV_VAL:          //잘못된 값으로 전송시도
                NoticeStringAdd(NOTICE_CHAT_TYPE.SYSTEM, Localization.Get("msg_WrongData_TryAgain"));
                break;

            case _SM_REP_WHISPER.SM_REP_WHISPER.INVALID_USER:              //존재하지 않는 유저
                NoticeStringAdd(NOTICE_CHAT_TYPE.SYSTEM, Localization.Get("msg_NoneUser"));
                break;

            case _SM_REP_WHISPER.SM_REP_WHISPER.UNKNOWN_ERROR:             //기타 에러
                NoticeStringAdd(NOTICE_CHAT_TYPE.SYSTEM, Localization.Get("msg_unknown_error"));
                break;
        }

        if (_ReceiveObject != null)
        {
            _ReceiveObject.SendMessage("PacketReceive", UnityEngine.SendMessageOptions.DontRequireReceiver);
        }

        return true;
    }

    /// <summary>
    /// Enter-channel reply: ushort result, then ushort channel number. On failure it posts a notice
    /// and returns false without pinging the receiver.
    /// </summary>
    public bool RecvEnterChannel(PacketRecv packet)
    {
        ushort _Result = 0;
        packet.parse(ref _Result);

        if (_Result != (ushort)EN_MESSAGE_FLAG.FLAG.FLAG_MESSAGE_SUCCESS)
        {
            ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)_Result).ToString(), false);
            NoticeStringAdd(NOTICE_CHAT_TYPE.SYSTEM, Localization.Get(((EN_MESSAGE_FLAG.FLAG)_Result).ToString()));
            return false;
        }

        ushort _wChannel = 0;

        packet.parse(ref _wChannel);

        // Widened from ushort into the uint property; channel 12 makes the enter notice format
        // with 12.
        MY_VIEW_CHANNEL = _wChannel;

        NoticeStringAdd(NOTICE_CHAT_TYPE.CHANNEL, string.Format(Localization.Get("msg_chat_enter_channel"), MY_VIEW_CHANNEL));

        if (_ReceiveObject != null)
        {
            _ReceiveObject.SendMessage("PacketReceive", UnityEngine.SendMessageOptions.DontRequireReceiver);
            // The receiver must carry a ChatManager component here, because its _isChannelMove
            // flag is cleared directly.
            _ReceiveObject.GetComponent<ChatManager>()._isChannelMove = false;
        }

        return true;
    }

    /// <summary>
    /// Exit-channel reply: only a result code is read. On success it posts one SYSTEM-colored
    /// notice and one CHANNEL-colored notice, and both go to the SYSTEM queue.
    /// </summary>
    public bool RecvExitChannel(PacketRecv packet)
    {
        ushort _Result = 0;
        packet.parse(ref _Result);

        if (_Result != (ushort)EN_MESSAGE_FLAG.FLAG.FLAG_MESSAGE_SUCCESS)
        {
            ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)_Result).ToString(), false);
            NoticeStringAdd(NOTICE_CHAT_TYPE.SYSTEM, Localization.Get(((EN_MESSAGE_FLAG.FLAG)_Result).ToString()));
            return false;
        }


        NoticeStringAdd(NOTICE_CHAT_TYPE.SYSTEM, Localization.Get("DisconnectServer"));
        // The channel number is concatenated in front of the localized text, so channel 12 gives
        // "12" followed by that text; MY_VIEW_CHANNEL itself is kept.
        NoticeStringAdd(NOTICE_CHAT_TYPE.CHANNEL, MY_VIEW_CHANNEL + Localization.Get("DisconnectServer"));

        if (_ReceiveObject != null)
        {
            _ReceiveObject.SendMessage("PacketReceive", UnityEngine.SendMessageOptions.DontRequireReceiver);
            _ReceiveObject.GetComponent<ChatManager>()._isChannelMove = false;
        }

        return true;
    }

    /// <summary>
    /// Server-given ban: reads a long remaining time, blocks chat, and replaces any scheduled
    /// unlock with one after that many seconds.
    /// </summary>
    public bool RecvBanTimeCheck(PacketRecv packet)
    {
        if (packet == null)
        {
            return false;
        }

        //	금지 채팅 시간
        long _bantime = -1;
        packet.parse(ref _bantime);

        _IsChatBlocked = true;

        // Cancelling first stops an older, shorter timer from a spam ban from lifting this block
        // early.
        CancelInvoke("ChatUnlocked");
        // Invoke takes its delay in seconds as a float, so the long converts implicitly.
        Invoke("ChatUnlocked", _bantime);

        // Under 60 seconds shows a fixed message; otherwise whole minutes come from integer
        // division, so 150 gives 2, and 59 takes the first branch.
        if (_bantime < 60)
        {
            NoticeStringAdd(NOTICE_CHAT_TYPE.SYSTEM, Localization.Get("msg_chat_Ban_remaining_time3"));
        }
        else
        {
            NoticeStringAdd(NOTICE_CHAT_TYPE.SYSTEM, string.Format(Localization.Get("msg_chat_Ban_remaining_time1"), _bantime / 60));
        }

        if (_ReceiveObject != null)
        {
            _ReceiveObject.SendMessage("PacketReceive", UnityEngine.SendMessageOptions.DontRequireReceiver);
        }
        return true;
    }

    /// <summary>
    /// Reads the arena chat channel as a uint, stores it, and sends PacketReceiveChannel rather
    /// than PacketReceive, so the UI sees a channel change as a separate event.
    /// </summary>
    public bool RecvPvPChattingChannel(PacketRecv packet)
    {
        if (packet == null)
        {
            return false;
        }

        UInt32 _Channel = 0;
        packet.parse(ref _Channel);

        MY_VIEW_PvP_CHANNEL = _Channel;

        if (_ReceiveObject != null)
        {
            _ReceiveObject.SendMessage("PacketReceiveChannel", UnityEngine.SendMessageOptions.DontRequireReceiver);
        }

        return true;
    }

    /// <summary>
    /// Arena chat reply: sbyte result, long character id, name, message, with no early return. The
    /// result code alone selects between storing the line and an error notice, and the receiver is
    /// pinged either way.
    /// </summary>
    public bool RecvPvPChatting(PacketRecv packet)
    {
        if (packet == null)
        {
            return false;
        }

        sbyte _Result = -1;
        long _CharacterUID = 0;
        string _ChatIconUID = string.Empty;
        string _Message = string.Empty;

        packet.parse(ref _Result);
        packet.parse(ref _CharacterUID);
        _ChatIconUID = packet.parse();
        _Message = packet.parse();

        StringBuilder _szTemp = new StringBuilder();
        stChatMsg _msg = new stChatMsg();

        switch ((_SM_REP_CHAT.SM_REP_CHAT)_Result)
        {
            case _SM_REP_CHAT.SM_REP_CHAT.OK:        //성공
                // An accepted message clears the block and cancels any pending unlock, which would
                // otherwise fire later and post an unlock notice after chat already works.
                _IsChatBlocked = false;
                CancelInvoke("ChatUnlocked");
                _msg.msgType = CHAT_TAB.PVP;
                _msg.UNIQUE_ID = _CharacterUID;
                _msg.userName = _ChatIconUID;
                _msg.Text = BadWordCheck(_Message);
                _msg.ITEM_ID = 0;
                _msg.IsWHISPER = false;
                QueueAdd(CHAT_TAB.PVP, _msg);

                {
                    if (_ChatPopupObject != null)
                    {
                        // Popup only while the arena tab is viewed and the chat window is hidden.
                        if (MY_VIEW_TAB == CHAT_TAB.PVP)
                        {
                            if (_ReceiveObject != null
                                && _ReceiveObject.activeInHierarchy == false || _ReceiveObject == null)
                            {
                                _szTemp.Remove(0, _szTemp.Length);
                                _szTemp.Append(_msg.userName);
                                _szTemp.Append(" : ");
                                _szTemp.Append(_msg.Text);
                                _ChatPopupObject.GetComponent<ChatPopupWindow>().Init(_szTemp.ToString());
                            }
                        }
                    }
                }
                break;
            case _SM_REP_CHAT.SM_REP_CHAT.CHATTING_BAN_BY_REPEAT:  //도배로 인한 채팅 금지
                // This notice is two localized pieces concatenated around 3, not the string.Format
                // form used on the raid and whisper paths.
                NoticeStringAdd(NOTICE_CHAT_TYPE.SYSTEM, Localization.Get("msg_chat_Ban") + 3 + Localization.Get("msg_chat_Ban2"));
                _IsChatBlocked = true;
                Invoke("ChatUnlocked", _BanTime);
                break;
            case _SM_REP_CHAT.SM_REP_CHAT.INVALID_CHANNEL:  //채널이 이상함
                NoticeStringAdd(NOTICE_CHAT_TYPE.SYSTEM, Localization.Get("msg_OutOfNumber"));
                break;
            case _SM_REP_CHAT.SM_REP_CHAT.INVALID_USER:             //해당 캐릭터가 존재하지 않는다.
                NoticeStringAdd(NOTICE_CHAT_TYPE.SYSTEM, Localization.Get("msg_NoLoginUser"));
                break;
            case _SM_REP_CHAT.SM_REP_CHAT.INVALID_RECV_VAL:         //잘못된 값으로 전송시도
                NoticeStringAdd(NOTICE_CHAT_TYPE.SYSTEM, Localization.Get("msg_WrongData_TryAgain"));
                break;
            case _SM_REP_CHAT.SM_REP_CHAT.UNKNOWN_ERROR:    //기타 에러
                NoticeStringAdd(NOTICE_CHAT_TYPE.SYSTEM, Localization.Get("msg_unknown_error"));
                break;
        }

        if (_ReceiveObject != null)
        {
            _ReceiveObject.SendMessage("PacketReceive", UnityEngine.SendMessageOptions.DontRequireReceiver);
        }

        return true;
    }

    /// <summary>
    /// Raid-room counterpart of RecvPvPChattingChannel: stores the uint channel and sends
    /// PacketReceiveChannel.
    /// </summary>
    public bool RecvRaidChattingChannel(PacketRecv packet)
    {
        if (packet == null)
        {
            return false;
        }

        UInt32 _Channel = 0;
        packet.parse(ref _Channel);

        MY_VIEW_Raid_CHANNEL = _Channel;

        if (_ReceiveObject != null)
        {
            _ReceiveObject.SendMessage("PacketReceiveChannel", UnityEngine.SendMessageOptions.DontRequireReceiver);
        }

        return true;
    }

    /// <summary>
    /// Raid chat reply with the same layout and cases as RecvPvPChatting. It writes to the RAID
    /// queue and pops up only while the RAID tab is viewed.
    /// </summary>
    public bool RecvRaidChatting(PacketRecv packet)
    {
        if (packet == null)
        {
            return false;
        }

        Debug.Log("RecvRaidChatting");

        sbyte _Result = -1;
        long _CharacterUID = 0;
        string _ChatIconUID = string.Empty;
        string _Message = string.Empty;

        packet.parse(ref _Result);
        packet.parse(ref _CharacterUID);
        _ChatIconUID = packet.parse();
        _Message = packet.parse();

        StringBuilder _szTemp = new StringBuilder();
        stChatMsg _msg = new stChatMsg();

        switch ((_SM_REP_CHAT.SM_REP_CHAT)_Result)
        {
            case _SM_REP_CHAT.SM_REP_CHAT.OK:        //성공
                _IsChatBlocked = false;
                CancelInvoke("ChatUnlocked");
                _msg.msgType = CHAT_TAB.RAID;
                _msg.UNIQUE_ID = _CharacterUID;
                _msg.userName = _ChatIconUID;
                _msg.Text = BadWordCheck(_Message);
                _msg.ITEM_ID = 0;
                _msg.IsWHISPER = false;
                QueueAdd(CHAT_TAB.RAID, _msg);

                if (_ChatPopupObject != null)
                {
                    if (MY_VIEW_TAB == CHAT_TAB.RAID)
                    {
                        if (_ReceiveObject != null
                            && _ReceiveObject.activeInHierarchy == false || _ReceiveObject == null)
                        {
                            _szTemp.Remove(0, _szTemp.Length);
                            _szTemp.Append(_msg.userName);
                            _szTemp.Append(" : ");
                            _szTemp.Append(_msg.Text);
                            _ChatPopupObject.GetComponent<ChatPopupWindow>().Init(_szTemp.ToString());
                        }
                    }
                }
                break;
            case _SM_REP_CHAT.SM_REP_CHAT.CHATTING_BAN_BY_REPEAT:  //도배로 인한 채팅 금지
                NoticeStringAdd(NOTICE_CHAT_TYPE.SYSTEM, string.Format(Localization.Get("msg_chat_Ban"), 3));
                _IsChatBlocked = true;
                Invoke("ChatUnlocked", _BanTime);
                break;
            case _SM_REP_CHAT.SM_REP_CHAT.INVALID_CHANNEL:  //채널이 이상함
                NoticeStringAdd(NOTICE_CHAT_TYPE.SYSTEM, Localization.Get("msg_OutOfNumber"));
                break;
            case _SM_REP_CHAT.SM_REP_CHAT.INVALID_USER:             //해당 캐릭터가 존재하지 않는다.
                NoticeStringAdd(NOTICE_CHAT_TYPE.SYSTEM, Localization.Get("msg_NoLoginUser"));
                break;
            case _SM_REP_CHAT.SM_REP_CHAT.INVALID_RECV_VAL:         //잘못된 값으로 전송시도
                NoticeStringAdd(NOTICE_CHAT_TYPE.SYSTEM, Localization.Get("msg_WrongData_TryAgain"));
                break;
            case _SM_REP_CHAT.SM_REP_CHAT.UNKNOWN_ERROR:    //기타 에러
                NoticeStringAdd(NOTICE_CHAT_TYPE.SYSTEM, Localization.Get("msg_unknown_error"));
                break;
        }

        if (_ReceiveObject != null)
        {
            _ReceiveObject.SendMessage("PacketReceive", UnityEngine.SendMessageOptions.DontRequireReceiver);
        }

        return true;
    }

    /// <summary>
    /// Arena leave: the packet is only null-checked. It resets the arena channel to 0 and closes
    /// the main chat window and the ChatWindow3 child under the battle chat root, each only if that
    /// object is set.
    /// </summary>
    public bool RecvPvPChannelLeave(PacketRecv packet)
    {
        if (packet == null)
        {
            return false;
        }

        MY_VIEW_PvP_CHANNEL = 0;

        if (_ReceiveObject != null)
        {
            _ReceiveObject.GetComponent<ChatManager>().OnClickCloseButton();
        }

        if (_BattleChatObject != null)
        {
            _BattleChatObject.transform.FindChild("ChatWindow3").GetComponent<ChatManager>().OnClickCloseButton();
        }

        return true;
    }

    /// <summary>
    /// Raid counterpart of RecvPvPChannelLeave; it resets the raid channel instead.
    /// </summary>
    public bool RecvRaidChannelLeave(PacketRecv packet)
    {
        if (packet == null)
        {
            return false;
        }

        MY_VIEW_Raid_CHANNEL = 0;

        if (_ReceiveObject != null)
        {
            _ReceiveObject.GetComponent<ChatManager>().OnClickCloseButton();
        }

        if (_BattleChatObject != null)
        {
            _BattleChatObject.transform.FindChild("ChatWindow3").GetComponent<ChatManager>().OnClickCloseButton();
        }

        return true;
    }

    /// <summary>
    /// Broadcast of a player's achievement: long user id, name, sbyte notice kind, then
    /// kind-specific fields. It builds linked markup fragments for the user, the detail and the
    /// item or hero, and formats them into a localized template. The result is stored as a goods
    /// notice in both channel queues, the receiver is pinged, and the text is pushed to the popup.
    /// </summary>
    public bool RecvUserChannelNotice(PacketRecv packet)
    {
        if (packet == null)
        {
            return false;
        }

        StringBuilder _szTemp = new StringBuilder();
        string _NoticeMsg = string.Empty;
        long _UID = 0;
        string _Name = string.Empty;
        sbyte _noticeType = 0;

        packet.parse(ref _UID);
        _Name = packet.parse();

        packet.parse(ref _noticeType);

        UInt32 dwIndex = 0;
        UInt32 dwExtraIndex = 0;
        sbyte bySlot = 0;
        sbyte byRank = 0;

        // Only the first three enchant/jewel pairs are kept; missing ones stay 0 and are still
        // written into the item link.
        sbyte[] pbyEnchant = new sbyte[3];
        UInt32[] pdwJewel = new UInt32[3];

        // Every kind except hero level-up shares the item layout: an optional extra field chosen
        // by kind, then item index, rank count, and that many enchant/jewel pairs.
        if ((TypeUSERNOTICE.USER_NOTICE)_noticeType != TypeUSERNOTICE.USER_NOTICE.ITEM_HERO_LEVELUP)
        {
            switch ((TypeUSERNOTICE.USER_NOTICE)_noticeType)
            {
                // Daily scenario, raid and daily item kinds carry a uint extra index, world boss
                // carries an sbyte slot, and secret shop and laboratory carry nothing extra.
                case TypeUSERNOTICE.USER_NOTICE.DAILY_SCENARIO:     packet.parse(ref dwExtraIndex); break;
                case TypeUSERNOTICE.USER_NOTICE.WORLD_BOSS:         packet.parse(ref bySlot);       break;
                case TypeUSERNOTICE.USER_NOTICE.ITEM_SECRET_SHOP:   break;
                case TypeUSERNOTICE.USER_NOTICE.ITEM_RAID:          packet.parse(ref dwExtraIndex);   break;
                case TypeUSERNOTICE.USER_NOTICE.ITEM_DAILY:         packet.parse(ref dwExtraIndex);   break;
                case TypeUSERNOTICE.USER_NOTICE.ITEM_LABORATORY:    break;
            }

            packet.parse(ref dwIndex);
            packet.parse(ref byRank);

            // The rank count is signed. Zero or negative reads no pairs, while 5 reads five pairs
            // and keeps three, so the packet cursor ends in the right place either way.
            for (int i = 0; i < byRank; i++)
            {
                sbyte byEnchant = 0;
                UInt32 dwJewel = 0;
                packet.parse(ref byEnchant);
                packet.parse(ref dwJewel);

                if (i < pbyEnchant.Length && i < pdwJewel.Length)
                {
                    pbyEnchant[i] = byEnchant;
                    pdwJewel[i] = dwJewel;
                }
            }
        }

        string user_text = string.Empty;
        string detail_text = string.Empty;
        string item_text = string.Empty;
        string hero_text = string.Empty;
        string hero_text2 = string.Empty;

        switch ((TypeUSERNOTICE.USER_NOTICE)_noticeType)
        {
            case TypeUSERNOTICE.USER_NOTICE.DAILY_SCENARIO:
                {
                    _szTemp.Remove(0, _szTemp.Length);
                    _szTemp.Append("[-]");                                 //칼라.
                    _szTemp.Append("[ffd52d]");                                 //칼라.
                    // The url=UID link target carries the player id around the name; the item link
                    // below packs the index and three enchant/jewel pairs, so item 1001 with no
                    // pairs gives url=IID1001/0/0/0/0/0/0.
                    _szTemp.Append("[url=UID");
                    _szTemp.Append(_UID);     //유저UID
                    _szTemp.Append("]");
                    _szTemp.Append(_Name);                //캐릭터닉네임
                    _szTemp.Append("[/url][-]");
                    user_text = _szTemp.ToString();

                    _szTemp.Remove(0, _szTemp.Length);
                    _szTemp.Append("[ffd52d][url=DID");
                    _szTemp.Append(dwExtraIndex);
                    _szTemp.Append("]"); 
                    // The detail link shows the stage name looked up by the extra index.
                    _szTemp.Append(Stage.GetStringColumn((int)dwExtraIndex, FieldStageInfo.FIELD.STAGE_NAME, true));
                    _szTemp.Append("[/url][-]");
                    detail_text = _szTemp.ToString();                

                    _szTemp.Remove(0, _szTemp.Length);
                    _szTemp.Append("[-][url=IID");
                    _szTemp.Append(dwIndex);                            //아이템UID
                    _szTemp.Append("/");
                    _szTemp.Append(pbyEnchant[0]);
                    _szTemp.Append("/");
                    _szTemp.Append(pdwJewel[0]);
                    _szTemp.Append("/");
                    _szTemp.Append(pbyEnchant[1]);
                    _szTemp.Append("/");
                    _szTemp.Append(pdwJewel[1]);
                    _szTemp.Append("/");
                    _szTemp.Append(pbyEnchant[2]);
                    _szTemp.Append("/");
                    _szTemp.Append(pdwJewel[2]);
                    _szTemp.Append("]");
                    // The item name color comes from its rank through GetItemRankColor.
                    _szTemp.Append(GetItemRankColor((int)dwIndex));
                    _szTemp.Append(Equipment.GetStringColumn((int)dwIndex, FieldEquipment.FIELD.NAME, true));
                    _szTemp.Append("[/url][-]");
                    item_text = _szTemp.ToString();

                    _NoticeMsg = string.Format(Localization.Get("msg_chat_get_scenario_get_good_item"), user_text, detail_text, item_text);

                    // The full notice goes to the main queue and a bare [-] goes to the second
                    // queue, keeping the two channel lists row-aligned.
                    QueueAdd(CHAT_TAB.CHANNEL, new GlobalChattingManager.stChatMsg { Is_Goods_Notice = true, Text = _NoticeMsg });

                    QueueAdd(CHAT_TAB.CHANNEL, new GlobalChattingManager.stChatMsg { Is_Goods_Notice = true, Text = ("[-]") }, true);
                }
                break;
            case TypeUSERNOTICE.USER_NOTICE.WORLD_BOSS:
                {
                    _szTemp.Remove(0, _szTemp.Length);
                    _szTemp.Append("[-]");                                 //칼라.
                    _szTemp.Append("[ffd52d]");                                 //칼라.
                    _szTemp.Append("[url=UID");
                    _szTemp.Append(_UID);     //유저UID
                    _szTemp.Append("]");
                    _szTemp.Append(_Name);                //캐릭터닉네임
                    _szTemp.Append("[/url][-]");
                    user_text = _szTemp.ToString();

                    _szTemp.Remove(0, _szTemp.Length);
                    _szTemp.Append("[ffd52d][url=DID");
                    _szTemp.Append(dwExtraIndex);
                    _szTemp.Append("]");
                    _szTemp.Append("[/url][-]");
                    detail_text = _szTemp.ToString();

                    _szTemp.Remove(0, _szTemp.Length);
                    _szTemp.Append("[-][url=IID");
                    _szTemp.Append(dwIndex);                            //아이템UID
                    _szTemp.Append("/");
                    _szTemp.Append(pbyEnchant[0]);
                    _szTemp.Append("/");
                    _szTemp.Append(pdwJewel[0]);
                    _szTemp.Append("/");
                    _szTemp.Append(pbyEnchant[1]);
                    _szTemp.Append("/");
                    _szTemp.Append(pdwJewel[1]);
                    _szTemp.Append("/");
                    _szTemp.Append(pbyEnchant[2]);
                    _szTemp.Append("/");
                    _szTemp.Append(pdwJewel[2]);
                    _szTemp.Append("]");
                    _szTemp.Append(GetItemRankColor((int)dwIndex));
                    _szTemp.Append(Equipment.GetStringColumn((int)dwIndex, FieldEquipment.FIELD.NAME, true));
                    _szTemp.Append("[/url][-]");
                    item_text = _szTemp.ToString();

                    _NoticeMsg = string.Format(Localization.Get("msg_chat_get_good_item"), user_text, detail_text, item_text);

                    QueueAdd(CHAT_TAB.CHANNEL, new GlobalChattingManager.stChatMsg { Is_Goods_Notice = true, Text = _NoticeMsg });

                    QueueAdd(CHAT_TAB.CHANNEL, new GlobalChattingManager.stChatMsg { Is_Goods_Notice = true, Text = ("[-]") }, true);
                }
                break;
            case TypeUSERNOTICE.USER_NOTICE.ITEM_SECRET_SHOP:
                {
                    _szTemp.Remove(0, _szTemp.Length);
                    _szTemp.Append("[-]");                                 //칼라.
                    _szTemp.Append("[ffd52d]");                                 //칼라.
                    _szTemp.Append("[url=UID");
                    _szTemp.Append(_UID);     //유저UID
                    _szTemp.Append("]");
                    _szTemp.Append(_Name);                //캐릭터닉네임
                    _szTemp.Append("[/url][-]");
                    user_text = _szTemp.ToString();

                    _szTemp.Remove(0, _szTemp.Length);
                    _szTemp.Append("[ffd52d][url=DID");
                    _szTemp.Append(dwExtraIndex);
                    _szTemp.Append("]");
                    _szTemp.Append("[/url][-]");
                    detail_text = _szTemp.ToString();

                    _szTemp.Remove(0, _szTemp.Length);
                    _szTemp.Append("[-][url=IID");
                    _szTemp.Append(dwIndex);                            //아이템UID
                    _szTemp.Append("/");
                    _szTemp.Append(pbyEnchant[0]);
                    _szTemp.Append("/");
                    _szTemp.Append(pdwJewel[0]);
                    _szTemp.Append("/");
                    _szTemp.Append(pbyEnchant[1]);
                    _szTemp.Append("/");
                    _szTemp.Append(pdwJewel[1]);
                    _szTemp.Append("/");
                    _szTemp.Append(pbyEnchant[2]);
                    _szTemp.Append("/");
                    _szTemp.Append(pdwJewel[2]);
                    _szTemp.Append("]");
                    _szTemp.Append(GetItemRankColor((int)dwIndex));
                    _szTemp.Append(Equipment.GetStringColumn((int)dwIndex, FieldEquipment.FIELD.NAME, true));
                    _szTemp.Append("[/url][-]");
                    item_text = _szTemp.ToString();

                    _NoticeMsg = string.Format(Localization.Get("msg_chat_get_good_item"), user_text, detail_text, item_text);

                    QueueAdd(CHAT_TAB.CHANNEL, new GlobalChattingManager.stChatMsg { Is_Goods_Notice = true, Text = _NoticeMsg });

                    QueueAdd(CHAT_TAB.CHANNEL, new GlobalChattingManager.stChatMsg { Is_Goods_Notice = true, Text = ("[-]") }, true);

                }
                break;
            // Raid drops name the raid from Raid_Info by the extra index and put a fixed color tag
            // on the item name instead of the rank color.
            case TypeUSERNOTICE.USER_NOTICE.ITEM_RAID:
                {
                    _szTemp.Remove(0, _szTemp.Length);
                    _szTemp.Append("[-][[ffd52d]][url=UID");
                    _szTemp.Append(_UID);     //유저UID
                    _szTemp.Append("]");
                    _szTemp.Append(_Name);                //캐릭터닉네임
                    _szTemp.Append("[/url][-]");
                    user_text = _szTemp.ToString();

                    _szTemp.Remove(0, _szTemp.Length);
                    _szTemp.Append("[[ffd52d]][url=DID");
                    _szTemp.Append(dwExtraIndex);
                    _szTemp.Append("]");
                    _szTemp.Append(Raid_Info.GetStringColumn((int)dwExtraIndex, FieldRaidInfo.FIELD.NAME, true));
                    _szTemp.Append("[/url][-]");
                    detail_text = _szTemp.ToString();

                    _szTemp.Remove(0, _szTemp.Length);
                    _szTemp.Append("[-][url=IID");
                    _szTemp.Append(dwIndex);                            //아이템UID
                    _szTemp.Append("/");
                    _szTemp.Append(pbyEnchant[0]);
                    _szTemp.Append("/");
                    _szTemp.Append(pdwJewel[0]);
                    _szTemp.Append("/");
                    _szTemp.Append(pbyEnchant[1]);
                    _szTemp.Append("/");
                    _szTemp.Append(pdwJewel[1]);
                    _szTemp.Append("/");
                    _szTemp.Append(pbyEnchant[2]);
                    _szTemp.Append("/");
                    _szTemp.Append(pdwJewel[2]);
                    _szTemp.Append("][[ffd52d]]");
                    _szTemp.Append(Equipment.GetStringColumn((int)dwIndex, FieldEquipment.FIELD.NAME, true));
                    _szTemp.Append("[/url][-]");
                    item_text = _szTemp.ToString();

                    _NoticeMsg = string.Format(Localization.Get("msg_chat_get_scenario_get_good_item"), user_text, detail_text, item_text);

                    QueueAdd(CHAT_TAB.CHANNEL, new GlobalChattingManager.stChatMsg { Is_Goods_Notice = true, Text = _NoticeMsg });

                    QueueAdd(CHAT_TAB.CHANNEL, new GlobalChattingManager.stChatMsg { Is_Goods_Notice = true, Text = ("[-]") }, true);

                }
                break;
            // Daily item drops use the scenario template with no looked-up detail name.
            case TypeUSERNOTICE.USER_NOTICE.ITEM_DAILY:
                {
                    _szTemp.Remove(0, _szTemp.Length);
                    _szTemp.Append("[-][[ffd52d]][url=UID");
                    _szTemp.Append(_UID);     //유저UID
                    _szTemp.Append("]");
                    _szTemp.Append(_Name);                //캐릭터닉네임
                    _szTemp.Append("[/url][-]");
                    user_text = _szTemp.ToString();

                    _szTemp.Remove(0, _szTemp.Length);
                    _szTemp.Append("[[ffd52d]][url=DID");
                    _szTemp.Append(dwExtraIndex);
                    _szTemp.Append("]");
                    _szTemp.Append("[/url][-]");
                    detail_text = _szTemp.ToString();

                    _szTemp.Remove(0, _szTemp.Length);
                    _szTemp.Append("[-][url=IID");
                    _szTemp.Append(dwIndex);                            //아이템UID
                    _szTemp.Append("/");
                    _szTemp.Append(pbyEnchant[0]);
                    _szTemp.Append("/");
                    _szTemp.Append(pdwJewel[0]);
                    _szTemp.Append("/");
                    _szTemp.Append(pbyEnchant[1]);
                    _szTemp.Append("/");
                    _szTemp.Append(pdwJewel[1]);
                    _szTemp.Append("/");
                    _szTemp.Append(pbyEnchant[2]);
                    _szTemp.Append("/");
                    _szTemp.Append(pdwJewel[2]);
                    _szTemp.Append("][[ffd52d]]");
                    _szTemp.Append(Equipment.GetStringColumn((int)dwIndex, FieldEquipment.FIELD.NAME, true));
                    _szTemp.Append("[/url][-]");
                    item_text = _szTemp.ToString();
                    
                    _NoticeMsg = string.Format(Localization.Get("msg_chat_get_scenario_get_good_item"), user_text, detail_text, item_text);

                    QueueAdd(CHAT_TAB.CHANNEL, new GlobalChattingManager.stChatMsg { Is_Goods_Notice = true, Text = _NoticeMsg });

                    QueueAdd(CHAT_TAB.CHANNEL, new GlobalChattingManager.stChatMsg { Is_Goods_Notice = true, Text = ("[-]") }, true);
                }
                break;
            // Laboratory results use their own template with a rank-colored item name.
            case TypeUSERNOTICE.USER_NOTICE.ITEM_LABORATORY:
                {
                    _szTemp.Remove(0, _szTemp.Length);
                    _szTemp.Append("[-]");                                 //칼라.
                    _szTemp.Append("[ffd52d]");                                 //칼라.
                    _szTemp.Append("[url=UID");
                    _szTemp.Append(_UID);     //유저UID
                    _szTemp.Append("]");
                    _szTemp.Append(_Name);                //캐릭터닉네임
                    _szTemp.Append("[/url][-]");
                    user_text = _szTemp.ToString();

                    _szTemp.Remove(0, _szTemp.Length);
                    _szTemp.Append("[ffd52d][url=DID");
                    _szTemp.Append(dwExtraIndex);
                    _szTemp.Append("]");
                    _szTemp.Append("[/url][-]");
                    detail_text = _szTemp.ToString();

                    _szTemp.Remove(0, _szTemp.Length);
                    _szTemp.Append("[-][url=IID");
                    _szTemp.Append(dwIndex);                            //아이템UID
                    _szTemp.Append("/");
                    _szTemp.Append(pbyEnchant[0]);
                    _szTemp.Append("/");
                    _szTemp.Append(pdwJewel[0]);
                    _szTemp.Append("/");
                    _szTemp.Append(pbyEnchant[1]);
                    _szTemp.Append("/");
                    _szTemp.Append(pdwJewel[1]);
                    _szTemp.Append("/");
                    _szTemp.Append(pbyEnchant[2]);
                    _szTemp.Append("/");
                    _szTemp.Append(pdwJewel[2]);
                    _szTemp.Append("]");
                    _szTemp.Append(GetItemRankColor((int)dwIndex));
                    _szTemp.Append(Equipment.GetStringColumn((int)dwIndex, FieldEquipment.FIELD.NAME, true));
                    _szTemp.Append("[/url][-]");
                    item_text = _szTemp.ToString();

                    _NoticeMsg = string.Format(Localization.Get("msg_chat_get_research_get_good_item"), user_text, detail_text, item_text);

                    QueueAdd(CHAT_TAB.CHANNEL, new GlobalChattingManager.stChatMsg { Is_Goods_Notice = true, Text = _NoticeMsg });

                    QueueAdd(CHAT_TAB.CHANNEL, new GlobalChattingManager.stChatMsg { Is_Goods_Notice = true, Text = ("[-]") }, true);
                }
                break;
            // Hero level-up carries no item fields; hero id and level are parsed here instead. The
            // main queue gets the hero link padded by StarSizeSpace, and the second queue gets a
            // version padded to the measured width of the template text before the hero slot.
            case TypeUSERNOTICE.USER_NOTICE.ITEM_HERO_LEVELUP:
                {
                    UInt32 dwHID = 0;
                    UInt16 wHLv = 0;
                    packet.parse(ref dwHID);
                    packet.parse(ref wHLv);

                    _szTemp.Remove(0, _szTemp.Length);
                    _szTemp.Append("[-]");                                 //칼라.
                    _szTemp.Append("[ffd52d]");                                 //칼라.
                    _szTemp.Append("[url=UID");
                    _szTemp.Append(_UID);     //유저UID
                    _szTemp.Append("]");
                    _szTemp.Append(_Name);                //캐릭터닉네임
                    _szTemp.Append("[/url][-]");
                    user_text = _szTemp.ToString();

                    _szTemp.Remove(0, _szTemp.Length);
                    _szTemp.Append("[url=HID");
                    _szTemp.Append(dwHID.ToString());
                    _szTemp.Append("/");
                    _szTemp.Append(wHLv.ToString());
                    _szTemp.Append("]");

                    detail_text = _szTemp.ToString();
                    // Main-queue variant: the HID link, the fixed StarSizeSpace padding, then the
                    // hero name.
                    item_text = _szTemp.ToString() + StarSizeSpace + Hero.GetStringColumn((int)dwHID, FieldHero.FIELD.NAME, true) + "[/url][-]";

                    // Formats the template with the player name and a / marker, then splits on /,
                    // so msgs[0] is the rendered text in front of the first /, and its pixel width
                    // sizes the padding.
                    string text = String.Format(Localization.Get("msg_chat_hero_levelup"), _Name, "/");

                    string[] msgs = text.Split('/');

                    // Needs StarFontLabel from AttachLabel, which measures msgs[0] here.
                    StarFontLabel.text = msgs[0];

                    // _szTemp still holds the url=HID link opened above, so padding, level, star
                    // and hero name are appended inside that link.
                    _szTemp.Append(StarSpace(StarFontLabel.width));

                    _szTemp.Append(wHLv.ToString());
                    _szTemp.Append("★ ");
                    _szTemp.Append(Hero.GetStringColumn((int)dwHID, FieldHero.FIELD.NAME, true));
                    _szTemp.Append("[/url][-]");
                    hero_text = _szTemp.ToString();

                    hero_text2 = String.Format(Localization.Get("msg_chat_hero_levelup"), user_text, hero_text);
                    // Both strings use the same template; only the hero fragment differs, with
                    // fixed padding for the main queue and measured padding for the second.
                    _NoticeMsg = String.Format(Localization.Get("msg_chat_hero_levelup"), user_text, item_text);

                    QueueAdd(CHAT_TAB.CHANNEL, new GlobalChattingManager.stChatMsg { Is_Goods_Notice = true, Text = _NoticeMsg });

                    // Unlike the item kinds, the second queue gets real text here rather than a
                    // bare [-].
                    QueueAdd(CHAT_TAB.CHANNEL, new GlobalChattingManager.stChatMsg { Is_Goods_Notice = true, Text = (hero_text2) }, true);
                }
                break;
        }

        if (_ReceiveObject != null)
        {
            _ReceiveObject.SendMessage("PacketReceive", UnityEngine.SendMessageOptions.DontRequireReceiver);
        }


        // The popup receives _NoticeMsg for every kind, including kinds matched by no case, where
        // it is still string.Empty.
        if (_ChatPopupObject != null)
        {
            _ChatPopupObject.GetComponent<ChatPopupWindow>().Init(_NoticeMsg);
        }

        return true;
    }

    /// <summary>
    /// Wraps a message in a color tag chosen by the notice kind and stores it in the SYSTEM queue
    /// with no sender name. GOODS_NOTICE keeps the text untagged and marks it as a goods notice.
    /// All five kinds are handled, so only a value outside the enum stores nothing.
    /// </summary>
    public void NoticeStringAdd(NOTICE_CHAT_TYPE _type, string _Msg)
    {
        StringBuilder _szTemp = new StringBuilder();
        stChatMsg _msg = new stChatMsg();

        switch (_type)
        {
            case NOTICE_CHAT_TYPE.ALL:
                _szTemp.Remove(0, _szTemp.Length);
                // The closing [-] ends this color, so later text in the same row is not tinted.
                _szTemp.Append("[fc4485]");
                _szTemp.Append(_Msg);
                _szTemp.Append("[-]");
                _msg.UNIQUE_ID = 0;
                _msg.userName = null;
                _msg.msgType = CHAT_TAB.SYSTEM;
                _msg.ITEM_ID = 0;
                _msg.Text = _szTemp.ToString();
                _msg.IsWHISPER = false;
                _msg.Is_Goods_Notice = false;
                QueueAdd(CHAT_TAB.SYSTEM, _msg);
                break;
            case NOTICE_CHAT_TYPE.CHANNEL:
                _szTemp.Remove(0, _szTemp.Length);
                _szTemp.Append("[b59178]");
                _szTemp.Append(_Msg);
                _szTemp.Append("[-]");
                _msg.UNIQUE_ID = 0;
                _msg.userName = null;
                _msg.msgType = CHAT_TAB.SYSTEM;
                _msg.ITEM_ID = 0;
                _msg.Text = _szTemp.ToString();
                _msg.IsWHISPER = false;
                _msg.Is_Goods_Notice = false;
                QueueAdd(CHAT_TAB.SYSTEM, _msg);
                break;
            case NOTICE_CHAT_TYPE.NOTICE:
                _szTemp.Remove(0, _szTemp.Length);
                _szTemp.Append("[7feb27]");
                _szTemp.Append(_Msg);
                _szTemp.Append("[-]");
                _msg.UNIQUE_ID = 0;
                _msg.userName = null;
                _msg.msgType = CHAT_TAB.SYSTEM;
                _msg.ITEM_ID = 0;
                _msg.Text = _szTemp.ToString();
                _msg.IsWHISPER = false;
                _msg.Is_Goods_Notice = false;
                QueueAdd(CHAT_TAB.SYSTEM, _msg);
                break;
            case NOTICE_CHAT_TYPE.SYSTEM:
                _szTemp.Remove(0, _szTemp.Length);
                _szTemp.Append("[ff5b40]");
                _szTemp.Append(_Msg);
                _szTemp.Append("[-]");
                _msg.UNIQUE_ID = 0;
                _msg.userName = null;
                _msg.msgType = CHAT_TAB.SYSTEM;
                _msg.ITEM_ID = 0;
                _msg.Text = _szTemp.ToString();
                _msg.IsWHISPER = false;
                _msg.Is_Goods_Notice = false;
                QueueAdd(CHAT_TAB.SYSTEM, _msg);
                break;
            // Goods notices keep the caller's markup untouched and are also written to the Unity
            // log.
            case NOTICE_CHAT_TYPE.GOODS_NOTICE:
                _msg.UNIQUE_ID = 0;
                _msg.userName = null;
                _msg.msgType = CHAT_TAB.SYSTEM;
                _msg.ITEM_ID = 0;
                _msg.Text = _Msg;
                _msg.IsWHISPER = false;
                _msg.Is_Goods_Notice = true;
                UnityEngine.Debug.Log(_Msg);
                QueueAdd(CHAT_TAB.SYSTEM, _msg);
                break;
        }
    }

    /// <summary>
    /// Empty override that does not call the base OnDestroy.
    /// </summary>
    protected override void OnDestroy()
    {
    }

    /// <summary>
    /// Appends to the queue for a tab and first evicts the oldest entry when the queue already
    /// holds MAX_CHAT_LINE, so each queue keeps at most 30 lines in arrival order. For CHANNEL,
    /// _isSecondInput selects the second queue instead of the main one; the other tabs ignore the
    /// flag.
    /// </summary>
    public void QueueAdd(CHAT_TAB _ChatType, stChatMsg msg, bool _isSecondInput = false)
    {
        switch (_ChatType)
        {
            case CHAT_TAB.CHANNEL:
                if (_isSecondInput)
                {
                    // An equality test suffices because this method is the only place the queues
                    // grow, one item at a time, so a queue cannot pass 30 without first holding
                    // exactly 30.
                    if (_ChannelNoticeMsgQueue.Count == MAX_CHAT_LINE)
                    {
                        _ChannelNoticeMsgQueue.Dequeue();
                        _ChannelNoticeMsgQueue.Enqueue(msg);
                    }
                    else
                    {
                        _ChannelNoticeMsgQueue.Enqueue(msg);
                    }
                }
                else
                {
                    if (_ChannelMsgQueue.Count == MAX_CHAT_LINE)
                    {
                        _ChannelMsgQueue.Dequeue();
                        _ChannelMsgQueue.Enqueue(msg);
                    }
                    else
                    {
                        _ChannelMsgQueue.Enqueue(msg);
                    }
                }
                break;

            case CHAT_TAB.WHISPER:
                if (_WhisperMsgQueue.Count == MAX_CHAT_LINE)
                {
                    _WhisperMsgQueue.Dequeue();
                    _WhisperMsgQueue.Enqueue(msg);
                }
                else
                {
                    _WhisperMsgQueue.Enqueue(msg);
                }
                break;

            case CHAT_TAB.GUILD:
                if (_GuildMsgQueue.Count == MAX_CHAT_LINE)
                {
                    _GuildMsgQueue.Dequeue();
                    _GuildMsgQueue.Enqueue(msg);
                }
                else
                {
                    _GuildMsgQueue.Enqueue(msg);
                }
                break;

            case CHAT_TAB.RAID:
                if (_RaidMsgQueue.Count == MAX_CHAT_LINE)
                {
                    _RaidMsgQueue.Dequeue();
                    _RaidMsgQueue.Enqueue(msg);
                }
                else
                {
                    _RaidMsgQueue.Enqueue(msg);
                }
                break;

            case CHAT_TAB.PVP:
                if (_PvPMsgQueue.Count == MAX_CHAT_LINE)
                {
                    _PvPMsgQueue.Dequeue();
                    _PvPMsgQueue.Enqueue(msg);
                }
                else
                {
                    _PvPMsgQueue.Enqueue(msg);
                }
                break;

            case CHAT_TAB.SYSTEM:
                if (_NoticeMsgQueue.Count == MAX_CHAT_LINE)
                {
                    _NoticeMsgQueue.Dequeue();
                    _NoticeMsgQueue.Enqueue(msg);
                }
                else
                {
                    _NoticeMsgQueue.Enqueue(msg);
                }
                break;
        }
    }

    /// <summary>
    /// Clears the target lists and refills them from the tab's queue, oldest first, building link
    /// markup for each line. The second list is filled only for CHANNEL, from the paired queue.
    /// </summary>
    public void RequestList(CHAT_TAB _ReqTab, UITextList _TargetList, UITextList _TargetList2 = null)
    {
        _TargetList.Clear();

        if (_TargetList2 != null)
        {
            _TargetList2.Clear();
        }

        StringBuilder _szTemp = new StringBuilder();

        switch (_ReqTab)
        {
            case CHAT_TAB.CHANNEL:
                foreach (stChatMsg _msg in _ChannelMsgQueue)
                {
                    // Whisper lines: if the stored name equals the player's own account name the
                    // prefix is from, otherwise to; both wrap the name in a UID link inside a
                    // color tag.
                    if (_msg.IsWHISPER)
                    {
                        if (AccountDataManager.UserName == _msg.userName)
                        {
                            _szTemp.Remove(0, _szTemp.Length);
                            _szTemp.Append("[1da1de]from ");
                            _szTemp.Append("[url=UID");
                            _szTemp.Append(_msg.UNIQUE_ID);
                            _szTemp.Append("]");
                            _szTemp.Append(_msg.userName);
                            _szTemp.Append("[/url] : ");
                            _szTemp.Append(_msg.Text);
                            _szTemp.Append("[-]");
                        }
                        else
                        {
                            _szTemp.Remove(0, _szTemp.Length);
                            _szTemp.Append("[1da1de]to ");
                            _szTemp.Append("[url=UID");
                            _szTemp.Append(_msg.UNIQUE_ID);
                            _szTemp.Append("]");
                            _szTemp.Append(_msg.userName);
                            _szTemp.Append("[/url] : ");
                            _szTemp.Append(_msg.Text);
                            _szTemp.Append("[-]");
                        }
                    }
                    else if (_msg.Is_Goods_Notice)
                    {
                        _szTemp.Remove(0, _szTemp.Length);
                        _szTemp.Append(_msg.Text);
                    }
                    else
                    {
                        // Ordinary chat: id 0, name A and text hi give [-][url=UID0]A[/url]: hi.
                        _szTemp.Remove(0, _szTemp.Length);
                        _szTemp.Append("[-][url=UID");
                        _szTemp.Append(_msg.UNIQUE_ID);
                        _szTemp.Append("]");
                        _szTemp.Append(_msg.userName);
                        _szTemp.Append("[/url]: ");
                        _szTemp.Append(_msg.Text);
                    }
                    _TargetList.Add(_szTemp.ToString());
                }

                if (_TargetList2 != null)
                {
                    foreach (stChatMsg _msg in _ChannelNoticeMsgQueue)
                    {
                        // Goods entries show their text, and any other entry becomes a row holding
                        // only the closing tag, which keeps the two lists aligned line for line.
                        if (_msg.Is_Goods_Notice)
                        {
                            _szTemp.Remove(0, _szTemp.Length);
                            _szTemp.Append(_msg.Text);
                        }
                        else
                        {
                            _szTemp.Remove(0, _szTemp.Length);
                            _szTemp.Append("[-]");
                        }
                        _TargetList2.Add(_szTemp.ToString());
                    }
                }
                break;

            case CHAT_TAB.WHISPER:
                foreach (stChatMsg _msg in _WhisperMsgQueue)
                {
                    if (AccountDataManager.UserName == _msg.userName)
                    {
                        _szTemp.Remove(0, _szTemp.Length);
                        _szTemp.Append("[1da1de]from ");
                        _szTemp.Append("[url=UID");
                        _szTemp.Append(_msg.UNIQUE_ID);
                        _szTemp.Append("]");
                        _szTemp.Append(_msg.userName);
                        _szTemp.Append("[/url] : ");
                        _szTemp.Append(_msg.Text);
                        _szTemp.Append("[-]");
                    }
                    else
                    {
                        _szTemp.Remove(0, _szTemp.Length);
                        _szTemp.Append("[1da1de]to ");
                        _szTemp.Append("[url=UID");
                        _szTemp.Append(_msg.UNIQUE_ID);
                        _szTemp.Append("]");
                        _szTemp.Append(_msg.userName);
                        _szTemp.Append("[/url] : ");
                        _szTemp.Append(_msg.Text);
                        _szTemp.Append("[-]");
                    }
                    _TargetList.Add(_szTemp.ToString());
                }
                break;

            case CHAT_TAB.PVP:
                foreach (stChatMsg _msg in _PvPMsgQueue)
                {
                    _szTemp.Remove(0, _szTemp.Length);
                    _szTemp.Append("[-][url=UID");
                    _szTemp.Append(_msg.UNIQUE_ID);
                    _szTemp.Append("]");
                    _szTemp.Append(_msg.userName);
                    _szTemp.Append("[/url] : ");
                    _szTemp.Append(_msg.Text);
                    _TargetList.Add(_szTemp.ToString());
                }
                break;

            case CHAT_TAB.RAID:
                foreach (stChatMsg _msg in _RaidMsgQueue)
                {
                    _szTemp.Remove(0, _szTemp.Length);
                    _szTemp.Append("[-][url=UID");
                    _szTemp.Append(_msg.UNIQUE_ID);
                    _szTemp.Append("]");
                    _szTemp.Append(_msg.userName);
                    _szTemp.Append("[/url] : ");
                    _szTemp.Append(_msg.Text);
                    _TargetList.Add(_szTemp.ToString());
                }
                break;

            case CHAT_TAB.SYSTEM:
                foreach (stChatMsg _msg in _NoticeMsgQueue)
                {
                    // SYSTEM lines get an outer color tag around text that NoticeStringAdd may
                    // already have colored.
                    _TargetList.Add("[FF0000FF]" + _msg.Text + "[-]");
                }
                break;

            case CHAT_TAB.GUILD:
                foreach (stChatMsg _msg in _GuildMsgQueue)
                {
                    _szTemp.Remove(0, _szTemp.Length);
                    _szTemp.Append("[-][url=UID");
                    _szTemp.Append(_msg.UNIQUE_ID);
                    _szTemp.Append("]");
                    _szTemp.Append(_msg.userName);
                    _szTemp.Append("[/url] : ");
                    _szTemp.Append(_msg.Text);
                    _TargetList.Add(_szTemp.ToString());
                }
                break;
        }
    }

    /// <summary>
    /// Maps an equipment's rank to a color tag; an unknown item or an unlisted rank falls back to
    /// the same tag as INSENSITIVE.
    /// </summary>
    private string GetItemRankColor(int itemUID)
    {
        if (false == Equipment.Check(itemUID))
        {
            return "[B59178FF]";
        }

        int dwItemRankID = Equipment.GetintColumn(itemUID, FieldEquipment.FIELD.ITEM_RANK);
        switch ((TypeITEMRANK.ITEM_RANK)dwItemRankID)
        {
            case TypeITEMRANK.ITEM_RANK.INSENSITIVE: return "[B59178FF]";
            case TypeITEMRANK.ITEM_RANK.MEET: return "[FFFFFFFF]";
            case TypeITEMRANK.ITEM_RANK.RARE: return "[80e156FF]";
            case TypeITEMRANK.ITEM_RANK.HERO: return "[2fcdefFF]";
            case TypeITEMRANK.ITEM_RANK.LEGEND: return "[9039e3FF]";
            case TypeITEMRANK.ITEM_RANK.MYTH: return "[ff6215FF]";
            case TypeITEMRANK.ITEM_RANK.ATTER: return "[ffd616FF]";
        }

        return "[B59178FF]";
    }

    /// <summary>
    /// Replaces the whole message with the localized filter text when the prohibited-word check
    /// returns anything other than the empty string, and otherwise returns the message unchanged.
    /// Normal chat, whispers, raid chat and arena chat go through it; system, operator and cheat
    /// text does not.
    /// </summary>
    private string BadWordCheck(string O_word)
    {
        string r_word = O_word;

        string _ch = ProhibitedWords.IsContainsProhibitedWords(r_word);

        if (_ch != string.Empty)
        {
            return Localization.Get("Filtering_swearword");
        }
        return r_word;
    }

    /// <summary>
    /// Builds a run of spaces whose rendered width on StarFontLabel just passes SpaceLength, adding
    /// one space at a time and measuring again. It then appends two spaces for JAP and GLOBAL and
    /// trims two from the end in every case. A loop result of 10 spaces therefore returns 8 for KOR
    /// or any unlisted language, and 10 for JAP. It overwrites StarFontLabel.text.
    /// </summary>
    private string StarSpace(int SpaceLength)
    {
        int Counter = 0;
        string SpaceText = string.Empty;
        StarFontLabel.text=string.Empty;
        // Stops at the first count whose width is greater than SpaceLength; if the empty label is
        // already wider, no spaces are added.
        while (StarFontLabel.width <= SpaceLength)
        {
            Counter++;
            SpaceText += " ";
            StarFontLabel.text = SpaceText;
        }

        switch (ClientGlobalDefine.currentLanguage)
        {
            case TypeCOUNTRY.COUNTRY.KOR:
                break;
            case TypeCOUNTRY.COUNTRY.JAP:
                SpaceText += "  ";
                break;
            case TypeCOUNTRY.COUNTRY.GLOBAL:
                SpaceText += "  ";
                break;
        }

        // SpaceText needs at least two characters here; with fewer, Substring gets a negative
        // length and throws.
        return SpaceText.Substring(0, SpaceText.Length - 2);
    }
}
