/*
 * One friend row in an invite list. Set stores the friend, fills in level and name, and registers
 * MyPictureCallback with FriendManager under the friend's id string. The callback starts a
 * coroutine that downloads the profile image with WWW, using a fixed default image when the URL is
 * empty, and assigns the texture only when the download finished without error. The invite button
 * sends a raid invite for the current raid and room unless the client runs in client-only mode.
 */
using System.Collections;
using UnityEngine;

public class InviteListItem : MonoBehaviour
{
    public UILabel levelLabel;
    public UILabel nameLabel;
    public UITexture userPicture;
    public GameObject inviteCoolTimer;
    public UILabel timeLabel;

    private FriendManager.FriendStruct friendInfo;

	public void Set( FriendManager.FriendStruct _friendInfo)
    {
        // Kept so that OnClickInviteButton can read the friend's UID from it later.
        this.friendInfo = _friendInfo;

        this.levelLabel.text = _friendInfo.wAccountLevel.ToString();
        this.nameLabel.text = this.friendInfo.strUserNickName;

        ISingletonDontDestroy<FriendManager>.Instance.RegisterHiveMgr(_friendInfo.n64HiveVID.ToString(), new FriendManager.PictureCallback(this.MyPictureCallback), base.gameObject);
    }

    public void MyPictureCallback(string uid, string nickName, string profileImageURL, bool isFaceBook)
    {
        if (profileImageURL == string.Empty)
        {
            base.StartCoroutine(this.ProfileImageSet("http://profile-images.example/default/profile.jpg"));
            return;
        }
        base.StartCoroutine(this.ProfileImageSet(profileImageURL));
    }

    private IEnumerator ProfileImageSet (string profileImageURL)
    {
        Debug.Log (profileImageURL);
        WWW www = new WWW(profileImageURL);
        yield return www;
        if (www.error == null && www.isDone)
        {
           
            this.userPicture.mainTexture = www.texture;
        }
    }

    public void OnClickVisitButton ()
    {
        Debug.Log("방문하기 버튼을 눌렀습니다.");
    }

    public void OnClickInviteButton()
    {
        if (ClientGlobalDefine.clientOnly == false)
        {
            long _user = this.friendInfo.n64UID;
            uint _raidID = (uint)RaidManager.RaidID;
            uint _roomNumID = RaidManager.RoomNumberID;

            ISingletonDontDestroy<ArenaManager>.Instance.SendInviteFriend(_CM_QRY_INVITE_FRIEND_BATTLE_FLAG.FLAG.REQUEST_RAID, _user, _raidID, _roomNumID);
        }
        Debug.Log("OnClickInviteButton");
    }
}
