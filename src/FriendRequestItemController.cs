/*
 * A row in the add-friend tab, used for a sent friend request or a recommended user. Init shows
 * Add for recommendations and Delete for sent requests, fills the level and nickname, and
 * registers for profile data so UserInfoCallback can load the picture. Delete opens a confirm
 * dialog, then sends a cancel packet, and RecvRequestCancel removes the request from
 * FriendManager's list and resets the friend page.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using ClientNetwork;

public class FriendRequestItemController : MonoBehaviour {
	public UITexture UserPicture;
	public  UILabel Level_Label, NickName_Label;
	public GameObject AddButton, DeleteButton, DefaultFaceSprite;
    private FriendManager.FriendStruct _MyInfo;
    private string HivePicturePath = string.Empty;

	public void Init(FriendManager.FriendStruct _GetInfo, bool _isRecommend = false){
		_MyInfo = _GetInfo;
		StringBuilder sb = new StringBuilder();


		if(_isRecommend)
		{
			AddButton.SetActive(true);
			DeleteButton.SetActive(false);
		}
		else
		{
			AddButton.SetActive(false);
			DeleteButton.SetActive(true);
		}
        // The account VID is passed as a string, with UserInfoCallback and this row's object, so
        // the profile lookup can report back to this row.
        FriendManager.Instance.RegisterHiveMgr(_GetInfo.n64HiveVID.ToString(), UserInfoCallback, this.gameObject);
		
		Level_Label.text = _MyInfo.wAccountLevel.ToString();
		sb.Remove(0, sb.Length);
		sb.Append(_MyInfo.strUserNickName);
		NickName_Label.text = sb.ToString();
	}

    public void OnClick_Delete()
    {
        Main.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Notice"), Localization.Get("msg_delete_request_friends"), null, Localization.Get("Cancel"), ConfirmMyRequestDelete, Localization.Get("Confirm"));
    }

    /// <summary>
    /// The reply handler is registered before the packet is sent. The packet carries this row's
    /// n64UID.
    /// </summary>
    private void ConfirmMyRequestDelete()
    {
        Main.Instance.ShowWait();
        
        Net.Instance.AddNetworkFunction((int)PROTOCOL.COMMUNITY_CM_QRY_REQUEST_CANCEL_ANSWER, RecvRequestCancel);
        PacketSend send = Net.Instance.GetPacketSend((int)PROTOCOL.COMMUNITY_CM_QRY_REQUEST_CANCEL);
        send.Add<long>(ref _MyInfo.n64UID);
        Net.Instance.SendPacket(send);
    }

    public bool RecvRequestCancel(PacketRecv packet)
    {
            ushort tuResult = 0;
            packet.parse<ushort>(ref tuResult);

            Debug.Log("RecvRequestList_AllDelete: " + tuResult);
            // On any failure the wait indicator is hidden. A DB timeout goes to
            // FriendManager.CriticalError; any other code is shown by its enum name.
            if (tuResult != (int)EN_MESSAGE_FLAG.FLAG.CM_SUCCESS_FLAG)
            {
                if (tuResult == (int)EN_MESSAGE_FLAG.FLAG.CM_DB_TIMEOUT)
                {
                    FriendManager.Instance.CriticalError();
                    Main.Instance.HideWait();
                    return false;
                }
                else
                {
                    ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)tuResult).ToString());
                    Main.Instance.HideWait();
                    return false;
                }
            }
            
            

            // The UID comes from the reply, not from this row, and it picks the entry to remove
            // from the request list.
            long MyDeleteUID = 0;
            packet.parse<long>(ref MyDeleteUID);
            FriendManager.Instance.DeleteFriendItem(FriendManager.FriendListType.Friend_Request_List, MyDeleteUID);

            FriendManager.Instance.FriendPageReset();
            return true;
    }

	public void OnClick_AddUser(){
		FriendsManager.Instance.FriendsUserInfoPopup.InitUserInfoPopup(_MyInfo, true, false, false, true);
	}
    private void UserInfoCallback(string uid, string nickName, string profileImageURL, bool isFaceBook)
    {
        // An empty URL keeps the default face. Otherwise the default face is hidden and the
        // picture is downloaded.
        if (profileImageURL == string.Empty)
        {
            DefaultFaceSprite.SetActive(true);
        }
        else
        {
            DefaultFaceSprite.SetActive(false);
            StartCoroutine(ProfileImageSet(profileImageURL));
        }
    }    

    System.Collections.IEnumerator ProfileImageSet(string profileImageURL)
    {
        WWW www = new WWW(profileImageURL);
        yield return www;

        // The texture is assigned only when the download finished without an error.
        if (www.error == null && www.isDone)
        {
            UserPicture.mainTexture = www.texture as Texture;
        }
    }
}
