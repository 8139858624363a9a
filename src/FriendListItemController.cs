/*
 * Fills one row of a friend list or received-request list from a FriendManager.FriendStruct, and
 * routes the row's buttons to popups and network requests. Init must run first: it stores the
 * struct in _MyInfo, picks the row type from FriendsManager's page state, registers
 * UserInfoCallback for the profile picture, and fills the labels, the online or last-login text
 * and the PvP tier sprite. ModeChange later switches which buttons are shown. The delete and
 * reject handlers register an ack handler on Net and then send a packet keyed by _MyInfo.n64UID,
 * so every handler reads the state Init stored.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;

public class FriendListItemController : MonoBehaviour
{
    /// <summary>
    /// Chosen in Init from FriendsManager.MyPageState; every page state other than FriendList maps
    /// to ReceiveRequest.
    /// </summary>
    public enum MyType : int
    {
        FriendsList   = 1,
        ReceiveRequest = 2
    }

    public UISprite TierSprite;
    public UISprite NewSprite;
    public UITexture UserPicture;
    public UILabel Level_Label;
    public UILabel NickName_Label;
    public UILabel ConnDate_Label;
    public UILabel Score_Label;
    public GameObject VisitButton;
    public GameObject DeleteButton;
    public GameObject PvPButton;
    public GameObject AcceptButton;

    /// <summary>
    /// Decides which buttons Init and ModeChange show and which delete protocol
    /// Confirm_Friend_Delete sends.
    /// </summary>
    public MyType _MyType;
    public FriendManager.FriendStruct _MyInfo;
    /// <summary>
    /// Read only by OnClick_Accept, which passes it on as the third argument of InitUserInfoPopup.
    /// </summary>
    public bool _CallReceiveRequestPage = false;

    public GameObject DefaultPicture;
    string HiveVID = string.Empty;
    string HivePicturePath = string.Empty;

    /// <summary>
    /// Filled by GetTierByScore in Init and read again in AtlasLoadDone, so the tier sprite can be
    /// applied after an asynchronous atlas load.
    /// </summary>
    private TypePVPTIER.PVP_TIER LeaguetTier = TypePVPTIER.PVP_TIER.SILVER;
    int TierLevel = 0;

    void OnEnable()
    {
        // In battle scenes this turns on the battle UI's dontTouch object and disables the visit
        // button's UIButtonEX component; in other scenes nothing changes.
        if (StageManager.Mode == SceneMode.BattleInGame)
        {
            BattleUI.Instance.dontTouch.SetActive(true);
        }

        if (StageManager.Mode == SceneMode.BattleInGame)
            VisitButton.GetComponent<UIButtonEX>().enabled = false;
    }

    public void Init(FriendManager.FriendStruct _GetInfo, bool _isReceiveRequestPageCalled = false, bool _isNewItem = false)
    {
        _MyInfo = _GetInfo;
        _CallReceiveRequestPage = _isReceiveRequestPageCalled;
        // One builder is reused: it first builds the nickname, then is cleared and refilled with
        // the connection text for ConnDate_Label.
        StringBuilder strbilder = new StringBuilder();

        if (FriendsManager.Instance.MyPageState == FriendsManager.PageState.FriendList)
            _MyType = MyType.FriendsList;
        else
            _MyType = MyType.ReceiveRequest;

        if (_isNewItem)
            NewSprite.gameObject.SetActive(true);
        else
            NewSprite.gameObject.SetActive(false);

        // The Hive VID is passed as a string key; UserInfoCallback later receives the profile
        // image URL for it.
        FriendManager.Instance.RegisterHiveMgr(_MyInfo.n64HiveVID.ToString(), new FriendManager.PictureCallback(UserInfoCallback), this.gameObject);

        Level_Label.text = _MyInfo.wAccountLevel.ToString();

        strbilder.Remove(0, strbilder.Length);
        strbilder.Append(_MyInfo.strUserNickName);
        NickName_Label.text = strbilder.ToString();
        if (_MyType == MyType.FriendsList)
        {
            // A byLoginls of 1 counts as online and shows the channel, e.g. "[ffd616]<Now_Access>:
            // 3 <Channel>[-]", with [ffd616] and [-] as NGUI colour tags; any other value shows
            // the time since the last login.
            if (_MyInfo.byLoginls == 1)
            {
                PvPButton.SetActive(false);
                VisitButton.SetActive(false);
                AcceptButton.SetActive(false);

                strbilder.Remove(0, strbilder.Length);
                strbilder.Append("[ffd616]");
                strbilder.Append(Localization.Get("Now_Access"));
                strbilder.Append(": ");
                strbilder.Append(_MyInfo.nChannel);
                strbilder.Append(" ");
                strbilder.Append(Localization.Get("Channel"));
                strbilder.Append("[-]");
            }
            else
            {
                PvPButton.SetActive(false);
                VisitButton.SetActive(false);
                AcceptButton.SetActive(false);
                // TimeParser
                strbilder.Remove(0, strbilder.Length);
                strbilder.Append("[ffd616]");
                // The difference between server time and last login is handed to TimeParser, which
                // reads it as seconds.
                strbilder.Append(TimeParser(FriendManager.Instance.ServerTime - _MyInfo.dwLastLoginTime));
                strbilder.Append("[-]");
            }
        }
        else if (_MyType == MyType.ReceiveRequest)
        {
            // Request rows show both Accept and Delete whether or not the sender is online; only
            // the text differs.
            if (_MyInfo.byLoginls == 1)
            {
                PvPButton.SetActive(false);
                VisitButton.SetActive(false);
                AcceptButton.SetActive(true);
                DeleteButton.SetActive(true);

                strbilder.Remove(0, strbilder.Length);
                strbilder.Append("[ffd616]");
                strbilder.Append(Localization.Get("Now_Access"));
                strbilder.Append(": ");
                strbilder.Append(_MyInfo.nChannel);
                strbilder.Append(" ");
                strbilder.Append(Localization.Get("Channel"));
                strbilder.Append("[-]");
            }
            else
            {
                PvPButton.SetActive(false);
                VisitButton.SetActive(false);
                AcceptButton.SetActive(true);
                DeleteButton.SetActive(true);
                // TimeParser
                strbilder.Remove(0, strbilder.Length);
                strbilder.Append("[ffd616]");
                strbilder.Append(TimeParser(FriendManager.Instance.ServerTime - _MyInfo.dwLastLoginTime));
                strbilder.Append("[-]");
            }
        }


        ConnDate_Label.text = strbilder.ToString();
        // A score of 0 shows the silver tier, level 3 sprite and "-"; any other score looks up the
        // tier and level from the score table.
        if (_MyInfo.nPVPScore == 0)
        {
            TierSprite.spriteName = ArenaManager.GetTierSprite(TypePVPTIER.PVP_TIER.SILVER, 3);
            Score_Label.text = "-";
        }
        else
        {
            ClientTableDataBaseDefine.PVP_TIER_INFO.GetTierByScore((uint)_MyInfo.nPVPScore, ref LeaguetTier, ref TierLevel);                          
            UIAtlas atlas = AtlasManager.Instance.GetAtlas(TypeATLAS.ATLAS.ArenaAtlas);
            if(atlas)
            {
                TierSprite.atlas = atlas;
            }
            else
            {
                // If the arena atlas is not loaded yet, it is loaded asynchronously and
                // AtlasLoadDone applies the sprite again once it arrives.
                AtlasManager.Instance.LoadAtlas(TypeATLAS.ATLAS.ArenaAtlas, ABLoadingType.Lobby, AtlasLoadDone);
            }
            // Runs at once even while the atlas is still loading.
            ArenaManager.GetTierSprite(LeaguetTier, TierLevel, TierSprite);
            // The "#,###0" format groups thousands, e.g. 1234567 becomes "1,234,567" and 5 stays
            // "5".
            Score_Label.text = string.Format("{0:#,###0}", _MyInfo.nPVPScore);
        }
                        
    }
    /// <summary>
    /// In delete mode, friend rows show only Delete and request rows show Accept and Delete, with
    /// Visit and PvP hidden; leaving delete mode ends with Visit, PvP, Accept and Delete all
    /// hidden.
    /// </summary>
    public void ModeChange(bool _isDeleteMode)
    {
        if (_isDeleteMode)
        {
            if (_MyType == MyType.FriendsList)
            {
                VisitButton.SetActive(false);
                PvPButton.SetActive(false);
                DeleteButton.SetActive(true);
            }
            else
            {
                VisitButton.SetActive(false);
                PvPButton.SetActive(false);
                AcceptButton.SetActive(true);
                DeleteButton.SetActive(true);
            }
        }
        else
        {
            VisitButton.SetActive(true);
            if (_MyInfo.dwLastLoginTime > 0)
                PvPButton.SetActive(false);
            else
                PvPButton.SetActive(false);

            VisitButton.SetActive(false);
            AcceptButton.SetActive(false);
            DeleteButton.SetActive(false);
        }
    }

    /// <summary>
    /// Nothing is sent here; the two-button popup's confirm action is Confirm_Friend_Delete for
    /// friend rows and Confirm_RequestReject for request rows.
    /// </summary>
    public void OnClick_Delete()
    {
        if (_MyType == MyType.FriendsList)
        {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Notice"), Localization.Get("msg_Friends_Delete"), null, Localization.Get("Cancel"), Confirm_Friend_Delete, Localization.Get("Confirm"));
        }
        else
        {
            Main.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Notice"), Localization.Get("msg_FriendsRequest_Reject"), null, Localization.Get("Cancel"), Confirm_RequestReject, Localization.Get("Confirm"));
        }
    }
    /// <summary>
    /// The ack handler is registered before the packet is sent so the reply is routed to
    /// FriendManager; friend rows send FRIEND_DELETE_REQ, other rows send FR_REQ_DELETE_REQ, both
    /// carrying the row's UID.
    /// </summary>
    public void Confirm_Friend_Delete()
    {
        Main.Instance.ShowWait();

        if (_MyType == MyType.FriendsList)
        {
            Net.Instance.AddNetworkFunction((ushort)PROTOCOL.FRIEND_DELETE_ACK, FriendManager.Instance.RecvFriendList_DeleteFriend);
            ClientNetwork.PacketSend ps = Net.Instance.GetPacketSend((ushort)PROTOCOL.FRIEND_DELETE_REQ);
            ps.Add(ref _MyInfo.n64UID);
            Net.Instance.SendPacket(ps);
        }
        else
        {
            Net.Instance.AddNetworkFunction((ushort)PROTOCOL.FR_REQ_DELETE_ACK, FriendManager.Instance.RecvRequestList_Delete);
            ClientNetwork.PacketSend ps = Net.Instance.GetPacketSend((ushort)PROTOCOL.FR_REQ_DELETE_REQ);
            ps.Add(ref _MyInfo.n64UID);
            Net.Instance.SendPacket(ps);
        }
    }

    /// <summary>
    /// Sends the same request-delete packet as the non-friend branch of Confirm_Friend_Delete,
    /// after showing the wait indicator.
    /// </summary>
    public void Confirm_RequestReject()
    {
        Main.Instance.ShowWait();

        Net.Instance.AddNetworkFunction((ushort)PROTOCOL.FR_REQ_DELETE_ACK, FriendManager.Instance.RecvRequestList_Delete);
        ClientNetwork.PacketSend ps = Net.Instance.GetPacketSend((ushort)PROTOCOL.FR_REQ_DELETE_REQ);
        ps.Add(ref _MyInfo.n64UID);
        Net.Instance.SendPacket(ps);
    }

    /// <summary>
    /// In battle this disables the button component but does not return, so the notice popup still
    /// opens.
    /// </summary>
    public void OnClick_Visit()
    {
        if(StageManager.Mode == SceneMode.BattleInGame)
        {
            Debug.Log("cant visit friend lobby");
            VisitButton.GetComponent<UIButtonEX>().enabled = false;
        }

        Debug.Log("OnClick_Visit");
        Main.Instance.PopupDialogDefault(PopupDialog.Type.OneButton, Localization.Get("Notice"), "로비 방문 버튼", null, Localization.Get("Confirm"));
    }

    /// <summary>
    /// Acts only on friend rows: it opens the friend PvP popup with 30 and the nickname, then sends
    /// a REQUEST_PVP invite with the friend's UID and two zero values.
    /// </summary>
    public void OnClick_PvP()
    {
        Debug.Log("OnClick_PvP");

        if (_MyType == MyType.FriendsList)
        {
            FriendsManager.Instance.FriendPvPPopup.Init(Localization.Get("결투신청"), Localization.Get(_MyInfo.strUserNickName + "님으로부터\n친선결투 신청중입니다."), 30, _MyInfo.strUserNickName, true);

            long n64FriendUID = _MyInfo.n64UID;
            ArenaManager.Instance.SendInviteFriend(_CM_QRY_INVITE_FRIEND_BATTLE_FLAG.FLAG.REQUEST_PVP, n64FriendUID, 0u, 0u);
        }
    }

    /// <summary>
    /// Both branches open the user info popup for this row and show the wait indicator; only the
    /// third argument, taken from _CallReceiveRequestPage, differs.
    /// </summary>
    public void OnClick_Accept()
    {
        if (_CallReceiveRequestPage)
        {
            FriendsManager.Instance.FriendsUserInfoPopup.InitUserInfoPopup(_MyInfo, true, true);
            Main.Instance.ShowWait();
        }
        else
        {
            FriendsManager.Instance.FriendsUserInfoPopup.InitUserInfoPopup(_MyInfo, true, false);
            Main.Instance.ShowWait();
        }
    }

    /// <summary>
    /// Reads the input as seconds: under 3600 it returns the "just before" text, otherwise whole
    /// days if at least one, else hours. Example: 7200 gives 0 days and 7200 / 3600 % 24 = 2 hours
    /// ago; 90000 gives 1 day ago.
    /// </summary>
    string TimeParser(uint _MyTime)
    {
        StringBuilder sb = new StringBuilder();
        sb.Remove(0, sb.Length);
        uint uRemainMin = _MyTime;
        uint uRemainHour = 0;
        uint uRemainDay = 0;

        if (uRemainMin < 3600u)
        {
            sb.Append(Localization.Get("Friends_Item_Justbefore"));
            return sb.ToString();
        }

        uRemainHour = (uRemainMin / 3600u % 24u);
        uRemainDay = (uRemainMin / 86400u);

        if (uRemainDay < 1)
        {
            sb.Append(uRemainHour);
            sb.Append(Localization.Get("Friends_Item_Hourago"));
            return sb.ToString();
        }
        else
        {
            sb.Append(uRemainDay);
            sb.Append(Localization.Get("Friends_Item_Dayago"));
            return sb.ToString();

        }
    }

    /// <summary>
    /// An empty URL shows the default picture; any other URL hides it and starts the download.
    /// </summary>
    void UserInfoCallback(string uid, string nickName, string profileImageURL, bool isFaceBook)
    {
        if ("" == profileImageURL)
            DefaultPicture.SetActive(true);
        else
        {
            DefaultPicture.SetActive(false);
            StartCoroutine(ProfileImageSet(profileImageURL));         
        }
    }

    /// <summary>
    /// The texture is assigned only when the download has no error; on failure UserPicture is left
    /// as it was and the default picture stays hidden.
    /// </summary>
    IEnumerator ProfileImageSet(string profileImageURL)
    {
        Debug.Log(profileImageURL);
        WWW www = new WWW(profileImageURL);
        yield return www;
        if (www.error == null && www.isDone)
        {
            UserPicture.mainTexture = www.texture;
        }
    }

    /// <summary>
    /// Reapplies the tier sprite from the tier and level stored by Init, now that the atlas has
    /// loaded.
    /// </summary>
    bool AtlasLoadDone(UnityEngine.Object obj, int tdbId)
    {
        ArenaManager.GetTierSprite(LeaguetTier, TierLevel, TierSprite);

        return true;
    }
}
