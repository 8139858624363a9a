/*
 * A single popup that switches between three modes: entering a raid room number, searching for a
 * room, and receiving a raid invite. SetType picks which sub-panel is shown and activates the
 * popup. The search and invite modes start a repeating UpdateTime from startTime. Search shows
 * time elapsed, and invite counts down waitTime and closes itself at zero. The confirm and cancel
 * buttons act according to the current popupType.
 */
using UnityEngine;

public class RaidPopup : LobbyPopup
{
	private enum PopupType
	{
		InputRoomNumber,
		Search,
		RecieveInvite,
	}
	
	public UILabel titleLabel;
	public UILabel mainLabel;
	public UILabel confirmButtonLabel;
	public UIInput roomNumberInput;
	public UILabel searchTimeLabel;
	public UILabel inviteTimeLabel;
	
	public GameObject confirmButton;
	
	public GameObject inputRoomNumberType;
	public GameObject searchType;
	public GameObject recieveInviteType;
	
	/// <summary>
	/// The mode set by SetType. It decides what UpdateTime, OnConfirmButton and OnCancelButton do.
	/// </summary>
	PopupType popupType;
	
	/// <summary>
	/// Time.time when search or invite mode started. UpdateTime measures from it.
	/// </summary>
	float startTime;
	/// <summary>
	/// The invite countdown length, in seconds.
	/// </summary>
	float waitTime = 60.0f;
	
	protected override void OnDisable()
	{
		base.OnDisable();
		// Stops the repeating timer when the popup is hidden, so UpdateTime doesn't keep running
		// or close the popup later.
		CancelInvoke("UpdateTime");
	}
	
	void SetType(PopupType _type)
	{
		popupType = _type;
		
		// All three panels are hidden first and then only the chosen one is shown. The room number
		// input is cleared on every mode change.
		inputRoomNumberType.SetActive(false);
		searchType.SetActive(false);
		recieveInviteType.SetActive(false);
		
		roomNumberInput.value = string.Empty;
		
		if(_type == PopupType.InputRoomNumber) {
			inputRoomNumberType.SetActive(true);
		}
		else if(_type == PopupType.Search) {
			searchType.SetActive(true);
		}
		else if(_type == PopupType.RecieveInvite) {
			recieveInviteType.SetActive(true);
		}

		gameObject.SetActive(true);
	}
	
	public void SetInputRoomNumber()
	{
		SetType(PopupType.InputRoomNumber);

		titleLabel.text = Localization.Get("FindRaid");
		mainLabel.text = Localization.Get("msg_Input_RaidRoomNumber");
		confirmButtonLabel.text = Localization.Get("Entrance");
		confirmButton.SetActive(true);
	}
	
	public int GetInpuRoomNumber()
	{
		// int.Parse throws a FormatException if the input is empty or not a number.
		int roomNumber = int.Parse(roomNumberInput.value);
		return roomNumber;
	}
	
	public void SetSearch()
	{
		SetType(PopupType.Search);
		
		titleLabel.text = Localization.Get("QuickRaid");
		mainLabel.text = Localization.Get("msg_Finding_RaidRoom");
		confirmButton.SetActive(false);

		startTime = Time.time;
		// UpdateTime runs at once and then every 0.1 seconds until it is cancelled.
		InvokeRepeating("UpdateTime",0.0f,0.1f);
	}
	
	public void SetRecieveInvite(string _userName, string _raidName)
	{
		SetType(PopupType.RecieveInvite);
		
		titleLabel.text = Localization.Get("InviteRaid");
		string userName = _userName;
		string controlText = string.Format(Localization.Get("msg_Invite_Raid"), userName, userName);
		mainLabel.text = controlText; 
		confirmButtonLabel.text = Localization.Get("Accept");
		confirmButton.SetActive(true);
		
		startTime = Time.time;
		InvokeRepeating("UpdateTime",0.0f,0.1f);
	}
	
	void UpdateTime()
	{	
		// Elapsed and remaining seconds since the mode started. For example, 12.7 seconds into a
		// search shows "12", and the same moment in an invite shows "47" out of 60.
		float playTime = Time.time - startTime;
		float remainTime =  waitTime - playTime;
		if(popupType == PopupType.Search) {
			searchTimeLabel.text = ((int)playTime).ToString();
		}
		else if(popupType == PopupType.RecieveInvite) {
			// When the invite countdown reaches zero, the timer is stopped before the popup
			// closes.
			if (remainTime <= 0.0f) {
				CancelInvoke("UpdateTime");
				OnClose();
				return;
			}
			
			inviteTimeLabel.text = ((int)remainTime).ToString();
		}
	}
	
	public void OnConfirmButton()
	{
		if(popupType == PopupType.InputRoomNumber) {
			OnConfirmInputRoomNumber();
		}
		else if(popupType == PopupType.RecieveInvite) {
			OnConfirmInvite();
		}
	}
	
	public void OnConfirmInputRoomNumber()
	{
		// An empty input is ignored. A non-numeric input makes int.Parse throw.
		if(roomNumberInput == null || roomNumberInput.value == string.Empty) {
			return;
		}

		uint roomNumber = (uint)int.Parse(roomNumberInput.value);
		uint raidUID = (uint)RaidManager.RaidID;

		// Joins a room by number for the current raid with an accept flag of 1.
		RaidManager.SendRaidMatchReq(_CM_QRY_RAID_MATCH_FLAG.FLAG.ROOM_NUMBER_ENTER, raidUID, roomNumber, 1);
	}
	
	public void OnConfirmInvite()
	{
		
	}
	
	public void OnCancelButton()
	{
		// Cancel sends a request only in search mode. It sends STOP_SEARCH with the match type,
		// boss ID, battle room value and public flag, in that order.
		if(popupType == PopupType.Search) {
			var packet = Net.Instance.GetPacketSend ((ushort)PROTOCOL.AC.CM_QRY_RAID_MATCH);
			sbyte matchType = (sbyte)_CM_QRY_RAID_MATCH_FLAG.FLAG.STOP_SEARCH;
			uint bossUID = (uint)RaidManager.RaidID;
			uint raidUID = Net.Instance.BattleRoomArray;
			sbyte isPublic = RaidManager.IsPublicRoom;
			packet.Add (ref matchType);
			packet.Add (ref bossUID);
			packet.Add (ref raidUID);
			packet.Add (ref isPublic);
			Net.Instance.SendPacket (packet);
		}
	}
}
