using UnityEngine;
using System.Text;
using System.Security.Cryptography;

public class LoginPage : MonoBehaviour
{
	[SerializeField]	public UILabel lodingProgressLabel;

	[SerializeField]	public DownlodingProgress downlodingProgress;

	public GameObject debugInput;
	public GameObject hiveInput;
	public GameObject guestInputBtn;
	public UIInput inputID;
	public UILabel touchScreenLabel;
	public UIButton touchScreenButton;

	public GameObject titleObject;
	public GameObject titleObjectJP;

	public GameObject createNickName;
	public UIInput newNickname;

	public GameObject successNickName;
	public UILabel successNickNameLabel;

	public GameObject failedNickName;
	public UILabel failedNickNameLabel;
	public UILabel failedErrorLabel;

	public AudioClip titleBGM;

	public GameObject ParentNoticeObject;

	public enum PageState
	{
		None = 0,
		InputID,
		AssetBundlePatch,
		AssetBundleManagerAwake,
		AssetBundleManagerStart,
		UserPacketReceived,
		ServerLoadInfoDone,
		WaitingForUserInput,
		LoadToLobby,

		Max
	}

	private Main main = null;
	private AssetBundlePatcher assetBundlePatcher = null;
	private static PageState currentPageState = PageState.None;
	private PageState prevPageState = PageState.None;


	private void Awake()
	{


		if (Main._exceptionToLoginPage == null)
		{
			Main._exceptionToLoginPage = new GameObject();
			Main._exceptionToLoginPage.name = "ExceptionToLoginPage";
			Main._exceptionToLoginPage.AddComponent<ExceptionToLoginPage>();
		}

		if (NoticeManager.Instance == null){
			Instantiate(ParentNoticeObject);
		}

		this._buildVersion.text = string.Format("v {0}({1})", ClientVersion.GetCurViewVersion(), ClientVersion.GetBuildTime());
	}

	void AssetbundleMangerCheck()
	{
		if (AssetBundleManager.Instance.ShuttingDown == true) {
			bool first = false;
			if (HiveData._vid != 0)
			{
				first = true;
			}
			Bugsnag.Notify(new System.InvalidOperationException(string.Format("{0} : First - {1}, AssetBundleManager.Instance.ShuttingDown == true", "Min Error Test", first.ToString())));

			AssetBundleManager.Instance.ShuttingDown = false;
		}
	}

    void Start()
    {
		Main.Instance.HideWait();

		main = Main.Instance;

		prevPageState = PageState.None;
		currentPageState = PageState.InputID;

		AccountDataManager.Instance.openCreateNicknamePopupCallback = OpenCreateNickNamePopup;
		AccountDataManager.Instance.onLoginFailed = OnLoginFailed;
		AccountDataManager.Instance.onLoginSucceed = OnLoginSucceed;
		AccountDataManager.Instance.onMakeNicknameFailed = OnMakeNicknameFailed;

		Main.SetCurrentScene(SceneType.Login);

		// 언어별 타이틀
		if(ClientGlobalDefine.currentLanguage == TypeCOUNTRY.COUNTRY.JP) {
			this.titleObject.SetActive(false);
			this.titleObjectJP.SetActive(true);
		}
		else {
			this.titleObject.SetActive(true);
			this.titleObjectJP.SetActive(false);
		}
    }

	[SerializeField]
	public UILabel _buildVersion;
	[SerializeField]
	public GameObject _skipButton;

    void OnEnable()
    {
		_skipButton.SetActive (false);

		SoundManager.Instance.PlayBGM(this.titleBGM, true);
    }

	bool connectCheckStart_ = false;
	bool connectCheckOK_ = false;

