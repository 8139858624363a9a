/*
 * Runs the lobby account-and-settings popup. On enable it copies the current values from
 * OptionManager and SoundManager into NGUI toggles and sliders, and fills the account labels from
 * HiveData and AccountDataManager. Click handlers write choices back to those managers. They also
 * open the account-link or language popup, but only after a background blur texture is produced,
 * with the wait indicator shown in between. The _selfBlur field carries that texture from the
 * click to the opening callback. AccountPopupContents re-runs both refresh methods one frame after
 * it is enabled.
 */
using UnityEngine;
using System.Collections;

public class AccountPopup : LobbyPopup
{
	public HiveJoinPopup hiveJoinPopup_;		// 계정연동팝업

	public SelectLanguagePopup languagePopup_;

	public ChangeAccountPopup changeAccountPopup_;	// 계정교체팝업

	public UILabel hiveID_;
	public UILabel nickNames_;
	public UILabel version_;

	public UITexture hiveTexture_;
	public GameObject profilePreImage;
	/// <summary>
	/// Stays true until a profile image download succeeds, so RefreshAccount fetches the image at
	/// most once after a success. A failed download leaves it true, so a later refresh tries again.
	/// </summary>
	private bool isProfileEmpty = true;
	public UILabel csCode;

	public GameObject facebookIcon_;
	public GameObject googlePlayIcon_;

	public GameObject logoutBtn_;
	public GameObject changeAccountBtn_;

	public GameObject battleEndVibration;

	/// <summary>
	/// RefreshOption reads these two-element arrays by position: index 0 is the "on" choice and
	/// index 1 the "off" choice. frameButtons is read as LOW, MEDIUM, HIGH by index. gqButtons are
	/// matched through their OptionTypeEnum component instead, so their order does not matter.
	/// </summary>
	public UIToggle[] gqButtons = new UIToggle[3];
	public UIToggle[] frameButtons = new UIToggle[3];
	public UIToggle[] raidButtons = new UIToggle[2];
	public UIToggle[] arenaButtons = new UIToggle[2];
	public UIToggle[] sleepButtons = new UIToggle[2];
	public UIToggle[] vibrationButtons = new UIToggle[2];

	public UIToggle[] allPushButtons = new UIToggle[2];
	public UIToggle[] noticeButtons = new UIToggle[2];
	public UIToggle[] ticketButtons = new UIToggle[2];

	public UISlider bgmVolumeSlider;
	public UISlider effectVolumeSlider;

	/// <summary>
	/// Hold the last graphic and frame quality read or chosen. The click handler compares the
	/// choice with OptionManager's stored value before calling a setter, so picking the active
	/// quality again sets nothing.
	/// </summary>
	OptionManager.GraphicQuality gqValue_;
	OptionManager.GraphicQuality frameQuality;

	private bool pushNotify_ = true;

	public bool PushNotify { get { return pushNotify_; } }

	protected override void OnEnable()
	{
		base.OnEnable();

		// Both refreshes run on every enable, so the popup shows the managers' current state each
		// time it opens.
		RefreshOption();
		RefreshAccount();

		// The battle-end vibration row is hidden when the device model contains "iPad"; nothing
		// here shows it again.
		if(SystemInfo.deviceModel.Contains("iPad")) {
			battleEndVibration.SetActive(false);
		}
	}

