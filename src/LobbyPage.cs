/*
 * Runs the lobby screen. Awake initialises the main singleton, chooses test or in-game mode, sends
 * the user list request and, on the process's first login, shows a banner, a helper notice and the
 * attendance page once loading ends. Each OnEnable either jumps to a page reserved in LobbyManager
 * or rebuilds the lobby: it loads deck heroes one bundle at a time into spawn points, locks
 * content buttons and may start a tutorial. A static popup stack and a pre-page popup list are
 * shared with other pages. Tapping a hero raycasts through the model camera and plays a social
 * animation, with a flag blocking taps until its callback clears it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LobbyPage : BasePage
{
	/// <summary>
	/// Default length of spawnPoints; spawnUnits is also sized four, and the loading loop stops at
	/// whichever array is shorter.
	/// </summary>
	const int spawnCount = 4;
	/// <summary>
	/// Set in Awake, so it points at the most recently awoken lobby.
	/// </summary>
	public static LobbyPage Instance;
	public Shader heroShader_ = null;
	public Camera lobbyModelCamera_ = null;
	public GameObject[] spawnPoints = new GameObject[spawnCount];
	
	public GameObject scenarioButton;
	public GameObject arenaButton;
	public GameObject adventureButton;
	public GameObject raidMailButton;
	public UIButton gachaButton;
	public GameObject _openEffect;
	public GameObject GooglePGSBtn;
	
	/// <summary>
	/// Downloaded profile texture, kept across enables so OnEnable can reapply it without
	/// downloading again.
	/// </summary>
	private Texture _hiveProfileImage = null;
	/// <summary>
	/// Set true when OnEnable runs before the image has arrived, and cleared once the download
	/// coroutine finishes.
	/// </summary>
	private bool _hiveProfileImageLoadDelay = false;
	
	/// <summary>
	/// True while a tapped hero plays its social animation; OnTouchEvent ignores taps until
	/// EndBubbleSpeech or the next OnEnable resets it.
	/// </summary>
	private bool bubbleSpeeching = false;
	
	public GameObject AttendPage;
	
	public SimpleField msg;
	
	public HeroDetailPopup heroDetailPopup = null;
	
	public EquipDesPopup equipDesPopup = null;
	
	/// <summary>
	/// Records which button now holds _openEffect, so OnClickEffectButton hides the effect only
	/// when that button is clicked.
	/// </summary>
	TypeCONTENTS.CONTENTS _openEffectType = TypeCONTENTS.CONTENTS.ACHIEVEMENT;
	
	// Animations
	public TweenPosition[] ButtonPositionAnimations;
	public TweenAlpha[] ButtonAlphaAnimations;
	public GameObject BlockContainer;
	public GameObject LeftButtonSet;
	
	public CongratulationPopup congratulationPopup;
	
	public LDRController ldrController;
	
	/// <summary>
	/// Spawned models by deck slot; null marks an empty slot. Models are kept across enables and
	/// reused when their sprite name still matches.
	/// </summary>
	private GameObject[] spawnUnits = new GameObject[4];
	/// <summary>
	/// Popups from the page shown before the lobby; they are hidden and restored as a group.
	/// </summary>
	private List<GameObject> popupPrePage = new List<GameObject>();
	
	/// <summary>
	/// Static, so it survives reloading this page: only the first Awake sends request version 1 and
	/// shows the banner, helper notice and attendance page.
	/// </summary>
	private static bool firstLogin = true;
	/// <summary>
	/// Static stack shared by every page that opens popups through these helpers.
	/// </summary>
	private static Stack<TweenManager> popupWindowStack = new Stack<TweenManager>();

	public GameObject GachaPageObject = null;
	public GameObject ArenaRankingBattlePageObject = null;

	/// <summary>
	/// Makes each instance request user info only once.
	/// </summary>
	private bool _isCreateUserInfo = false;
	/// <summary>
	/// True while user info or the profile image is pending; OnEnable hides the wait indicator only
	/// when it is false.
	/// </summary>
	private bool _isUserInfoSend = false;
	
	/// <summary>
	/// Static flag reset in Awake and set once the deck models are placed, when there is nothing to
	/// load, or when OnEnable redirects to a reserved page.
	/// </summary>
	public static bool _initModel = false;
	
	public static int PopupStackCount()
	{
		return popupWindowStack.Count;
	}
	
	public static TweenManager GetPopupWindow()
	{
		// Stack.Peek throws InvalidOperationException on an empty stack, so callers should check
		// PopupStackCount first.
		return popupWindowStack.Peek();
	}
	
	public static void PushPopupWindow(TweenManager popup)
	{
		popupWindowStack.Push(popup);
	}
	
	// 스텍에서 팝업창을 내린다. 하나가 닫힐 때만 사용하자.
	public static void PopPopupWindow()
	{
        // Does nothing on an empty stack; otherwise the popped popup gets OnClose.
        if(popupWindowStack.Count > 0)
        {
            TweenManager popup = popupWindowStack.Pop();
            popup.OnClose();
        }
	}
	
	public void ClosePrePagePopupWindow()
	{
		// Popups are hidden before their references are dropped, so none stays active with nothing
		// left to restore it.
		VisiblePrePagePopupWindow(false);
		popupPrePage.Clear();
	}
	
	public void AddPrePagePopupWindow(GameObject popup)
	{
		popupPrePage.Add(popup);
	}
	
	public int GetCountPrePagePopupWindow()
	{
		// Counts only popups that are active, not every registered one.
		int count = 0;
		for(int i=0; i<popupPrePage.Count; ++i)
		{
			if(popupPrePage[i].gameObject.activeSelf) count++;
		}
		
		return count;
	}
	
	public void VisiblePrePageBlur(bool isChange)
	{
		for(int i=0; i<popupPrePage.Count; ++i)
		{
			// Only entries carrying a DetailSelectPopup have their blur flag changed; others are
			// skipped.
			if(popupPrePage[i].GetComponent<DetailSelectPopup>())
			{
				popupPrePage[i].GetComponent<DetailSelectPopup>().changeBlur = isChange;
			}
		}
	}
	
	public void VisiblePrePagePopupWindow(bool show)
	{
		for (int i = 0; i < popupPrePage.Count; ++i)
		{
			popupPrePage[i].gameObject.SetActive(show);
		}
	}
	
	private string[] dummyFileName = new string[3] {"lobby02_idle", "walk", "idle_click"};
	
	protected override void Awake()
	{
		// Cleared before anything else so code polling _initModel waits until this lobby's models
		// are ready.
		_initModel = false;

		base.Awake();

		Instance = this;

		// Main must be initialised here because the rest of Awake calls ShowWait on it.
		ISingletonDontDestroy<Main>.Instance.Init ();

		// A last cleared stage ID of zero means no stage has been cleared, so the open effect is
		// attached to the adventure button.
		if (StageManager.GetLastClearedStageUniqueID () == 0)
		{
			_openEffect.SetActive (true);
			_openEffect.transform.parent = adventureButton.transform;
			_openEffect.transform.localPosition = Vector3.zero;
			_openEffectType = TypeCONTENTS.CONTENTS.ADVENTURE;
		}

		// Client-only mode skips all networking and fills the deck from test data.
		if (ClientGlobalDefine.clientOnly)
		{
			StageManager.Mode = SceneMode.LobbyTest;
			
			TestSetting();
		}
		else
		{
			StageManager.Mode = SceneMode.LobbyInGame;
			
            // The LOBBY_ENTER handler is registered before any request goes out, so a reply cannot
            // arrive unhandled.
            Net.Instance.AddNetworkFunction((int)FUNCTION.LOBBY_ENTER, RecvLobbyEnter);

			ClientNetwork.PacketSend packetObj = Net.Instance.GetPacketSend((int)FUNCTION.USER_LIST);

			// Sends 1 on the first login of the process and 0 on every later Awake.
			sbyte requestVersion = (firstLogin == true) ? (sbyte)1 : (sbyte)0;
			packetObj.Add<sbyte>(ref requestVersion);
			
			Net.Instance.SendPacket(packetObj);

            if (firstLogin)
            {
                firstLogin = false;

                HiveMgr.PromotionShow(HiveMgr.PromotionShowType.FullBanner, false);

                // The helper count is shown once and then zeroed, so it is not repeated on the
                // next visit.
                if (ISingletonDontDestroy<FriendManager>.Instance.HelpCount > 0)
                {
                    string msg = string.Format(Localization.Get("msg_notice_helper_count"), ISingletonDontDestroy<FriendManager>.Instance.HelpCount);
                    ClientGameDefine.MsgNotify(msg);
                    ISingletonDontDestroy<FriendManager>.Instance.HelpCount = 0;
                }

                // State 1 means attendance is pending. While the loading screen is up,
                // CheckLoadingforAttend polls every 0.5 s; CancelInvoke first keeps only one poll
                // scheduled.
                if (AccountDataManager.AttendanceState == 1)
                {
                    if (ISingletonWithPrefab<LoadingScreen>.Instance.isLoading == true)
                    {
                        CancelInvoke("CheckLoadingforAttend");
                        Invoke("CheckLoadingforAttend", 0.5f);
                    }
                    else
                    {
                        AttendPage.SetActive(true);
                        AccountDataManager.AttendanceState = 0;
                    }
                }
            }
		}
		
        // Both branches hide the button: enable is false on Android and the other branch passes
        // false.
        if (Application.platform == RuntimePlatform.Android)
        {
            bool enable = false;
            GooglePGSBtn.SetActive(enable);
        }
        else
        {
		    GooglePGSBtn.SetActive(false);
        }

		// The wait indicator stays up until UserInfoCallback hides it, and _isUserInfoSend keeps
		// OnEnable from hiding it sooner.
		if(_isCreateUserInfo == false)
		{
			_isCreateUserInfo = true;

			_isUserInfoSend = true;

            ISingletonDontDestroy<Main>.Instance.ShowWait();
			
			HiveMgr.GetUserInfo(string.Empty, UserInfoCallback);
		}

        Debug.Log("Start Google");
	}

	/// <summary>
	/// Stores the returned nickname in HiveData._hiveId with the image URL and login kind. If a URL
	/// exists but the page is inactive, no download starts and _isUserInfoSend stays true.
	/// </summary>
	private void UserInfoCallback(string uid, string nickName, string profileImageURL, bool isFaceBook)
	{
		HiveData._hiveId = nickName;
		HiveData._profileImageURL = profileImageURL;
		HiveData._isFaceBook = isFaceBook;
		
		ISingletonDontDestroy<Main>.Instance.HideWait();
		
		if(HiveData._profileImageURL != string.Empty)
		{
			if(gameObject.activeSelf)
			{
				StartCoroutine(ProfileImageSet());
			}
		}
		else
		{
			_isUserInfoSend = false;
		}
	}

	/// <summary>
	/// Downloads the profile image with WWW and keeps the texture only when there is no error. Both
	/// flags are cleared whether or not it succeeds, and a texture from an earlier download is
	/// still applied after a failure.
	/// </summary>
	private IEnumerator ProfileImageSet()
	{
		using (WWW www = new WWW(HiveData._profileImageURL))
		{
			yield return www;

			if (www.error == null && www.isDone)
			{
				_hiveProfileImage = www.texture;
			}
		}
		
		_hiveProfileImageLoadDelay = false;
		if(_hiveProfileImage != null)
		{
			ResourceMenu.Instance.SetHiveProfileImage(_hiveProfileImage);
		}
		
		_isUserInfoSend = false;
	}
	
	/// <summary>
	/// The scenario deck is cleared before test units are loaded into it.
	/// </summary>
	void TestSetting()
	{
		// 신규 유닛 테스트용, 채웁시다.
		UnitDeckManager.ClearDeck(EN_SERVER_COMMON.__DECK__.DECK_SCENARIO);
		
		ISingletonDontDestroy<TestDataManager>.Instance.LoadTestUnitData();
	}
	
	void OnEnable()
	{
		bubbleSpeeching = false;
		
		// The wait indicator stays visible if a user info or image request is still in progress.
		if(_isUserInfoSend == false)
		{
			ISingletonDontDestroy<Main>.Instance.HideWait();
		}
		
		UIPageManager.currentPage = this.gameObject;
		
		ResourceMenu.Instance.SetDisplayType(this, ResourceMenu.GoodsGroup.Lobby);
		
		// BGM starts 0.2 s after enabling, through Invoke.
		Invoke("PlayBGM", 0.2f);

        // A reserved page name is consumed once: the lobby switches to it, clears the name and
        // marks models as ready, since none will be loaded.
        if (LobbyManager.ReservePageName != string.Empty)
        {
            UIPageManager.SetPage(LobbyManager.ReservePageName);
            LobbyManager.ReservePageName = string.Empty;
            _initModel = true;
        }
        else
        {
            // If the profile image already arrived, it is applied now; otherwise the delay flag
            // records that it is still on its way.
            if (_hiveProfileImage != null)
            {
                _hiveProfileImageLoadDelay = false;
                ResourceMenu.Instance.SetHiveProfileImage(_hiveProfileImage);
            }
            else
            {
                _hiveProfileImageLoadDelay = true;
            }

            StartCoroutine(ShowDeckUnit());

            CheckOpenableContents();

            // Speech bubbles left over from the last visit are hidden on every existing unit.
            UnitDisplay unitDisplay = null;
            for (int index = 0; index < spawnUnits.Length; ++index)
            {
                if (spawnUnits[index] == null)
                {
                    continue;
                }
                unitDisplay = spawnUnits[index].GetComponent<UnitDisplay>();
                unitDisplay.ShowSpeechBubble(false, false);
            }

            // Restores the previous page's popups and turns their blur off.
            VisiblePrePageBlur(false);
            VisiblePrePagePopupWindow(true);

            if (TutorialManager.Instance != null &&
                TutorialManager.Instance.IsMustStart() == true)
            {
                TutorialManager.Instance.StartTutorial();
            }
        }
	}
	
	void OnDisable ()
	{
    }
	
	void PlayBGM()
	{
		ISingletonWithPrefab<SoundManager>.Instance.PlayBGM("BGM_Lobby", true);
	}
	
	/// <summary>
	/// initIndex, initCount and initDeckList pass state from ShowDeckUnit to InstanceModel, which
	/// the loader calls with only the object and bundle name.
	/// </summary>
	private int initIndex = 0;
	private int initCount = 0;
	private List<long> initDeckList = null;
	
	/// <summary>
	/// Fills the lobby from the adventure deck, falling back to every acquired unit when the deck
	/// is null or empty. Matching existing models are reused; the rest are loaded one at a time
	/// through AssetBundleManager.
	/// </summary>
	IEnumerator ShowDeckUnit()
	{
		UnitDeckManager.CurrentDeck = EN_SERVER_COMMON.__DECK__.DECK_ADVENTURE;
		
		List<long> unitDeckList = UnitDeckManager.GetCurrentUnitList();

		bool objectInit = true;	// false이면 오브젝트셋팅을 패스합니다.
		// If neither the deck nor the acquired list has units, model setup is skipped and
		// _initModel is set at once.
		if(unitDeckList == null)
		{
			// 만약 로그인 미만으로 해서 로딩화면에 들어온 경우 캐릭터가 하나도 없을 수가 있습니다.
			unitDeckList = new List<long>();
			ISingletonDontDestroy<AcquiredUnitList>.Instance.GetUnitList(ref unitDeckList);
			if(unitDeckList.Count == 0)
			{
				objectInit = false;
				_initModel = true;
			}
		}
		else if(unitDeckList.Count < 1)
		{
			ISingletonDontDestroy<AcquiredUnitList>.Instance.GetUnitList(ref unitDeckList);
			if(unitDeckList.Count == 0)
			{
				objectInit = false;
				_initModel = true;
			}
		}
		
		initDeckList = unitDeckList;

		if(objectInit)
		{
			// 모두 찾아서 초기화 시점에 넣어주자.
			initCount = 0;
	
			// Every spawn point is hidden first; reused or newly placed units switch their own
			// point back on.
			for(int i=0; i<spawnPoints.Length; ++i)
			{
				spawnPoints[i].SetActive(false);
			}
		
			for(int i=0; i<unitDeckList.Count; ++i)
			{
				// Zero IDs mark empty deck slots and are skipped without starting a load.
				if (unitDeckList[i] == 0) 
					continue;
		
				// Slots past either array are ignored; with both arrays at four, deck indices 4
				// and above never get a model.
				if (spawnUnits.Length <= i)
					continue;

				if(i >= spawnPoints.Length)
					break;

				// 만약 이미 출력된 경우에는 예외.
				int heroId = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetUnitUniqueID(unitDeckList[i]);
				int groupId = ClientTableDataBaseDefine.Hero.GetintColumn(heroId, FieldHero.FIELD.GROUP_ID);
				
				// Units whose hero ID is not in the hero table get no model.
				if (ClientTableDataBaseDefine.Hero.Check(heroId) == false)
					continue;
				
				string heroSprite = ClientTableDataBaseDefine.Hero.GetStringColumn(heroId, FieldHero.FIELD.IMAGE_SPRITE);

				// A model that already shows the same sprite is reused and its idle animation
				// restarted; a model with a different sprite is destroyed and replaced.
				if (spawnUnits[i] != null)
				{
					UnitDisplay display = spawnUnits[i].GetComponent<UnitDisplay>();
					if (display != null)
					{
						display.heroId = heroId;
						display.groupId = groupId;

						if (display.spriteName_ == heroSprite)
						{
							if (spawnPoints[i].activeSelf == false)
								spawnPoints[i].SetActive(true);
							
							if (spawnUnits[i].activeSelf == false)
								spawnUnits[i].SetActive(true);

							StartCoroutine(display.PlaySocialIdleAnimation(false, 10));
							continue;
						}

						Destroy(spawnUnits[i]);
						// 한번에 하나씩 리소스를 로딩합니다.
					}
				}
				
				string bundleName = ClientTableDataBaseDefine.Hero.GetStringColumn(heroId, FieldHero.FIELD.OPENED_UNIT_ASSET_BUNDLE_NAME);
				string displayModel =  ClientTableDataBaseDefine.Hero.GetStringColumn(heroId, FieldHero.FIELD.DISPLAY_UNIT);

				// Instantiate Object 작업동안 index값이 꼬이지 않게, wait를 걸면서 받아옵니다.
				initIndex = i;
				initCount ++;
				yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(bundleName, displayModel, InstanceModel, SafeInstantiater.InstantiateType.Unit, true));
			}
			
			// When every slot was reused or skipped, no callback will set _initModel, so it is set
			// here.
			if(initCount == 0)
				_initModel = true;
		}
	}
	
	/// <summary>
	/// Load callback for one deck slot. It returns false, leaving the object unplaced, when the
	/// slot index is out of range, the slot or spawn point is occupied, or the hero ID is unknown.
	/// </summary>
	bool InstanceModel(UnityEngine.Object obj, string abName)
	{
		if(obj == null) return false;

		GameObject spawnedUnit = (GameObject)obj;

		UIRoot uiRoot = NGUITools.FindInParents<UIRoot>(gameObject);
		
		Vector3 lobbyWadePoint = Vector3.zero;

		List<long> unitDeckList = initDeckList;
		
		// Counted as loaded before the checks, so a rejected object still advances the loading
		// screen.
		ISingletonWithPrefab<LoadingScreen>.Instance.IncreaseLoadedResourceCount(abName);
							 
		// 혹시 딜레이 타임 다녀오다가 리스트가 바뀌지 않았을까 검사
		if(spawnUnits.Length <= initIndex)
			return false;
		
		if(spawnPoints.Length <= initIndex)
			return false;
		
		if(spawnPoints[initIndex].transform.childCount > 0)
			return false;

		if(spawnUnits[initIndex] != null)
			return false;
		
		int heroid = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetUnitUniqueID(unitDeckList[initIndex]);
		if (ClientTableDataBaseDefine.Hero.Check(heroid) == false)
			return false;
		
		int groupId = ClientTableDataBaseDefine.Hero.GetintColumn(heroid, FieldHero.FIELD.GROUP_ID);

		UnitDisplay display = spawnedUnit.GetComponent<UnitDisplay>();
		
		if (display != null)
		{
			display.spriteName_ = ClientTableDataBaseDefine.Hero.GetStringColumn(heroid, FieldHero.FIELD.IMAGE_SPRITE);
		}

		// 위치 조정해주자.
		spawnedUnit.transform.parent = spawnPoints[initIndex].transform;
		// Placed at the spawn point's origin with its rotation.
		spawnedUnit.transform.localPosition = new Vector3(0f, 0f, 0f);
		spawnedUnit.transform.rotation = spawnPoints[initIndex].transform.rotation;
		
		int max = spawnedUnit.transform.childCount;
		for (int i = 0; i < max; ++i)
		{
			Transform trans = spawnedUnit.transform.GetChild(i);
			
			// HeadBoard 위치 조정
			if (trans.name == "Link_Top")
			{
				SpawnPointInLobby spawnPoint = spawnPoints[initIndex].GetComponent<SpawnPointInLobby>();
				lobbyWadePoint = lobbyModelCamera_.WorldToScreenPoint(trans.transform.position);
				
				display.heroId = heroid;
				display.groupId = groupId;
				
				display.CreateSpeechBubble(spawnPoint.speechObj, uiRoot, gameObject.transform, lobbyWadePoint);

				spawnPoints[initIndex].SetActive(true);
				
				spawnUnits[initIndex] = spawnedUnit;

				// Default and enable animations both take the spawn point's default animation.
				display.DefaultAniName = spawnPoint.defaultAnimation;
				display.EnableAniName = spawnPoint.defaultAnimation;
				
				// StartCoroutine cannot run on an inactive object, so the idle animation starts
				// only while the lobby is active.
				if(this.gameObject.activeSelf)
				{
					StartCoroutine(display.PlaySocialIdleAnimation(false, 10));
				}
				
				spawnUnits[initIndex].transform.localScale = display.lobbyScale_;
			}
			
			// Hand attachment points are switched off on the lobby model.
			if (trans.name == "Link_LeftHand")
			{
				trans.gameObject.SetActive(false);
			}

			if (trans.name == "Link_RightHand")
			{
				trans.gameObject.SetActive(false);
			}
		}
		
		// Counts non-zero deck entries to compare with loads started. For deck [a, b, 0, c] with
		// all three loaded, count is 3, and the third callback finds initCount 3 and sets
		// _initModel.
		int count = 0;
		for(int i=0; i<unitDeckList.Count; ++i)
		{
			if (unitDeckList[i] == 0) 
				continue;
			
			count ++;
		}
		if(initCount == count)
			_initModel = true;
		
		return true;
	}
	
	/// <summary>
	/// Hides the open effect only when the clicked object is the button it was last attached to;
	/// other buttons leave it showing.
	/// </summary>
	public void OnClickEffectButton(GameObject obj)
	{
		switch(_openEffectType)
		{
		case TypeCONTENTS.CONTENTS.ADVENTURE:
			if(obj == adventureButton)
				_openEffect.SetActive(false);
			break;
		case TypeCONTENTS.CONTENTS.SCENARIO:
			if(obj == scenarioButton)
				_openEffect.SetActive(false);
			break;
		case TypeCONTENTS.CONTENTS.ARENA:
			if(obj == arenaButton)
				_openEffect.SetActive(false);
			break;
		case TypeCONTENTS.CONTENTS.GACHA:
			if(obj == gachaButton.gameObject)
				_openEffect.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Checks scenario, arena and gacha in that order. Each is locked or unlocked; a first opening
	/// shows a congratulation popup and a new mark and moves the single _openEffect, so a later
	/// first opening in the same pass takes it over.
	/// </summary>
	void CheckOpenableContents()
	{
		bool SCENARIOButtonEnable = ContentsManager.IsOpenedContents(TypeCONTENTS.CONTENTS.SCENARIO);
		bool ARENAButtonEnable = ContentsManager.IsOpenedContents(TypeCONTENTS.CONTENTS.ARENA);
		bool GACHAButtonEnable = ContentsManager.IsOpenedContents(TypeCONTENTS.CONTENTS.GACHA);
		if (ClientGlobalDefine.clientOnly)
		{
			SCENARIOButtonEnable = true;
			ARENAButtonEnable = true;
			GACHAButtonEnable = true;
		}
		
		// scenario
		LockableButton SCENARIObutton = this.scenarioButton.GetComponent<LockableButton>();
		// Buttons without a LockableButton are left as they are.
		if(SCENARIObutton != null)
			SCENARIObutton.Lock(!SCENARIOButtonEnable);
		
		// arena
		LockableButton ARENAbutton = this.arenaButton.GetComponent<LockableButton>();
		if(ARENAbutton != null)
			ARENAbutton.Lock(!ARENAButtonEnable);
		
		// gacha
		LockableButton GACHAbutton = this.gachaButton.gameObject.GetComponent<LockableButton>();
		if(GACHAbutton != null)
			GACHAbutton.Lock(!GACHAButtonEnable);
		

		if(SCENARIOButtonEnable)
		{
			if(ContentsManager.IsFirstOpened(TypeCONTENTS.CONTENTS.SCENARIO))
			{
				string openMsg = Localization.Get("ScenarioOpen");
				congratulationPopup.Open(openMsg);
				ClientGameDefine.ShowNewMark(scenarioButton, true);
				
				ContentsManager.ClearOpenContents();
				
				_openEffect.SetActive(true);
				_openEffect.transform.parent = scenarioButton.transform;
				_openEffect.transform.localPosition = Vector3.zero;
				_openEffectType = TypeCONTENTS.CONTENTS.SCENARIO;
			}
			else
			{
				ClientGameDefine.ShowNewMark(scenarioButton, false);
			}
		}
		
		if(ARENAButtonEnable)
		{
			if(ContentsManager.IsFirstOpened(TypeCONTENTS.CONTENTS.ARENA))
			{
				string openMsg = Localization.Get("ArenaOpen");
				congratulationPopup.Open(openMsg);

				ClientGameDefine.ShowNewMark(arenaButton, true);
				
				ContentsManager.ClearOpenContents();
				
				_openEffect.SetActive(true);
				_openEffect.transform.parent = arenaButton.transform;
				_openEffect.transform.localPosition = Vector3.zero;
				_openEffectType = TypeCONTENTS.CONTENTS.ARENA;
			}
			else
			{
				ClientGameDefine.ShowNewMark(arenaButton, false);
			}
		}

		if(GACHAButtonEnable)
		{
			if(ContentsManager.IsFirstOpened(TypeCONTENTS.CONTENTS.GACHA))
			{
				string openMsg = Localization.Get("GachaOpen");
				congratulationPopup.Open(openMsg);
				ClientGameDefine.ShowNewMark(gachaButton.gameObject, true);
				
				ContentsManager.ClearOpenContents();
				
				_openEffect.SetActive(true);
				_openEffect.transform.parent = gachaButton.transform;
				_openEffect.transform.localPosition = Vector3.zero;
				_openEffectType = TypeCONTENTS.CONTENTS.GACHA;
			}
			else
			{
				ClientGameDefine.ShowNewMark(gachaButton.gameObject, false);
			}
		}
	}
	
	void CheckButtonState ()
	{
		// The raid mail button is shown only when at least one mail exists.
		if(RaidManager.GetMailCount() > 0)
		{
			raidMailButton.SetActive (true);
		} else
		{
			raidMailButton.SetActive (false);
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		// Reacts only when exactly one finger is down and it has just lifted; multi-touch is
		// ignored.
		if (Input.touchCount == 1)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Ended)
			{
				OnTouchEvent();
			}
		}
	}
	
	public void OnTouchEvent()
	{
		// Taps are ignored while a social animation is still running.
		if(bubbleSpeeching == true)
			return;
		
		// A hovered UI object with a BoxCollider2D takes the tap, so the raycast into the scene is
		// skipped.
		if(UICamera.hoveredObject != null)
		{
			BoxCollider2D hit = UICamera.hoveredObject.GetComponent<BoxCollider2D>();
			if(hit)
			{
				return;
			}
		}
		
		if (lobbyModelCamera_ == null)
		{
			return;
		}
		
		Ray ray = lobbyModelCamera_.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit2 = new RaycastHit();
		
		// Restricts the raycast to the "Player" layer by setting that layer's bit in the mask.
		int layerMask = 1 << LayerMask.NameToLayer("Player");
		if (Physics.Raycast(ray, out hit2, Mathf.Infinity, layerMask))
		{
			UnitDisplay unit = hit2.collider.gameObject.GetComponent<UnitDisplay>();
			// Units not yet loaded do not react.
			if (unit == null || unit.IsLoaded() == false)
			{
				return;
			}
			SpawnPointInLobby spawnPoint = hit2.collider.gameObject.GetComponentInParent<SpawnPointInLobby>();
			if(spawnPoint == null)
			{
				return;
			}

			unit.SocialAniName = spawnPoint.socialAnimation;

            // Counts units now speaking and passes the count to PlaySocialAnimation; with two
            // units speaking it gets 2.
            int speechingCount = 0;
            UnitDisplay _unit = null;
            for (int index = 0; index < spawnUnits.Length; ++index)
            {
                if (spawnUnits[index] == null)
                {
                    continue;
                }
                _unit = spawnUnits[index].GetComponent<UnitDisplay>();
                if (_unit == null)
                {
                    continue;
                }
                if (_unit.IsSpeaking == true)
                {
                    speechingCount++;
                }
            }

            // Set before the coroutine starts; EndBubbleSpeech, passed as its callback, clears it.
            bubbleSpeeching = true;
            StartCoroutine(unit.PlaySocialAnimation(true, 0 + speechingCount, EndBubbleSpeech));
		}
	}
	
	public void EndBubbleSpeech()
	{
		bubbleSpeeching = false;
	}
	#region ==ButtonEvent
	public void OnOpenHeroSettingPage(HeroSettingPage page)
	{
		page.gameObject.SetActive(true);
	}
	
	// 공지사항 버튼이 누르면 공지사항 때리는 쪽으로 보내자.
	public void OnClickNoticeButton()
	{
		HiveMgr.PromotionShow(HiveMgr.PromotionShowType.Notice, true);
	}
	
	public void OnClickPGSButton()
	{
		GooglePlayManager.getInstance ().showGooglePlayServiceBoard (GooglePlayManager.GPGBoardSortOrder.HighToLow, "1111");
	}
	
	public void OnClickInventoryButton(GameObject openPage)
	{
		StartCoroutine(OpenPageWithBlur(openPage, "HeroListPage"));
	}
	
	public void OnClickStoreButton(GameObject openPage)
	{
		// GO 스토어로 이동.
		StorePageManager.Instance.OpenStore(TypeSTORETAB.STORE_TAB.GOLD);
	}
	
	public void OnClickSkinButton(GameObject openPage)
	{
        ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.OneButton, Localization.Get("Notice"), Localization.Get("msg_preparering"), null, null, null, null,
            ClientGameDefine.IconType.None);
	}
	
	public void OnClickEquipmentButton(GameObject openPage)
	{
		StartCoroutine(OpenPageWithBlur(openPage, "EquipmentPage"));
	}
	
	public void OnClickHeroButton(GameObject openPage)
	{
		StartCoroutine(OpenPageWithBlur(openPage, "HeroPage"));
	}
	
	public void OnClickAchievementMainButton(GameObject openPage)
	{
		StartCoroutine(OpenPageWithBlur(openPage, "AchievementMainPage"));
	}
	
	public void OnOpenFriendPage(GameObject openPage)
	{
		StartCoroutine(OpenPageWithBlur(openPage, "FriendPage"));
	}
	public void OnOpenGuideQuestPage(GameObject openPage)
	{
		openPage.SetActive(true);
	}
	
	/// <summary>
	/// Toggles the button list: an active page plays the tweens in reverse, an inactive one is
	/// shown and played forward. BlockContainer blocks input until the invoked finish method clears
	/// it.
	/// </summary>
	public void OnOpenButtonList (GameObject openPage)
	{
		if(openPage.activeInHierarchy) {
			ButtonListAnimation(false);
			
			BlockContainer.SetActive(true);
		} else {
			openPage.SetActive(true);
			ButtonListAnimation(true);
			
			BlockContainer.SetActive(true);
		}
	}
	#endregion
	
	#region == ButtonList
	private void ButtonListAnimation(bool isOpen)
	{
		if(isOpen) {
			for(int i = 0; i < ButtonPositionAnimations.Length; ++i)
			{
				ButtonPositionAnimations[i].PlayForward();	
			}
			
			// The finish call is timed from the first position tween, so the array needs at least
			// one element.
			Invoke("OnOpenedLeftButtonSet", ButtonPositionAnimations[0].duration);
			
			for(int i = 0; i < ButtonAlphaAnimations.Length; ++i)
			{
				ButtonAlphaAnimations[i].PlayForward();	
			}
		} else {
			for(int i = 0; i < ButtonPositionAnimations.Length; ++i)
			{
				ButtonPositionAnimations[i].PlayReverse();	
			}
			
			for(int i = 0; i < ButtonAlphaAnimations.Length; ++i)
			{
				ButtonAlphaAnimations[i].PlayReverse();	
			}
			
			// After the reverse tweens finish, the whole left button set is deactivated.
			Invoke("OnClosedLeftButtonSet", ButtonPositionAnimations[0].duration);
		}
	}
	
	private void OnOpenedLeftButtonSet ()
	{
		// Cancels pending finish calls so a stale one cannot fire after a quick toggle.
		CancelInvoke("OnOpenedLeftButtonSet");
		CancelInvoke("OnFinishAnimation");
		
		BlockContainer.SetActive(false);
	}
	
	private void OnClosedLeftButtonSet ()
	{
		CancelInvoke("OnOpenedLeftButtonSet");
		CancelInvoke("OnFinishAnimation");
		
		BlockContainer.SetActive(false);
		
		LeftButtonSet.SetActive(false);
	}
	#endregion
	
	public void ShowHeroDetailPopup( long uniqueKey )
	{
		// Nothing happens when no hero detail popup is assigned.
		if( heroDetailPopup )
		{
			heroDetailPopup.ShowPopUp( uniqueKey );
		}
	}
	
	public bool IsShowHeroDetailPopup()
	{
		if( heroDetailPopup )
		{
			return heroDetailPopup.IsShow();
		}
		return false;
	}
	
	public void ShowEquipDesPopup( ItemDataManager.ItemInfo itemInfo )
	{
		// A null item is ignored before the popup is touched.
		if(itemInfo == null)
			return;
		
		if( equipDesPopup )
		{
			equipDesPopup.OpenWindow(itemInfo);
		}
	}
	
	public void ShowMaterialDesPopup(ItemDataMaterialManager.ItemMaterialInfo itemInfo, int materialID)
	{
		if(itemInfo == null)
			return;

		if( equipDesPopup )
		{
			equipDesPopup.OpenWindowMaterial(itemInfo, materialID);
		}
	}
	
	#region== 첫로그인 어텐드 출력에 로딩 체크
	
	/// <summary>
	/// Polls every 0.5 s until the loading screen ends, then shows the attendance page and marks
	/// attendance as handled.
	/// </summary>
	private void CheckLoadingforAttend()
	{
		if (ISingletonWithPrefab<LoadingScreen>.Instance.isLoading == false)
		{
			AttendPage.SetActive(true);
			AccountDataManager.AttendanceState = 0;
		}
		else
		{
			CancelInvoke("CheckLoadingforAttend");
			Invoke("CheckLoadingforAttend", 0.5f);
		}
	}
	
	#endregion
	
	/// <summary>
	/// 로비에서 보내주는 인게임 관련 패킷을 수신할 때 호출됩니다
	/// </summary>
	/// <returns><c>true</c>, if lobby enter was recved, <c>false</c> otherwise.</returns>
    /// <param name="packet">Packet.</param>
	public bool RecvLobbyEnter(ClientNetwork.PacketRecv packet)
	{
        // Fields are parsed in wire order: a ushort result, then an accompanied byte. On failure
        // the raw code is shown, the wait indicator hidden and false returned.
        ushort hResult = 0;
        packet.parse<ushort>(ref hResult);
		
        if (hResult != (ushort)EN_MESSAGE_FLAG.FLAG.HEROCHECK_SUCCESS)
        {
			// 실패하면 메시지를 보여준다 
			ClientGameDefine.MsgNotify(hResult.ToString ());
			
			ISingletonDontDestroy<Main>.Instance.HideWait ();
            return false;
        }
        
        // 도우미가 입장하여 UserList에 없는 경우
        byte accompanied = 0;
        packet.parse<byte>(ref accompanied);
        
        // When a helper entered without being in the user list, FriendManager's clearing result
        // becomes the handler's result.
        if (accompanied == 1)
        {
            return ISingletonDontDestroy<FriendManager>.Instance.ClearbyAccompaniedIs();
        }
        else
        {
            return true;
        }
	}
}