    void Update()
    {
		if (connectCheckStart_)
		{
			connectCheckOK_ = Net.Instance.GameServerConnectionOK();
		}

		if (connectCheckOK_)
		{
			if(!Main.Instance.isReconnecting)
			{
				bool isGuest = (HiveData._state == HiveMgr.State.Play_GuestState) ? true : false;
				AccountDataManager.Instance.SendLoginReq(HiveData._vid, HiveData._sessionToken, isGuest);
			}

			connectCheckOK_ = false;
			connectCheckStart_ = false;
		}

		switch (currentPageState)
		{
			case PageState.InputID:
				// 자동 로그인 플래그 값이 true면 false로.
				if( CleanScene.autoLoginFlag ) {
					CleanScene.autoLoginFlag = false;
				}
				break;
			case PageState.AssetBundlePatch:
				UpdateAssetBundlePatch();
				break;
			case PageState.AssetBundleManagerAwake:
				AssetbundleMangerCheck();
				StartCoroutine(AssetBundleManager.Instance.Initialize(this.AssetBundleManagerStarted));
				currentPageState = PageState.AssetBundleManagerStart;
				break;
			case PageState.AssetBundleManagerStart:
				break;
			case PageState.UserPacketReceived:
				if(AccountDataManager.ackChecker.Count != 0)
				{

					return;
				}
				Main.Instance.HideWait();

				debugInput.SetActive(false);

				//EquipmentClass에서 필요한 항목을 미리 만들어 놓는다.
				ItemDataManager.Instance.AwakeEquipmentItemSetting();

				AccountDataManager.SendLoadInfoDone();

				currentPageState = PageState.ServerLoadInfoDone;
				break;
			case PageState.ServerLoadInfoDone:
				if(AccountDataManager.ackChecker.Count == 0)
				{
					CloseLoadInfoDone();
				}
				break;
			case PageState.LoadToLobby:
				currentPageState = PageState.None;

				// 획득 캐릭터가 없으면 로비에 보낼때 서버 측에서 에러남.
				if(AcquiredUnitList.Instance.GetList().Count != 0)
				{
					// 0 스테이지를 클리어 했는지 안했는지 확인하여 서사부터 클리어했는지 확인함
					if( StageManager.GetLastClearedStageUniqueID() == 0 ) {
						StageManager.CinematicName = "Tutorial_Battle_01";
						StageManager.CinematicType = CinematicType.Openning1;
						LoadingScreen.Instance.Show(LoadingType.Cinematic, true);
					}
					else {
						LoadingScreen.Instance.Show(LoadingType.Lobby, true);
					}
				}
				else{
					// 비정상 접속으로 판단하여 다시 로그인 페이지로 이동시킨다.
					Net.Instance.Disconnect();
				}
				break;
		}

#if UNITY_ANDROID
		if(downloaded)
		{
			if(Input.GetKeyUp(KeyCode.Escape))
			{
				// 팝업이 켜져 있으면 끕니다.
				if(Main.Instance.popupDialog.OnEscape())
					return;

				// 게임 종료 확인 팝업을 엽니다.
                Main.Instance.PopupDialogDefault(
                    PopupDialog.Type.TwoButton,
                    Localization.Get("Quit"),
                    Localization.Get("GameQuit"), null, null,
                    ClientGameDefine.ApplicationQuit,
                    null,
                    ClientGameDefine.IconType.None);
			}
		}
#endif
    }

	public void CloseLoadInfoDone()
	{
		currentPageState = PageState.WaitingForUserInput;

		if(ClientGlobalDefine.currentLanguage == TypeCOUNTRY.COUNTRY.JP) {
			this.titleObject.SetActive(false);
			this.titleObjectJP.SetActive(true);
		}
		else {
			this.titleObject.SetActive(true);
			this.titleObjectJP.SetActive(false);
		}
		
		touchScreenLabel.enabled = true;
		touchScreenButton.enabled = true;
	}

	public void TouchScreenToLoadLobby(){
		currentPageState = PageState.LoadToLobby;
	}

	public void OnInputComplete()
	{
		if (inputID.value.Length > 6)
		{
            Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), "Input ID MAX Length 6", null, null, null, null);

