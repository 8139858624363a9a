/*
 * One row in the raid invite mail list. Set fills it from a RaidMailData and keeps the owning
 * popup. The row's buttons then delete the mail, accept the invite, or toggle the row open, and
 * each change goes back through the popup.
 */
using UnityEngine;

public class RaidMailListItem : MonoBehaviour
{
	public UISprite mailIconSprite;
	public UILabel nameLabel;
	public UILabel messageLabel;
	public GameObject openState;
	public GameObject closeState;
	
	public RaidInviteMailPopup raidInviteMailPopup;

	/// <summary>
	/// Kept from Set for the delete and enter buttons to use.
	/// </summary>
	RaidMailData mailData;
	/// <summary>
	/// Whether the row shows openState or closeState, as set by SetOpen.
	/// </summary>
	bool open;
	
	void Awake()
	{
	}
	
	public void Set(RaidMailData _mailData, RaidInviteMailPopup _raidInviteMailPopup)
	{
		nameLabel.text = _mailData.masterName;

		// The localized invite text takes the sender's name and the room number, in that order.
		string controlText = string.Format(Localization.Get("msg_Recv_Invite_Raid"), _mailData.masterName, _mailData.roomNumber);
		messageLabel.text = controlText;

		mailData = _mailData;
		raidInviteMailPopup = _raidInviteMailPopup;

		// The icon shows the opened-envelope sprite for read mail and the closed one for unread
		// mail.
		SetRead(_mailData.isRead);
	}
	
	/// <summary>
	/// Exactly one of openState and closeState is active after this call.
	/// </summary>
	public void SetOpen(bool _open)
	{
		open = _open;
		if(open == true) {
			openState.SetActive(true);
			closeState.SetActive(false);
		}
		else {
			openState.SetActive(false);
			closeState.SetActive(true);
		}
	}
	
	public void SetRead(bool _read)
	{
		if(_read == true) {
			mailIconSprite.spriteName = "Lobby_icon_postopen";
		}
		else {
			mailIconSprite.spriteName = "Lobby_icon_post";
		}
	}
	
	/// <summary>
	/// Removes the mail by its friendID. The popup then collapses every row and redraws, so the
	/// shortened list refills the rows from the start.
	/// </summary>
	public void OnClickWasteBasket()
	{
		RaidManager.RemoveMail(mailData.friendID);
		raidInviteMailPopup.AllMailClose();
		raidInviteMailPopup.RefreshAll();
	}
	
	/// <summary>
	/// Accepts the invite by sending the friend ID, raid UID and room number from the stored mail
	/// with the ACCEPT_RAID flag.
	/// </summary>
	public void OnClickEnter()
	{
		long _SPlayID0 = mailData.friendID;
		uint _dwRaidUID = mailData.raidUID;
		uint _dwPublicRoomNumber = mailData.roomNumber;

		_CM_QRY_INVITE_FRIEND_BATTLE_FLAG.FLAG flag = _CM_QRY_INVITE_FRIEND_BATTLE_FLAG.FLAG.ACCEPT_RAID;
		ArenaManager.Instance.SendInviteFriend(flag, _SPlayID0, _dwRaidUID, _dwPublicRoomNumber);
	}

	/// <summary>
	/// The popup is refreshed after the toggle so that the table re-lays out around the row's new
	/// height.
	/// </summary>
	public void OnClick()
	{
		SetOpen(!open);
		raidInviteMailPopup.RefreshAll();
	}

}
