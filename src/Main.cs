/*
 * Boots the game client and then acts as its shared hub for waiting, popups, reconnection and
 * logout. Awake runs Init once, which sets up language, the popup, the wait icon, the tap effect
 * and the manager singletons, then activates the first server check. Update runs that check to its
 * end, then starts HiveMgr initialisation; the callback starts the asset bundle checksum load.
 * After that, Update pumps the network each frame and handles the back key. Static fields hold the
 * current scene, the asset bundle loading type and a pending reconnect check that Update polls.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Main : ISingletonDontDestroy<Main>
{
	public PopupDialog popupDialog;
	public GameObject waitIcon;
    public GameObject tapEffect;

    public bool IsLoaded = false;
    public bool isReconnecting = false;

	/// <summary>
	/// Full-screen collider added to the UI_PopupCamera object; while enabled it absorbs touches,
	/// and Update also treats it as a reason to ignore Escape.
	/// </summary>
	private BoxCollider2D _touchBlockBox = null;
    /// <summary>
    /// When true, Escape is ignored in Update; only SetBlockBackKey changes it here.
    /// </summary>
    public bool IsBlockBackKey = false;

	protected static ABLoadingType currentABType = ABLoadingType.None;
	protected static SceneType currentScene = SceneType.Login;
    public static GameObject _exceptionToLoginPage = null;
    
    public static void SetCurrentABType(ABLoadingType _type)        { currentABType = _type; }
    public static ABLoadingType CurrentABType                       { get { return currentABType; } }

    /// <summary>
    /// Each scene change searches again for the popup camera, which may belong to the new scene.
    /// CreateTouchBlock always leaves the collider disabled, so a touch block never carries over a
    /// scene change.
    /// </summary>
    public static void SetCurrentScene(SceneType _type)             { currentScene = _type; if (ISingletonDontDestroy<Main>.Instance != null) ISingletonDontDestroy<Main>.Instance.CreateTouchBlock(); }
    public static SceneType CurrentScene                            { get { return currentScene; } }

    /// <summary>
    /// Drives the first server check from Update; set to null once it ends, so that branch runs
    /// only once per Main instance.
    /// </summary>
    private FirstServerCheckMgr _firstServerCheckMgr = new FirstServerCheckMgr();
	/// <summary>
	/// Escape handling relies on this. While the wait icon is shown, the back key does nothing.
	/// </summary>
	public bool IsWait()			{ return waitIcon.activeSelf; }

    /// <summary>
    /// Both logout paths reset this to false.
    /// </summary>
    public static bool _stopPopup = false;

	#region Function
	void Awake()
	{
		// SetTouchBlock(false) also creates the collider if the popup camera exists, so the
		// blocker starts in a known disabled state.
		SetBlockBackKey(false);
		SetTouchBlock(false);
		// 딜리트 시점이 다름 보장이 안됨 이곳에서 게임 초기화를 처리합니다.
		HiveData._deviceName = SystemInfo.deviceModel;
		// Clears Unity's asset bundle cache every time Main awakes.
		Caching.CleanCache ();

		Init();
        Application.targetFrameRate = 0;

        // The original screen size is stored before UpdateResolution calls OptionManager.Init, so
        // Init can read it.
        ISingletonDontDestroy<OptionManager>.Instance.originWidth  = Screen.width;
		ISingletonDontDestroy<OptionManager>.Instance.originHeight = Screen.height;

		UpdateResolution();

        isReconnecting = false;

        // These are reset after Init, so any scene or loading type set during Init is overwritten
        // back to Login and None.
        currentABType = ABLoadingType.None;
        currentScene = SceneType.Login;
	}

    void Start()
    {
        // Runs in Start, after Awake's Init has created the Net object used here.
        InitializeNetwork();

		if (ClientGlobalDefine.clientOnly) {
			CreateTouchBlock();
		}
	}
	
	/// <summary>
	/// Looks for a camera named exactly UI_PopupCamera and reuses its BoxCollider2D, adding one
	/// only if absent. The size is twice the screen in each axis, for example 2160 by 3840 on a
	/// 1080 by 1920 screen. If no such camera exists, _touchBlockBox keeps its previous value.
	/// </summary>
	public void CreateTouchBlock()
	{
        Camera[] _cams = Camera.allCameras;
        for (int i = 0; i < _cams.Length; ++i)
        {
            if (_cams[i].name == "UI_PopupCamera")
            {
                _touchBlockBox = _cams[i].gameObject.GetComponent<BoxCollider2D>();
                if (_touchBlockBox == null)
                {
                    _touchBlockBox = _cams[i].gameObject.AddComponent<BoxCollider2D>();
                    _touchBlockBox.size = new Vector2((Screen.width * 2), (Screen.height * 2));
                }
                break;
            }
        }

        if (_touchBlockBox != null)
        {
            _touchBlockBox.enabled = false;
        }
    }

    /// <summary>
    /// Creates the blocker on demand. If no popup camera exists, the call has no effect.
    /// </summary>
    public void SetTouchBlock(bool flag)
    {
        if (_touchBlockBox == null)
        {
            CreateTouchBlock();
        }

        if (_touchBlockBox != null)
        {
            _touchBlockBox.enabled = flag;
        }
    }

    public void SetBlockBackKey(bool flag)
    {
        IsBlockBackKey = flag;
    }
    
    private static RoutineCheckModule _routineCheckModule = null;

	/// <summary>
	/// The branches are checked in priority order and each returns early. While a reconnect check
	/// is pending, nothing else runs, including Net.Instance.Update and back-key handling. The same
	/// holds for the finishing of a reconnect and for the first server check.
	/// </summary>
	void Update()
    {
        if(_routineCheckModule != null)
        {
            // Once the routine check reports its end, the account manager reconnects and the
            // helper component is removed, so this branch stops gating Update.
            if( _routineCheckModule.IsEnd() )
            {
                ISingletonDontDestroy<AccountDataManager>.Instance.Reconnect();
                Destroy(_routineCheckModule);
                _routineCheckModule = null;
            }
            return;
        }

        // The reconnect is treated as finished only once no acknowledgements are outstanding in
        // ackChecker. Equipment is then set up again and load-done is sent, exactly once, because
        // the flag is cleared first.
        if (isReconnecting && AccountDataManager.ackChecker.Count == 0)
        {
            isReconnecting = false;
            ISingletonDontDestroy<ItemDataManager>.Instance.AwakeEquipmentItemSetting();
            AccountDataManager.SendLoadInfoDone();
            return;
        }

		if(null != _firstServerCheckMgr && _firstServerCheckMgr.IsActivate () )
		{
			_firstServerCheckMgr.Update();
			if(_firstServerCheckMgr.IsEnd ())
			{
				// The callback is assigned before HiveMgr.Init, so it is in place when
				// initialisation reports back. The wait icon stays up until HiveInitResultCb hides
				// it.
				HiveMgr._hiveInitResultCb = HiveInitResultCb;
				ISingletonDontDestroy<Main>.Instance.ShowWait();                
				HiveMgr.Init();
               
				_firstServerCheckMgr = null;
			}
			return;
		}

		Net.Instance.Update ();

        // The Insert key drops the network connection on demand.
        if (Input.GetKeyUp(KeyCode.Insert))
        {
            Net.Instance.Disconnect();
        }
        
        // Escape is ignored while waiting, while back is blocked, while the touch blocker is on,
        // and on the Login scene. Otherwise the open popup gets first chance outside battle, and
        // the chat overlay gets first chance in battle.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
			if (IsWait ()) {
				return;
			}

            if (IsBlockBackKey)
            {
                return;
            }
            if (_touchBlockBox != null && _touchBlockBox.enabled)
            {
                return;
            }
            if (CurrentScene == SceneType.Login)
            {
                return;
            }
			if (BattleController.Instance == null) {
				// OnEscape returning true means the popup consumed the key. Only otherwise does
				// the lobby's resource menu go back.
				if (popupDialog.OnEscape ()) {
					return;
				}
				if (LobbyPage.Instance != null) {
					ResourceMenu.Instance.OnClickBackButton ();
				}
			} else {
				if (ChatManager._instance != null && ChatManager._instance.gameObject.activeInHierarchy)
				{
					ChatManager._instance.gameObject.SetActive(false);
					if(BattleUI.Instance)
					{
						BattleUI.Instance.dontTouch.SetActive(false);
					}
					return;
				}

				// In battle, Escape leaves for the lobby once the battle has finished. Before
				// that, it toggles the pause menu open or closed.
				if(BattleUI.Instance)
				{
					if(BattleController.Phase == BattlePhase.BattleFinish)
					{
						BattleUI.Instance.OnClickToLobby();
					}
					else
					{
						if(BattleUI.Instance.pauseMenu.activeSelf == false)
						{
							BattleUI.Instance.OnClickPauseButton();
						}
						else
						{
							BattleUI.Instance.OnClickClosePauseMenu();
						}
					}
				}
			}
        }
    }

    private static void ChangeLanguage(TypeCOUNTRY.COUNTRY type)
    {
    }

    private void UpdateResolution()
    {
        ISingletonDontDestroy<OptionManager>.Instance.Init();
    }

    private void OnApplicationQuit()
    {
        if (Net.Instance != null) {
            Net.Instance.ForceDisconnect(true);
        }
    }

    /// <summary>
    /// Destroys the popup component and the wait and tap objects this instance made, then releases
    /// the network.
    /// </summary>
    protected override void OnDestroy()
    {
        DestroyPopupDialog();
        DestroyWaitIcon();
        DestroyTapEffect();

        if (Net.Instance != null) {
            Net.Instance.Release();
        }
    }

    public void DestroyPopupDialog()
    {
        if (this.popupDialog)
        {
            Destroy(this.popupDialog);
            this.popupDialog = null;
        }
    }

    public void DestroyWaitIcon()
    {
        if (this.waitIcon)
        {
            Destroy(this.waitIcon);
            this.waitIcon = null;
        }
    }

    public void DestroyTapEffect()
    {
        if (this.tapEffect)
        {
            Destroy(this.tapEffect);
            this.tapEffect = null;
        }
    }

    #endregion

    #region INIT FUNCTION
    /// <summary>
    /// IsLoaded makes this run only once, even if called again. The order matters: localisation is
    /// set before the popup and font are used, options load before the manager singletons
    /// initialise, and the first server check is activated last. Update then drives that check.
    /// </summary>
    public void Init()
	{
        if (IsLoaded == true)
            return;

        IsLoaded = true;

		// init time scale
		Time.timeScale = 1.0f;

		// The stored sleep mode is read and written straight back, so whatever SetSleepMode
		// applies takes effect at start-up.
		bool onSleepMode = ISingletonDontDestroy<OptionManager>.Instance.GetSleepMode();
		ISingletonDontDestroy<OptionManager>.Instance.SetSleepMode(onSleepMode);

		ProhibitedWords.CreateFilterData();

		Net net = new Net();
		InitializeLocalize();
		InitializePopupDialog();
		InitializeWaitIcon();
        InitializeTapEffect();

		ISingletonDontDestroy<OptionManager>.Instance.LoadOption();

        ISingletonDontDestroy<AccountDataManager>.Instance.Init();
        ISingletonDontDestroy<StageManager>.Instance.Init();
		ISingletonDontDestroy<UnitDeckManager>.Instance.Init();
		ISingletonDontDestroy<ArenaManager>.Instance.Init();
        ISingletonDontDestroy<RaidManager>.Instance.Init();
        ISingletonDontDestroy<LaboratoryManager>.Instance.Init();
        
        ISingletonWithPrefab<ShaderManager>.Instance.Init();

        ISingletonDontDestroy<ContentsManager>.Instance.Init();
        ISingletonDontDestroy<ScenarioManager>.Instance.Init();
        ISingletonDontDestroy<AchievementPopupManager>.Instance.Init();

        ISingletonDontDestroy<GlobalChattingManager>.Instance.Init();
        ISingletonDontDestroy<FriendManager>.Instance.Init();
        ISingletonDontDestroy<MailSystemManager>.Instance.Init();
        ISingletonDontDestroy<StorePreloadManager>.Instance.Init();
        ISingletonDontDestroy<AccountKeyManager>.Instance.Init();

        _firstServerCheckMgr.Init( gameObject );
		_firstServerCheckMgr.Activate ();

		// The wait icon is shown while the first server check runs. Because it is visible, Escape
		// is ignored during this time.
		ISingletonDontDestroy<Main>.Instance.ShowWait();
	}

    /// <summary>
    /// Called when HiveMgr initialisation finishes. It hides the wait icon, clears local pushes,
    /// and attaches an AssetBundlePatcher. That patcher then loads the md5.csv checksum file from
    /// the download folder.
    /// </summary>
    private void HiveInitResultCb()
    {
        ISingletonDontDestroy<Main>.Instance.HideWait();

        ISingletonDontDestroy<OptionManager>.Instance.UnregistAllLocalPush();

        gameObject.AddComponent<AssetBundlePatcher>();

        string clientAbChecksum = ClientGlobalDefine.GetAssetBundlePathToDownloading() + "/md5.csv";
        AssetBundlePatcher  _abpatcher = GetComponent<AssetBundlePatcher>();
        
		_abpatcher.LoadClientChecksum(clientAbChecksum);
    }

    /// <summary>
    /// A language saved in PlayerPrefs wins. Otherwise the first 14 COUNTRY values are scanned in
    /// index order. For each index, an exact match with the upper-cased device language is tested
    /// first, then whether the name contains the country code. The loop stops at the first index
    /// that passes either test. For example, if index 2's name contains the country and index 5
    /// equals the language, index 2 is chosen. The result is saved, so the scan happens only on
    /// first run.
    /// </summary>
    public void InitializeLocalize()
    {
        if (PlayerPrefs.HasKey("CurrentLanguage") == true)
        {
			ClientGlobalDefine.currentLanguage = (TypeCOUNTRY.COUNTRY)PlayerPrefs.GetInt("CurrentLanguage");
        }
        else
        {
            string language = ClientGlobalDefine._appInfo.getLanguage().ToUpper();
            string country = ClientGlobalDefine._appInfo.getCountry().ToUpper();

            // If no index matches, currentLanguage keeps its prior value, and that value is what
            // gets saved.
            for (int i = 0; i < 14; ++i)
            {
				if (((TypeCOUNTRY.COUNTRY)i).ToString() == language)
                {
                    ClientGlobalDefine.currentLanguage = (TypeCOUNTRY.COUNTRY)i;
                    break;
                }

				if (((TypeCOUNTRY.COUNTRY)i).ToString().Contains(country))
                {
					ClientGlobalDefine.currentLanguage = (TypeCOUNTRY.COUNTRY)i;
                    break;
                }
            }

            PlayerPrefs.SetInt("CurrentLanguage", (int)ClientGlobalDefine.currentLanguage);
        }

        Debug.Log("CurrentLanguage : " + ClientGlobalDefine._appInfo.getLanguage().ToUpper());
        Debug.Log("CurrentCountryLanguage : " + ClientGlobalDefine._appInfo.getCountry().ToUpper());

		// Localization and the font both follow currentLanguage, so the font is reloaded here
		// after the language is decided.
		Localization.language = ClientGlobalDefine.currentLanguage.ToString();
        LoadLanguageFont();
    }

    public static Font fontLocalized = null;
    public void LoadLanguageFont()
    {
        // languageFont is indexed by the enum's integer value, so it needs an entry for every
        // language that can be selected.
        fontLocalized = (Font)Resources.Load("UI/Font/" + ClientGlobalDefine.languageFont[(int)ClientGlobalDefine.currentLanguage]);
    }

    public void InitializeNetwork()
    {
		// The connect callback is registered before Net.Init, so a connection made during Init
		// still reaches RecvConnectGameServer.
		Net.Instance.ConnectCallBack(RecvConnectGameServer);
        Net.Instance.DoneLoadChapter = true;
        Net.Instance.Init(this);
    }

    /// <summary>
    /// In battle, the battle is ended through its controller. Elsewhere, the shared back button is
    /// clicked. If the relevant instance is absent, nothing happens.
    /// </summary>
    public void ReturnToLobby()
    {
        if (StageManager.Mode == SceneMode.BattleInGame)
        {
            if (BattleController.Instance != null)
            {
                BattleController.Instance.OnBattleSceneEnd();
            }
        }
        else
        {
            if (GoBackButton.Instance != null)
            {
                GoBackButton.Instance.DoClick();
            }
        }
    }

    public void GoBack()
    {
        if (GoBackButton.Instance != null)
        {
            GoBackButton.Instance.DoClickNoDelay();
        }
    }

    /// <summary>
    /// Shows a one-button popup whose button quits the application.
    /// </summary>
    public void FailServerConnected()
    {
		ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "Server", Localization.Get("FailConnectServer"), new ClientGlobalDefine.OnEvent(ClientGameDefine.ApplicationQuit), null, null, null);
    }

    /// <summary>
    /// An arena battle ends in Logout when the popup closes, and any other battle reconnects
    /// instead. Both use the popup's end callback. Outside battle, the player chooses between quit
    /// as the first button and reconnect as the second.
    /// </summary>
    public void DisconncetServer()
	{
        if (StageManager.Mode == SceneMode.BattleInGame)
        {
			if (StageManager.BattleType == ClientGameDefine.BattleType.Arena)
			{
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "Server", Localization.Get("msg_RetryConnectServer"), null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, Logout);
			}
			else
			{
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, "Server", Localization.Get("msg_RetryConnectServer"), null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, Reconnect);
			}
        }
        else
        {
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, "Server", Localization.Get("msg_RetryConnectServer"), new ClientGlobalDefine.OnEvent(ClientGameDefine.ApplicationQuit), null, new ClientGlobalDefine.OnEvent(Reconnect), null);
        }
    }

    /// <summary>
    /// Disconnects, then adds a RoutineCheckModule. Update then holds off all other work until that
    /// module ends, and then calls AccountDataManager.Reconnect. An arena hero selection is moved
    /// to the ranking battle page.
    /// </summary>
    public void Reconnect()
	{
        if(null != Net.Instance )
        {
		    Net.Instance.Disconnect();
        }
		
        _routineCheckModule = gameObject.AddComponent<RoutineCheckModule>();
		_routineCheckModule.StartRoutineCheck();

		if ( UIPageManager.IsCurrentPage ( "ArenaHeroSelectPage" ) )
		{
			UIPageManager.SetPage ( "ArenaRankingBattlePage" );
		}
    }

    /// <summary>
    /// Acts only during a reconnect. It clears cached unit, item and material data so the fresh
    /// login reply is not merged with stale lists. It then logs in again with the stored vid and
    /// session token.
    /// </summary>
    public void RecvConnectGameServer()
    {
        if (isReconnecting)
        {
            ISingletonDontDestroy<AcquiredUnitList>.Instance.ClearData();
            ISingletonDontDestroy<ItemDataManager>.Instance.ClearData();
            ISingletonDontDestroy<ItemDataMaterialManager>.Instance.ClearData();

            // The guest flag is true only when the HiveMgr state is Play_GuestState.
            bool isGuest = HiveData._state == HiveMgr.State.Play_GuestState ? true : false;
            ISingletonDontDestroy<AccountDataManager>.Instance.SendLoginReq(HiveData._vid, HiveData._sessionToken, isGuest);
        }
    }

    /// <summary>
    /// Starts the download only when the table data is neither loaded nor loading, so repeated
    /// calls do not start parallel downloads.
    /// </summary>
    public void InitializeTDB()
    {
        TDB _tdb = ISingletonDontDestroy<TDB>.Instance;

        if (_tdb.IsLoaded() == false && _tdb.IsLoading() == false)
        {
            StartCoroutine(_tdb.DownloadTDB(TDBFunc));
        }
    }
    
    /// <summary>
    /// Called with the download result. It sets up store banners and builds the account experience
    /// table from the loaded data.
    /// </summary>
    private void TDBFunc(bool result)
    {
        ISingletonDontDestroy<StorePreloadManager>.Instance.InitBanner();

        ClientTableDataBaseDefine.AccountExp.CreateData();
    }

    public void InitializePopupDialog()
    {
        // The prefab is loaded from Resources. If it is missing, popupDialog stays unchanged and
        // every popup call below does nothing.
        GameObject objPopupDialog = (GameObject)Resources.Load("UI/PopupDialog");

        if (objPopupDialog != null)
        {
            GameObject objPopup = null;
            objPopup = (GameObject)ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(objPopupDialog);
            popupDialog = objPopup.GetComponent<PopupDialog>();
        }
    }

    public void InitializeWaitIcon()
    {
        if (waitIcon == null)
        {
            GameObject objWaitIcon = (GameObject)Resources.Load("UI/WaitIcon");

            if (objWaitIcon != null)
            {
                // The wait icon is kept across scene loads and hidden at once, so IsWait starts
                // false.
                waitIcon = (GameObject)ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(objWaitIcon);
                DontDestroyOnLoad(waitIcon);
                HideWait();
            }
        }
    }

    public void InitializeTapEffect()
    {
        if (tapEffect == null)
        {
            GameObject objTapEffect = (GameObject)Resources.Load("UI/TapEffect");

            if (objTapEffect != null)
            {
                // Created at the prefab's own position with no rotation, and kept across scene
                // loads.
                tapEffect = (GameObject)ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(objTapEffect, objTapEffect.transform.position, Quaternion.identity);
                DontDestroyOnLoad(tapEffect);
            }
        }
    }
    #endregion

    #region FUNCTION
    /// <summary>
    /// Holds the Time.time value at which the wait icon was last shown.
    /// </summary>
    private float sendPacketTime = 0.0f;

    /// <summary>
    /// In client-only mode this returns before anything changes, so the icon is never shown and
    /// IsWait stays false. Otherwise it also raises the battle's dontTouch overlay.
    /// </summary>
    public void ShowWait()
    {
		if (ClientGlobalDefine.clientOnly) {
			return;
		}

        if (waitIcon)
        {
            waitIcon.SetActive(true);
        }

        sendPacketTime = Time.time;

        if (BattleUI.Instance && BattleUI.Instance.dontTouch)
        {
            BattleUI.Instance.dontTouch.SetActive(true);
        }
    }

    public void HideWait()
    {
        if (waitIcon)
        {
            waitIcon.SetActive(false);
        }

        if (BattleUI.Instance && BattleUI.Instance.dontTouch)
        {
            BattleUI.Instance.dontTouch.SetActive(false);
        }
    }

    public void QuitApplication()
    {
        Application.Quit();
    }
    #endregion

    #region POPUP
    public void HidePopupDialog()
    {
        if (popupDialog != null)
        {
            popupDialog.Hide();
        }
    }

    /// <summary>
    /// Reports the dialog component's enabled flag, which is not necessarily whether it is visible.
    /// </summary>
    public bool IsPopupDialog()
    {
        if (popupDialog != null)
        {
            return popupDialog.enabled;
        }
        return false;
    }

	/// <summary>
	/// The extra description is always empty here. This is the only wrapper that passes an end
	/// callback through to the dialog.
	/// </summary>
	public void PopupDialogDefault( PopupDialog.Type _type, string _title, string _description,
									ClientGlobalDefine.OnEvent _event1stButton = null, string _1stButtonText = null,
									ClientGlobalDefine.OnEvent _event2ndButton = null, string _2ndButtonText = null,
									ClientGameDefine.IconType _iconType = ClientGameDefine.IconType.None, int _iconID = 0, string _iconText = "",
                                    PopupDialog.EndCallback callBack = null)
    {
        if (popupDialog != null)
        {
            popupDialog.ShowDefault(_type, _title, _description, string.Empty, _event1stButton, _1stButtonText, _event2ndButton, _2ndButtonText, _iconType, _iconID, _iconText, callBack);
        }
    }

    public void PopupDialogExtra(PopupDialog.Type _type, string _title, string _description, string _extraDescription,
									ClientGlobalDefine.OnEvent _event1stButton = null, string _1stButtonText = null,
									ClientGlobalDefine.OnEvent _event2ndButton = null, string _2ndButtonText = null,
									ClientGameDefine.IconType _iconType = ClientGameDefine.IconType.None, int _iconID = 0, string _iconText = "")
    {
        if (popupDialog != null)
        {
			popupDialog.ShowDefault(_type, _title, _description, _extraDescription, _event1stButton, _1stButtonText, _event2ndButton, _2ndButtonText, _iconType, _iconID, _iconText);
        }
    }

	/// <summary>
	/// Every text argument is a localisation key. A null key becomes an empty string instead of
	/// being looked up.
	/// </summary>
	public void PopupDefaultWithLocal(	PopupDialog.Type _type, string _title, string _description,
										ClientGlobalDefine.OnEvent _event1stButton = null, string _1stButtonText = null,
										ClientGlobalDefine.OnEvent _event2ndButton = null, string _2ndButtonText = null,
										ClientGameDefine.IconType _iconType = ClientGameDefine.IconType.None, int _iconID = 0, string _iconText = "")
	{
        string _title_loc = string.Empty;
        string _description_loc = string.Empty;
        string _1stButtonText_loc = string.Empty;
        string _2ndButtonText_loc = string.Empty;
        string _iconText_loc = string.Empty;
        
        if (_title != null) { _title_loc = Localization.Get(_title); }
        if (_description != null) { _description_loc = Localization.Get(_description); }
        if (_1stButtonText != null) { _1stButtonText_loc = Localization.Get(_1stButtonText); }
        if (_2ndButtonText != null) { _2ndButtonText_loc = Localization.Get(_2ndButtonText); }
        if (_iconText != null) { _iconText_loc = Localization.Get(_iconText); }

        if (popupDialog != null)
        {
			popupDialog.ShowDefault(_type, _title_loc, _description_loc, string.Empty, _event1stButton, _1stButtonText_loc, _event2ndButton, _2ndButtonText_loc, _iconType, _iconID, _iconText_loc);
        }
    }

	/// <summary>
	/// The account file lives in the asset bundle download folder. If the file is missing or its id
	/// is empty, the file is rewritten from the current id. A stored id is adopted only when no id
	/// is set yet, so an id already in memory takes precedence.
	/// </summary>
	private void LoadAccountInfo()
	{
		string xmlPath = ClientGlobalDefine.GetAssetBundlePathToDownloading() + "/AccountInfo.xml";
		if (System.IO.File.Exists(xmlPath) == false)
		{
			CreateAccountInfoFile(xmlPath);
		}
		else
		{
			XML_AccountInfo xml = XmlLoader.LoadXml<XML_AccountInfo>(xmlPath);
			if (xml == null || xml._id == string.Empty)
			{
				CreateAccountInfoFile(xmlPath);
			}
			else if (ClientGlobalDefine.id == string.Empty)
			{
				ClientGlobalDefine.id = xml._id;
			}
		}
	}

	public void SaveAccountInfo()
	{
		string xmlPath = ClientGlobalDefine.GetAssetBundlePathToDownloading() + "/AccountInfo.xml";
		CreateAccountInfoFile(xmlPath);
	}

	/// <summary>
	/// Overwrites the file with only the current id.
	/// </summary>
	private void CreateAccountInfoFile(string filePath)
	{
		XML_AccountInfo xml = new XML_AccountInfo();
		xml._id = ClientGlobalDefine.id;

		XmlLoader.WriteXml<XML_AccountInfo>(filePath, xml);
	}
    #endregion
	
	/// <summary>
	/// Identical to HiveLogout except that CleanScene.LogOutFlag is false. Coroutines and invokes
	/// are stopped on every active MonoBehaviour before anything is disabled. Then the scene roots
	/// and the persistent singleton children are deactivated, and the Clean scene loads.
	/// </summary>
	public void Logout()
	{
		CleanScene.LogOutFlag = false;
		_stopPopup = false;

		var updates = FindObjectsOfType<MonoBehaviour>();
		for(int i = 0; i < updates.Length; ++i)
		{
			updates[i].StopAllCoroutines();
			updates[i].CancelInvoke();
		}

		Scene scene = SceneManager.GetActiveScene();
		GameObject[] list = scene.GetRootGameObjects();
		for( int i = 0; i < list.Length; ++i )
		{
			list[i].SetActive(false);
		}

		Transform root = ClientGameDefine.GetRoot(ClientGameDefine.RootType.DontDestroySingleton);
		if (root)
		{
			int count = root.childCount;
			for (int i = 0; i < root.childCount; ++i)
			{
				Transform child = root.GetChild(i);

				// These three named children stay active because they must keep working through
				// the switch to the Clean scene.
				if (child.name == "(singleton) AssetBundleManager")
					continue;
				if (child.name == "Bugsnag")
					continue;
				if (child.name == "Loom")
					continue;

				child.gameObject.SetActive(false);
			}
		}

		SceneManager.LoadSceneAsync("Clean");
	}

	/// <summary>
	/// Same teardown as Logout, but it sets CleanScene.LogOutFlag to true so the Clean scene can
	/// tell the two paths apart.
	/// </summary>
	public void HiveLogout()
	{
		CleanScene.LogOutFlag = true;
		_stopPopup = false;

		var updates = FindObjectsOfType<MonoBehaviour>();
		for(int i = 0; i < updates.Length; ++i)
		{
			updates[i].StopAllCoroutines();
			updates[i].CancelInvoke();
		}

		Scene scene = SceneManager.GetActiveScene();
		GameObject[] list = scene.GetRootGameObjects();
		for( int i = 0; i < list.Length; ++i )
		{
			list[i].SetActive(false);
		}

		Transform root = ClientGameDefine.GetRoot(ClientGameDefine.RootType.DontDestroySingleton);
		if (root)
		{
			int count = root.childCount;
			for (int i = 0; i < root.childCount; ++i)
			{
				Transform child = root.GetChild(i);

				if (child.name == "(singleton) AssetBundleManager")
					continue;
				if (child.name == "Bugsnag")
					continue;
				if (child.name == "Loom")
					continue;

				child.gameObject.SetActive(false);
			}
		}

		SceneManager.LoadSceneAsync("Clean");

	}
}