			return;
		}
		debugInput.SetActive(false);
		hiveInput.SetActive(false);

		if ( AccountDataManager.Instance.SendLoginData(HiveData._vid, HiveData._sessionToken) ) {
			connectCheckStart_ = true;
		}
	}

	public void OpenCreateNickNamePopup()
	{
		createNickName.SetActive(true);

		titleObject.SetActive(false);
		titleObjectJP.SetActive(false);
	}

	public void OnCloseCreateNickNamePopup()
	{
		createNickName.SetActive(false);

		// 타이틀 표시
		if(ClientGlobalDefine.currentLanguage == TypeCOUNTRY.COUNTRY.JP) {
			this.titleObject.SetActive(false);
			this.titleObjectJP.SetActive(true);
		}
		else {
			this.titleObject.SetActive(true);
			this.titleObjectJP.SetActive(false);
		}

		ClientGlobalDefine.gameServerConnected = 0;
		switch(HiveData._state){
		case HiveMgr.State.Invalid:
		case HiveMgr.State.Title_FirstRun:
			hiveInput.SetActive (true);
			break;
		case HiveMgr.State.Play_GuestState:
		case HiveMgr.State.Play_HiveState:
			this.OnInputComplete ();
			break;
		case HiveMgr.State.Title_LogoutState:
			hiveInput.SetActive (true);
			guestInputBtn.SetActive (false);
			break;
		}
	}

	public void OnConfirmNickName()
	{
		bool isNameSlotAuthor = GlobalLanguageUnicode.CheckUserName(ClientGlobalDefine.serverName, newNickname.value);
		
		if(isNameSlotAuthor)
		{
			string FDN = ProhibitedWords.IsContainsProhibitedWords(newNickname.value);
			if(FDN == string.Empty && !newNickname.value.Contains(" "))
			{
				createNickName.SetActive(false);
				successNickName.SetActive(true);
				successNickNameLabel.text = newNickname.value;
			}
			else
			{
				createNickName.SetActive(false);
				failedNickName.SetActive(true);
				if(FDN != string.Empty)
				{
					failedErrorLabel.text = Localization.Get("Login_CheckFDBNickName");
				}
				else
				{
					failedErrorLabel.text = Localization.Get("Login_CheckErrorNickName");
				}
				failedNickNameLabel.text = newNickname.value;
			}
		}
		else
		{
			createNickName.SetActive(false);
			failedNickName.SetActive(true);
			failedErrorLabel.text = Localization.Get("NickNameError");
			failedNickNameLabel.text = newNickname.value;
		}
	}

	public void OnSendConfirmNickName()
	{
		var isGuest = (HiveData._state == HiveMgr.State.Play_GuestState) ? true : false;
		AccountDataManager.Instance.SendMakeNickName(HiveData._vid, successNickNameLabel.text, isGuest);
		
		successNickName.SetActive(false);
	}

	public void OnCancleSendConfirmNickName()
	{
		successNickName.SetActive(false);
		OpenCreateNickNamePopup();
	}

	public void OnFailedNickName()
	{
		failedNickName.SetActive(false);
		OpenCreateNickNamePopup();
	}

	public void SaveUserInputData(string userID)
	{
		ClientGlobalDefine.id = userID;
		Main.Instance.SaveAccountInfo();
	}

	public string GetUserID()
	{
		return ClientGlobalDefine.id;
	}

	public string GetUserPassword()
	{
		return PlayerPrefs.GetString("UserPassword");
	}

	public static PageState GetCurrentState()
	{
		return currentPageState;
	}

	public static void ConfirmDownLoad()
	{
		currentPageState = PageState.AssetBundlePatch;
	}

	void OnStartAssetBundlePatch()
	{
		lodingProgressLabel.gameObject.SetActive(false);

		downlodingProgress.downloadingDescLabel.text = Localization.Get("msg_DownloadResource");

		downlodingProgress.gameObject.SetActive(true);
	}

	void OnStartAssetBundleUnPack()
	{
		lodingProgressLabel.gameObject.SetActive(false);

		this.assetBundlePatcher.ChangeUnZip();

		downlodingProgress.downloadingDescLabel.text = Localization.Get("msg_UnpackResource");

		downlodingProgress.gameObject.SetActive(true);
	}


	void UpdateAssetBundlePatch()
	{
		if (currentPageState != prevPageState)
		{
			prevPageState = currentPageState;
			
			assetBundlePatcher = Main.Instance.gameObject.GetComponent<AssetBundlePatcher>();
		}
		if (assetBundlePatcher == null) {
			
			Debug.LogError("AddComponent AssetBundlePatcher Fail!");
			
			return;
		}
		if (lodingProgressLabel == null)
		{
			return;
		}

		switch (assetBundlePatcher.progressState)
		{
			case AssetBundlePatcher.ProgressState.CompareCheckSum:
				lodingProgressLabel.gameObject.SetActive(true);
				lodingProgressLabel.text = Localization.Get("msg_CheckResource");
				break;
			case AssetBundlePatcher.ProgressState.Download:
				if(!downlodingProgress.gameObject.activeSelf)
				{
					OnStartAssetBundlePatch();
				}

				UpdateProgressValue(downlodingProgress.fileProgress, assetBundlePatcher.GetFileProgress());
				UpdateProgressValue(downlodingProgress.totalProgress, assetBundlePatcher.GetTotalProgress() * 0.01f);

				downlodingProgress.fileCountLabel.text = string.Format("{0}/{1}", assetBundlePatcher.GetDownloadCount(), assetBundlePatcher.GetTotalCount());
				break;
			case AssetBundlePatcher.ProgressState.UnPack:
				if(assetBundlePatcher.GetChangeUnZip())
				{
					OnStartAssetBundleUnPack();
				}
				UpdateProgressValue(downlodingProgress.fileProgress, assetBundlePatcher.GetFileProgress() * 0.01f);
				UpdateProgressValue(downlodingProgress.totalProgress, assetBundlePatcher.GetTotalProgress() * 0.01f);

				downlodingProgress.fileCountLabel.text = string.Format("{0}/{1}", assetBundlePatcher.GetUnPackCount(), assetBundlePatcher.GetUnPackTotalCount());
				break;
			case AssetBundlePatcher.ProgressState.Complete:
				lodingProgressLabel.text = Localization.Get("msg_DownloadComplete");

				currentPageState = PageState.AssetBundleManagerAwake;
				
				assetBundlePatcher.progressState = AssetBundlePatcher.ProgressState.End;
				break;
			case AssetBundlePatcher.ProgressState.Fail:
				lodingProgressLabel.gameObject.SetActive(true);
				lodingProgressLabel.text = Localization.Get("msg_DownloadFail");
				currentPageState = PageState.None;
				break;
		}
	}
	
	void UpdateProgressValue(UISlider _slider, float _value)
	{
		if (_slider == null)
		{
			return;
		}
		
		float oldValue = _slider.value;
		if (_value <= oldValue || _value > 0.90f)
		{
			_slider.value = _value;
		}
		else
		{
			_slider.value = Mathf.SmoothStep(_slider.value, _value, Time.deltaTime * 25f);
		}
	}
	
	
	bool AssetBundleManagerStarted(UnityEngine.Object obj, string abName)
	{
		TDB sTDB = TDB.Instance;
		
		if ((!sTDB.IsLoaded()) && (!sTDB.IsLoading()))
		{
			StartCoroutine(sTDB.DownloadTDB(TDBLoadFunc));
		}
		
		return true;
	}
	
	void TDBLoadFunc(bool result)
	{
		if(result == true)
		{
			ClientTableDataBaseDefine.AccountExp.CreateData();

			currentPageState = PageState.InputID;

			if(!this.downlodingProgress.gameObject.activeSelf)
			{
				this._skipButton.SetActive(false);
				this.EndDownloadData();
			}
			// 다운로드를 완료한 경우
			else
			{
				this.downlodingProgress.fileCountLabel.text = string.Empty;
				this.downlodingProgress.fileProgress.value = 1f;
				this.downlodingProgress.totalProgress.value = 1f;
				this.downlodingProgress.downloadingDescLabel.text = string.Empty;
				this.downlodingProgress.downloadingEndLabel.SetActive(true);

				this._skipButton.SetActive(true);
			}
		}
	}

	public bool downloaded = false;

	public void EndDownloadData()
	{
		downloaded = true;
		_skipButton.SetActive(false);
		this.downlodingProgress.gameObject.SetActive(false);

		StorePreloadManager.Instance.InitBanner();

		switch(HiveData._state){
		case HiveMgr.State.Invalid:
		case HiveMgr.State.Title_FirstRun:
			hiveInput.SetActive (true);
			break;
		case HiveMgr.State.Play_GuestState:
		case HiveMgr.State.Play_HiveState:
			this.OnInputComplete ();
			break;
		case HiveMgr.State.Title_LogoutState:
			hiveInput.SetActive (true);
			guestInputBtn.SetActive (false);
			break;
		}
	}
	
	void LoadEffectAssetBundle()
	{
		if (currentPageState != prevPageState)
		{
			prevPageState = currentPageState;
		}
		currentPageState = (PageState)((int)currentPageState + 1);
		currentPageState = PageState.InputID;


		this.downlodingProgress.gameObject.SetActive(false);


		switch(HiveData._state){
		case HiveMgr.State.Invalid:
		case HiveMgr.State.Title_FirstRun:
			hiveInput.SetActive (true);
			break;
		case HiveMgr.State.Play_GuestState:
		case HiveMgr.State.Play_HiveState:
			this.OnInputComplete ();
			break;
		case HiveMgr.State.Title_LogoutState:
			hiveInput.SetActive (true);
			guestInputBtn.SetActive (false);
			break;
		}
	}

	public void ShowInputID() {
		
	}

	public void HideInputID() {
		
	}

	public void ShowHiveGuestLogin()
	{
		HiveMgr._hiveInitResultCb = HiveLoginResultCb;
		HiveMgr.SnsGuestLogin ();
	}

	public void ShowHiveLogin()
	{
		HiveMgr._hiveInitResultCb = HiveLoginResultCb;
		HiveMgr.SnsHiveLogin ();
	}

	void HiveLoginResultCb()
	{
		HiveMgr.GetUserInfo (string.Empty, null);


		OnInputComplete ();
	}

	void OnDestroy()
	{
		if (!AccountDataManager.isShuttingDown)
		{
			AccountDataManager.Instance.openCreateNicknamePopupCallback = null;
			AccountDataManager.Instance.onLoginFailed = null;
			AccountDataManager.Instance.onLoginSucceed = null;
			AccountDataManager.Instance.onMakeNicknameFailed = null;
		}
	}
	
	public void OnLoginFailed()
	{
		Application.Quit();
	}

	public void OnLoginSucceed()
	{
		// 서버에서 받아야할 패킷을 확인하여 로그인 완료.
		currentPageState = PageState.UserPacketReceived;
	}

	public void OnMakeNicknameFailed(string errorTextKey)
	{
        this.failedNickName.SetActive(true);
        this.failedNickNameLabel.text = newNickname.value;
        this.failedErrorLabel.text = Localization.Get(errorTextKey);
	}
}