	public void RefreshAccount()
	{
		// Guest players get the change-account button in place of logout; any other Hive state
		// gets logout.
		if (HiveData._state == HiveMgr.State.Play_GuestState) {
			changeAccountBtn_.SetActive(true);
			logoutBtn_.SetActive(false);
		}else{
			changeAccountBtn_.SetActive(false);
			logoutBtn_.SetActive(true);
		}

		System.Text.StringBuilder strBuilder = new System.Text.StringBuilder ();

		strBuilder.Remove(0,strBuilder.Length);

		hiveID_.text = HiveData._hiveId;

		strBuilder.Append(AccountDataManager.UserName);

		strBuilder.Append(" ");
		// Wraps the server name in NGUI BBCode: bold, underlined and tagged url=server, so the
		// label renders it as a link. For example, user "Hero" on server "S1" gives "Hero
		// [b][u][url=server](S1)[/url][/u][/b]".
		strBuilder.Append("[b][u][url=server]");
		strBuilder.Append("(");
		strBuilder.Append(ClientGlobalDefine.serverName);
		strBuilder.Append(")");
		strBuilder.Append("[/url][/u][/b]");

		nickNames_.text = strBuilder.ToString ();
		strBuilder = null;

		// Starts the download only when a profile URL exists and no image has been loaded yet.
		if (HiveData._profileImageURL != string.Empty) {
			if(isProfileEmpty)
				StartCoroutine (ProfileImageSet ());
		}

		if(HiveData._isFaceBook == true)
		{
			facebookIcon_.SetActive(true);
		}else
		{
			facebookIcon_.SetActive(false);
		}

		if (Application.platform == RuntimePlatform.Android) {
			googlePlayIcon_.SetActive(false);
		}else{
			googlePlayIcon_.SetActive(false);
		}

		// Shows the version as "viewVersion(buildTime)", for example "1.2.0(0412)".
		version_.text = string.Format ("{0}({1})", ClientVersion.GetCurViewVersion (), ClientVersion.GetBuildTime ());
		csCode.text = HiveData._vid.ToString ();
	}
	
	IEnumerator ProfileImageSet()
	{
		// The using block disposes the request after the coroutine resumes. The texture is applied
		// only when the request finished without error; otherwise the placeholder image stays
		// visible.
		using (WWW www = new WWW(HiveData._profileImageURL))
		{
			yield return www;
			if (www.error == null && www.isDone)
			{
				hiveTexture_.mainTexture = www.texture;

				profilePreImage.SetActive(false);
				isProfileEmpty = false;
			}
		}
	}

