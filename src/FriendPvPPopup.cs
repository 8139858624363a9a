/*
 * A timed popup for friend battle invites. Init fills the texts, chooses the buttons for the
 * sending or receiving side, and starts a countdown that FixedUpdate advances once per real-time
 * second while moving TimerSlider. When the countdown runs out, or the close button is clicked,
 * TimeOver hides the popup and shows a notice dialog. Awake stores the instance in the static
 * Instance.
 */
using UnityEngine;

public class FriendPvPPopup : LobbyPopup {
	public static FriendPvPPopup Instance;
	public UILabel TitleText, DescriptionText, OKButtonText, CancelButtonText;
	public GameObject OKButton, CancelButton;
	public UISlider TimerSlider;
	private ushort RemainTime, OriginalTime;
	private bool UseTimer, Isinvite;
	private double StartTime;
	private string _TargetName;

	protected override void OnEnable()
	{
		base.OnEnable();
	}


	protected override void OnDisable()
	{
		base.OnDisable ();
	}

	public override void RefreshAll()
	{
		base.RefreshAll();
		gameObject.SetActive(false);
	}
	
	void Awake(){
		Instance = this;
	}
	/// <summary>
	/// Time.realtimeSinceStartup is used, so the countdown ignores time scale. With TimerCount 10,
	/// the slider reads 0.7 after 3 ticks. RemainTime reaches 0 after 10 ticks, and the 11th tick
	/// calls TimeOver. With TimerCount 0, the first tick calls TimeOver, so there is never a
	/// division by zero.
	/// </summary>
	void FixedUpdate(){
		double now = Time.realtimeSinceStartup;
		if(now > StartTime + 1 && UseTimer){
			if(RemainTime <= 0){
				UseTimer = false;
				RemainTime = 0;
				TimeOver(Isinvite);
			}
			else{
				RemainTime--;
				TimerSlider.value = (float)RemainTime / (float)OriginalTime;
			}
			StartTime = now;
		}
	}
	
	public void Init(string MyTitleText, string MyDescText, ushort TimerCount, string NickName, bool _IsinviteMode){
		// On the inviting side only Cancel is shown. On the receiving side both Accept and Reject
		// are shown.
		if(_IsinviteMode)
		{
			OKButtonText.text = Localization.Get("Accept");
			OKButton.SetActive(false);
			CancelButtonText.text = Localization.Get("Cancel");
			CancelButton.SetActive(true);
		}
		else
		{
			OKButtonText.text = Localization.Get("Accept");
			OKButton.SetActive(true);
			CancelButtonText.text = Localization.Get("Reject");
			CancelButton.SetActive(true);
		}
		TitleText.text = MyTitleText;
		DescriptionText.text = MyDescText;
		Isinvite = _IsinviteMode;
		StartTime = Time.realtimeSinceStartup;
		OriginalTime = TimerCount;
		RemainTime = TimerCount;
		TimerSlider.value = 1;
		UseTimer = true;
		// The nickname is kept for the cancel notice that TimeOver formats.
		_TargetName = NickName;
		gameObject.SetActive(true);
	}
	
	public void Click_CloseButton(){
		Debug.Log("Click Reject");
		// Only the inviting side tells the server that the invite is cancelled. Both sides then
		// get the TimeOver notice.
		if(Isinvite)
		{
			ArenaManager.Instance.SendInviteFriend (_CM_QRY_INVITE_FRIEND_BATTLE_FLAG.FLAG.CANCEL);
		}
		else
		{
		}
		TimeOver (Isinvite);
		gameObject.SetActive(false);
	}
	
	public void Click_OKButton(){
		Debug.Log("Accept Click");
		gameObject.SetActive(false);
	}
	
	public void ClosePopup(){
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// The flag chooses the notice. The invite case puts _TargetName into its message.
	/// </summary>
	public void TimeOver(bool _IsinviteMode = false){

		if(_IsinviteMode)
		{
			Debug.Log("Time Over InviteMode = true");
			gameObject.SetActive(false);
			Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"),
			                                         string.Format (Localization.Get ("{0}에게 보낸 초대를 취소했습니다."), _TargetName),
			                                         null, Localization.Get("Confirm"), null, null);
		}
		else
		{
			Debug.Log("Time Over InviteMode = false");
			gameObject.SetActive (false);
			Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"),
			                                         Localization.Get("요청을 거절했습니다."), null, Localization.Get("Confirm"), null, null);
		}
	}
}