	public void RefreshOption()
	{
		// The sliders take the stored volumes as they are, and OnChangeBGMSound and
		// OnChangeEffectSound write slider values back unchanged, so both sides share one scale.
		bgmVolumeSlider.value = SoundManager.Instance.GetBGMVolume();
		effectVolumeSlider.value = SoundManager.Instance.GetEffectVolume();

		int i;

		gqValue_ = OptionManager.Instance.GetGraphicQuality ();

		for(i = 0; i < gqButtons.Length; ++i) {
			// Each gqButtons entry needs an OptionTypeEnum, because it is read without a null
			// check. The toggle whose type matches the stored quality is switched on and the rest
			// off.
			OptionTypeEnum optionType = gqButtons[i].gameObject.GetComponent<OptionTypeEnum>();
			switch(optionType.type_) {
			case OptionTypeEnum.OptionType.Graphic_Low:
				if(gqValue_ == OptionManager.GraphicQuality.LOW) {
					gqButtons[i].Set(true);
					gqButtons[i].value = true;
				}else{
					gqButtons[i].Set(false);
					gqButtons[i].value = false;
				}
				break;
			case OptionTypeEnum.OptionType.Graphic_Medium:
				if(gqValue_ == OptionManager.GraphicQuality.MEDIUM) {
					gqButtons[i].Set(true);
					gqButtons[i].value = true;
				}else{
					gqButtons[i].Set(false);
					gqButtons[i].value = false;
				}
				break;
			case OptionTypeEnum.OptionType.Graphic_High:
				if(gqValue_ == OptionManager.GraphicQuality.HIGH) {
					gqButtons[i].Set(true);
					gqButtons[i].value = true;
				}else{
					gqButtons[i].Set(false);
					gqButtons[i].value = false;
				}
				break;
			}
		}

		frameQuality = OptionManager.Instance.GetGraphicFrame ();
		// LOW turns on frameButtons[0], MEDIUM [1] and HIGH [2]; any other value leaves all three
		// toggles as they were.
		switch (frameQuality) {
		case OptionManager.GraphicQuality.LOW:
			frameButtons[0].Set(true);
			frameButtons[0].value = true;
			frameButtons[1].Set(false);
			frameButtons[1].value = false;
			frameButtons[2].Set(false);
			frameButtons[2].value = false;
			break;
		case OptionManager.GraphicQuality.MEDIUM:
			frameButtons[0].Set(false);
			frameButtons[0].value = false;
			frameButtons[1].Set(true);
			frameButtons[1].value = true;
			frameButtons[2].Set(false);
			frameButtons[2].value = false;
			break;
		case OptionManager.GraphicQuality.HIGH:
			frameButtons[0].Set(false);
			frameButtons[0].value = false;
			frameButtons[1].Set(false);
			frameButtons[1].value = false;
			frameButtons[2].Set(true);
			frameButtons[2].value = true;
			break;
		}
		
		// From here, each boolean setting turns on toggle 0 when true and toggle 1 when false, so
		// exactly one of each pair is selected.
		if(OptionManager.Instance.GetRaidInviteAdmit() == true) {
			raidButtons[0].Set(true);
			raidButtons[0].value = true;
			raidButtons[1].Set(false);
			raidButtons[1].value = false;
		}else{
			raidButtons[0].Set(false);
			raidButtons[0].value = false;
			raidButtons[1].Set(true);
			raidButtons[1].value = true;
		}

		if(OptionManager.Instance.GetArenaInviteAdmit() == true) {
			arenaButtons[0].Set(true);
			arenaButtons[0].value = true;
			arenaButtons[1].Set(false);
			arenaButtons[1].value = false;
		}else{
			arenaButtons[0].Set(false);
			arenaButtons[0].value = false;
			arenaButtons[1].Set(true);
			arenaButtons[1].value = true;
		}

		if(OptionManager.Instance.GetSleepMode() == true) {
			sleepButtons[0].Set(true);
			sleepButtons[0].value = true;
			sleepButtons[1].Set(false);
			sleepButtons[1].value = false;
		}else{
			sleepButtons[0].Set(false);
			sleepButtons[0].value = false;
			sleepButtons[1].Set(true);
			sleepButtons[1].value = true;
		}

		if(OptionManager.Instance.GetBattleEndVibration() == true) {
			vibrationButtons[0].Set(true);
			vibrationButtons[0].value = true;
			vibrationButtons[1].Set(false);
			vibrationButtons[1].value = false;
		}else{
			vibrationButtons[0].Set(false);
			vibrationButtons[0].value = false;
			vibrationButtons[1].Set(true);
			vibrationButtons[1].value = true;
		}

		if(OptionManager.Instance.GetAllPush() == true) {
			allPushButtons[0].Set(true);
			allPushButtons[0].value = true;
			allPushButtons[1].Set(false);
			allPushButtons[1].value = false;
		}else{
			allPushButtons[0].Set(false);
			allPushButtons[0].value = false;
			allPushButtons[1].Set(true);
			allPushButtons[1].value = true;
		}

		if(OptionManager.Instance.GetNoticePush() == true) {
			noticeButtons[0].Set(true);
			noticeButtons[0].value = true;
			noticeButtons[1].Set(false);
			noticeButtons[1].value = false;
		}else{
			noticeButtons[0].Set(false);
			noticeButtons[0].value = false;
			noticeButtons[1].Set(true);
			noticeButtons[1].value = true;
		}

		// Ticket push is read through a static OptionManager method, not through Instance.
		if(OptionManager.GetTicketChargePush() == true) {
			ticketButtons[0].Set(true);
			ticketButtons[0].value = true;
			ticketButtons[1].Set(false);
			ticketButtons[1].value = false;
		}else{
			ticketButtons[0].Set(false);
			ticketButtons[0].value = false;
			ticketButtons[1].Set(true);
			ticketButtons[1].value = true;
		}
	}

	private void InitializeOptionValue()
	{
		switch (OptionManager.Instance.GetGraphicQuality())
		{
			case OptionManager.GraphicQuality.LOW:
				break;
			case OptionManager.GraphicQuality.MEDIUM:
				break;
			case OptionManager.GraphicQuality.HIGH:
				break;
		}
	}

	/// <summary>
	/// Only deactivates the popup; OnDisable then runs the base class handling.
	/// </summary>
	public void OnCancel()
	{
		gameObject.SetActive(false);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	public void OnClickLogOut()
	{
		// The popup object is destroyed before logout is requested, so nothing after this call
		// uses this component.
		DestroyObject (gameObject);
		Main.Instance.HiveLogout();
	}

	// 계정교체 버튼 클릭
	public void OnClickChangeAccount()
	{
		// Does nothing without a link popup. Otherwise it requests a blur image with
		// OpenChangeAccount as the callback and shows the wait indicator until that callback runs.
		if (hiveJoinPopup_ == null) return;
		_selfBlur = BackgroundBlur.Instance.CreateBlurImage(21f, OpenChangeAccount);

		Main.Instance.ShowWait();
	}

	public void OpenChangeAccount()
	{
		// Hides the wait indicator shown by OnClickChangeAccount and passes the stored blur to the
		// link popup. It then registers HiveLoginResultCB, so a finished Hive login closes this
		// popup and logs out.
		Main.Instance.HideWait();

		// 계정교체팝업창 OPEN
		hiveJoinPopup_.OnOpenPopup(_selfBlur);

		// 계정교체팝업 활성화 후 계정연동팝업 Close 하기위한 Delegate
		hiveJoinPopup_._hiveLoginResultCB = HiveLoginResultCB;
	}

	// 계정연동팝업 활성화 후 계정연동팝업을 닫기위한 delegate
	void HiveLoginResultCB()
	{
		// 계정연동팝업 Close
		gameObject.SetActive (false);

		// 계정로그아웃
		Main.Instance.Logout ();
	}

	/// <summary>
	/// This handler and the next three forward straight to Hive SDK screens or the community URL,
	/// with no local state.
	/// </summary>
	public void OnClickHive()
	{
		HiveMain.Sns_ShowHome();
	}

	public void OnClickClause()
	{
		HiveMain.Social_Show();
	}

	public void OnClickCommunity()
	{
		ClientGlobalDefine.OpenCommunityUrl ();
	}

	public void OnClickAsk()
	{
		HiveMain.Sns_ShowInquiry();
	}

	public void OnChangeEffectSound()
	{
		// The effect volume follows the slider on every change.
		SoundManager.Instance.SetEffectVolume(effectVolumeSlider.value);
	}

	public void OnChangeBGMSound()
	{
		SoundManager.Instance.SetBGMVolume(bgmVolumeSlider.value);
	}

	public void OnClickPushNotify(GameObject obj)
	{

	}

	public void OnClickEndBattleNotify(GameObject obj)
	{

	}

	/// <summary>
	/// Despite its name, this one handler serves every option toggle: it reads the OptionTypeEnum
	/// on the clicked object and switches on its type. Objects without the component are ignored,
	/// and the sound and notify types fall through without action.
	/// </summary>
	public void OnClickGraphicsQuality(GameObject obj)
	{
		OptionTypeEnum option = obj.GetComponent<OptionTypeEnum>();
		if (option == null)
			return;

		switch (option.type_)
		{
			case OptionTypeEnum.OptionType.Sound_Effect:
				break;
			case OptionTypeEnum.OptionType.Sound_BGM:
				break;
			case OptionTypeEnum.OptionType.Notify_PushOn:
				break;
			case OptionTypeEnum.OptionType.Notify_PushOff:
				break;
			case OptionTypeEnum.OptionType.Notify_BattleEndOn:
				break;
			case OptionTypeEnum.OptionType.Notify_BattleEndOff:
				break;
			case OptionTypeEnum.OptionType.Graphic_Low:
				// The graphic and frame cases call a setter only when the choice differs from the
				// stored value.
				gqValue_ = OptionManager.GraphicQuality.LOW;
				if(gqValue_ != OptionManager.Instance.GetGraphicQuality()) {
					OptionManager.Instance.SetGraphicQuality(gqValue_);
				}

				break;
			case OptionTypeEnum.OptionType.Graphic_Medium:
				gqValue_ = OptionManager.GraphicQuality.MEDIUM;
				if(gqValue_ != OptionManager.Instance.GetGraphicQuality())
				{
					OptionManager.Instance.SetGraphicQuality(gqValue_);					
				}

				break;
			case OptionTypeEnum.OptionType.Graphic_High:
				gqValue_ = OptionManager.GraphicQuality.HIGH;
				if(gqValue_ != OptionManager.Instance.GetGraphicQuality())
				{
					OptionManager.Instance.SetGraphicQuality(gqValue_);					
				}

				break;
			case OptionTypeEnum.OptionType.Frame_Low:
				frameQuality = OptionManager.GraphicQuality.LOW;
				if(frameQuality != OptionManager.Instance.GetGraphicFrame())
				{
					OptionManager.Instance.SetGraphicFrame(frameQuality);
				}

				break;
			case OptionTypeEnum.OptionType.Frame_Medium:
				frameQuality = OptionManager.GraphicQuality.MEDIUM;
				if(frameQuality != OptionManager.Instance.GetGraphicFrame())
				{
					OptionManager.Instance.SetGraphicFrame(frameQuality);
				}

				break;
			case OptionTypeEnum.OptionType.Frame_High:
				frameQuality = OptionManager.GraphicQuality.HIGH;
				if(frameQuality != OptionManager.Instance.GetGraphicFrame())
				{
					OptionManager.Instance.SetGraphicFrame(frameQuality);
				}
				break;
			// The invite, sleep and vibration cases write the boolean straight through, without
			// comparing first.
			case OptionTypeEnum.OptionType.Option_RaidOn:
				OptionManager.Instance.SetRaidInviteAdmit(true);
				break;
			case OptionTypeEnum.OptionType.Option_RaidOff:
				OptionManager.Instance.SetRaidInviteAdmit(false);
				break;
			case OptionTypeEnum.OptionType.Option_ArenaOn:
				OptionManager.Instance.SetArenaInviteAdmit(true);
				break;
			case OptionTypeEnum.OptionType.Option_ArenaOff:
				OptionManager.Instance.SetArenaInviteAdmit(false);
				break;
			case OptionTypeEnum.OptionType.Option_SleepOn:
				OptionManager.Instance.SetSleepMode(true);
				break;
			case OptionTypeEnum.OptionType.Option_SleepOff:
				OptionManager.Instance.SetSleepMode(false);
				break;
			case OptionTypeEnum.OptionType.Option_VibrationOn:
				OptionManager.Instance.SetBattleEndVibration(true);
				break;
			case OptionTypeEnum.OptionType.Option_VibrationOff:
				OptionManager.Instance.SetBattleEndVibration(false);
				break;
			// Turning all push on or off also forces notice and ticket push to match, then
			// RefreshOption redraws those toggles. The single notice and ticket cases change only
			// their own setting, not the all-push flag.
			case OptionTypeEnum.OptionType.Push_AllOn:
				OptionManager.Instance.SetAllPush(true);
				OptionManager.Instance.SetNoticePush(true);
				OptionManager.SetTicketChargePush(true);
				RefreshOption();
				break;
			case OptionTypeEnum.OptionType.Push_AllOff:
				OptionManager.Instance.SetAllPush(false);
				OptionManager.Instance.SetNoticePush(false);
				OptionManager.SetTicketChargePush(false);
				RefreshOption();
				break;
			case OptionTypeEnum.OptionType.Push_NoticeOn:
				OptionManager.Instance.SetNoticePush(true);
				break;
			case OptionTypeEnum.OptionType.Push_NoticeOff:
				OptionManager.Instance.SetNoticePush(false);
				break;
			case OptionTypeEnum.OptionType.Push_TicketOn:
				OptionManager.SetTicketChargePush(true);
				break;
			case OptionTypeEnum.OptionType.Push_TicketOff:
				OptionManager.SetTicketChargePush(false);
				break;
		}
	}

	/// <summary>
	/// Shared by both child-popup flows: each click stores a new blur here, and the matching Open
	/// method reads it.
	/// </summary>
	UnityEngine.Texture _selfBlur;
	/// <summary>
	/// Same blur-then-open sequence as change account, used for the language popup; it is skipped
	/// when languagePopup_ is unassigned.
	/// </summary>
	public void OnClickLanguage() 
	{
		if (languagePopup_ == null)
			return;

		_selfBlur = BackgroundBlur.Instance.CreateBlurImage (21f, OpenSelectLanguage);

		Main.Instance.ShowWait ();
	}

	public void OpenSelectLanguage() 
	{
		Main.Instance.HideWait ();
		
		languagePopup_.OnOpenPopup (_selfBlur);
	}

	public void OnClickInitializeGame()
	{
	}

}

/// <summary>
/// Re-syncs the parent popup's options and account labels whenever this content object is enabled.
/// </summary>
public class AccountPopupContents : MonoBehaviour
{
	public AccountPopup parentPopup;

	void OnEnable()
	{
		if (parentPopup != null)
			StartCoroutine (RefreshInfo ());
	}

	IEnumerator RefreshInfo()
	{
		// Waits one frame before refreshing. parentPopup is not checked again here; the check in
		// OnEnable covers it.
		yield return null;

		parentPopup.RefreshOption ();
		parentPopup.RefreshAccount ();
	}
}
