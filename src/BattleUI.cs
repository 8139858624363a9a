/*
 * Runs the battle scene's UI as one persistent MonoBehaviour, reached through the static Instance
 * that Awake sets. At setup, LoadBattleUIParts loads a scene panel chosen by battle type from an
 * asset bundle and places it under battlePanel. It then loads the result popup for that type.
 * OnBattleEnd later polls the shared finishLoadResultPopup flag before it picks and shows a popup.
 * During play, static helpers switch between the battle view and the unit-info view through the
 * static state, and Update turns a held touch on a unit into the info view; the remaining handlers
 * cover pause, options, icon loading and post-battle navigation, which mostly reserves a lobby
 * page before ending the battle scene.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

public class BattleUI : MonoBehaviour {

	/// <summary>
	/// Set in Awake and set back to null in DestroyUI. ShowUI and ShowBattlePanelUI return quietly
	/// when it is null. SetUIState, EnableBattlePanel, EnableUnitInfoWindow, ShowTargetUnitWindow
	/// and the static icon loaders use it directly, so they expect a live instance.
	/// </summary>
	public static BattleUI				Instance = null;

	/// <summary>
	/// Shared UI mode. Update times unit presses only while it is Battle. After Awake, only
	/// SetUIState changes it in this class.
	/// </summary>
	public static BattleUIState			state;

	/// <summary>
	/// Created on the first Awake and cleared on every Awake, so figures from an earlier battle
	/// never carry over. DestroyUI sets both statistics to null, so the next Awake builds new ones.
	/// </summary>
	public static BattleStatistics		playerStatistics
	{
		get; set;
	}

	public static BattleStatistics		enemyStatistics
	{
		get; set;
	}

	public BattleResourceContainer		resourceContainer;
	/// <summary>
	/// Its Canvas gets a world camera from LinkMainCameraLayerMoveUI. ShowUI hides it, and so does
	/// the UnitInfo state; returning to the Battle state shows it again.
	/// </summary>
	public GameObject 					layerMoveUICanvas;
	/// <summary>
	/// Parent for the PvP give-up window and the tutorial UI.
	/// </summary>
	public RectTransform 				layerUICanvas;
	/// <summary>
	/// Always toggled together with ldrCamera by OnEnableLDR.
	/// </summary>
	public GameObject 					layerLDRCanvas;
	public Transform 					rectTransLDR;
	public GameObject                   layerUIEffectCanvas;
	public Transform                    rectTransUIEffect;

	/// <summary>
	/// Parent for the account level-up popup loaded by LoadAccountUpWindow.
	/// </summary>
	public PopupCanvas                  layerPopupCanvas;

	public GameObject battlePopupCanvas;
	/// <summary>
	/// Every result popup delivered to CallbackGetBattleUIPopupParts is placed under this
	/// transform.
	/// </summary>
	public Transform  battlePopupTransformParent;
	public Transform  battlePopupTransformParent2;
	public GameObject ldrCamera;

	/// <summary>
	/// ResetBattleUI destroys every OverheadGauge found under this transform, inactive ones
	/// included.
	/// </summary>
	public Transform hpGaugeGroup;

	/// <summary>
	/// ui panels
	/// </summary>
	
	public GameObject battlePanel;
	/// <summary>
	/// Mode-specific panel created by CallbackGetBattleUIParts. SetStageName, SetGold, the count
	/// setters and the timer calls forward to it by SendMessage with DontRequireReceiver, so they
	/// do nothing before it is loaded and nothing when the panel has no matching method.
	/// </summary>
	public GameObject scenePanel
	{
		get; set;
	}

	/// <summary>
	/// Holds currentDisplayUnit, which SetUIState compares against to skip re-showing the same
	/// unit.
	/// </summary>
	public UIUnitInfoWindow			unitInfoPanel;
	public UIBattleGoal 			battleGoal;
	public BattleLimitTurnPanel		battleLimitTurn;

	public SkillTagPanel			skillTag;

	public UISkillSkipButton		skillSkipButton;
	public AttackButtonsManager 	attackButtons;
	public UIBattleCommonButtonGroup commonButtons;
	public GameObject				cameraRotationButton;

	public UIPlayerTurnHud			playersTurnHud;

	public UITurnTableSystem		turnTable;
	public GameObject 				battleStart;

	public GameObject 				bg_HideBattlePanel;

	public UIVignette 				uiVignette;
	public UITransition 			uiTransition;

	public GameObject				popupWindowHudBG;
	public UIBattleContinueWindow 	continueWindow;
	public UIBattleStatisticsWindow battleStatisticsPopup;

	/// <summary>
	/// Assigned only in OnBattleEnd from the typed result references below. A raid win leaves it
	/// unassigned and shows raidWinPopup instead.
	/// </summary>
	public UIBattleResultBase		battleResult
	{ 
		get; set;
	}

	/// <summary>
	/// This and the other typed popup references are filled by SetTypeBattleResult from whatever
	/// the result loaders deliver.
	/// </summary>
	public UIBattleResultBardSong	battleResultBard
	{
		get; set;
	}

	public UIBattleResultPVE 		battleResultPVE
	{
		get; set;
	}

	public UIBattleResultPVP 		battleResultPVP
	{
		get; set;
	}

	public UIBattleResultLose 		battleResultLose
	{
		get; set;
	}

	public UIPopupAccountLVUp 		popupAccountLVUp
	{
		get; set;
	}

	public UIPopupRaidResult		raidWinPopup
	{
		get; set;
	}

	public UIPvpGiveUpWindow		pvpGiveUpMenu
	{
		get; set;
	}
	/// <summary>
	/// Moves the given window under layerUICanvas and makes it the last sibling so it draws above
	/// the other children there. A null transform leaves pvpGiveUpMenu as it was.
	/// OnClickPauseButton opens this window in Arena battles instead of pausing.
	/// </summary>
	public void SetPvpGiveUpMenuWindow(Transform _pvpGiveUpWindow)
	{
		if(_pvpGiveUpWindow)
		{
			_pvpGiveUpWindow.SetParent(layerUICanvas);
			_pvpGiveUpWindow.SetAsLastSibling();

			pvpGiveUpMenu = _pvpGiveUpWindow.GetComponent<UIPvpGiveUpWindow>();
		}
	}

	/// <summary>
	/// Set to true by UIClickCheckCoroutine. Nothing in this class sets it back to false, so while
	/// it stays true IsTouchUI reports every touch as a UI touch.
	/// </summary>
	public bool						ignoreActionInput
	{
		get; set;
	}

	/// <summary>
	/// True for the 0.5 seconds after the latest UIClickCheck, so a touch that lands just after a
	/// UI button press is still counted as a UI touch.
	/// </summary>
	public bool						clickUIButton
	{
		get; set;
	}

	public UIBattleMenubuttonsGroup	menuButtonsGroup;

	public BattleTooltipWindow		tooltipWindow;
	public UINotifyMsgWindow		notifyMsgWindow;	
	public UIBattleTargetWindow 	targetUnitWindow;

	/// <summary>
	/// Deactivated by OnBattleEnd when it closes an open chat window.
	/// </summary>
	public GameObject 				dontTouch;

	/// <summary>
	/// Both upper buttons are hidden by SetTutorialUI.
	/// </summary>
	public GameObject				upperPauseBtn;
	public GameObject				upperChatBtn;

	/// <summary>
	/// Swapped as a pair by OnClickPauseButton and OnClickClosePauseMenu, so only one of the two is
	/// active after either call.
	/// </summary>
	public GameObject				pauseButtonPlay;
	public GameObject				pauseButtonPause;

	public GameObject				pauseMenu;
	public GameObject				pauseMainMenu;
	public GameObject				pauseOptionMenu;
	public Slider 					bgmVolumeSlider;
	public Slider 					effectVolumeSlider;
	/// <summary>
	/// Each quality level has a Disable object and an Enable object. SetGraphicQuality works them
	/// like a radio group: it activates the chosen level's Enable object and the other two levels'
	/// Disable objects.
	/// </summary>
	public GameObject				graphicQualityLowDisable;
	public GameObject				graphicQualityLowEnable;
	public GameObject				graphicQualityMedDisable;
	public GameObject				graphicQualityMedEnable;
	public GameObject				graphicQualityHighDisable;
	public GameObject				graphicQualityHighEnable;
	/// <summary>
	/// Same radio-group layout for frame rate, driven by SetGraphicFrame.
	/// </summary>
	public GameObject				graphicFrameLowDisable;
	public GameObject				graphicFrameLowEnable;
	public GameObject				graphicFrameMedDisable;
	public GameObject				graphicFrameMedEnable;
	public GameObject				graphicFrameHighDisable;
	public GameObject				graphicFrameHighEnable;

	/// <summary>
	/// touch controller
	/// </summary>
	
	public float					unitTouchPressTimer;
	/// <summary>
	/// unitTouchPressTimer holds the seconds a unit has been held, or -1 when no press is tracked.
	/// Once it passes this limit, Update opens the unit info. Example: with the default 1.0, a
	/// press started at 0 opens the info on the first frame where the summed deltaTime exceeds 1.0.
	/// </summary>
	public float					unitTouchPressTime = 1.0f;
	/// <summary>
	/// Chat popups. OnBattleEnd closes them if active; SetItemInfo and SetHeroInfo open them.
	/// </summary>
	public ChatItemInfoPopup _citeminfo;
	public ChatHeroInfoPopup _cheroinfo;
	/// <summary>
	/// ShowAchievement activates it, fills the image and text fields below, then calls
	/// ShowAchievementUI on it.
	/// </summary>
	public AchievementPopupController_UGUI AchievementPopupController;	
	public Image NPCImage;
	/// <summary>
	/// ShowAchievement activates the one matching a daily, weekly or monthly mission completion.
	/// </summary>
	public GameObject DayMissionImage1;
	public GameObject WeekMissionImage1;
	public GameObject MonthMissionImage1;

	public Text TitleText;	
	public Text DescriptionText;

	/// <summary>
	/// Model under the current press. TouchUnitModel sets it and TouchReleaseUnitModel clears it.
	/// </summary>
	public GameModel				touchUnit
	{
		get; set;
	}

	/// <summary>
	/// Handshake between the popup loaders and OnBattleEnd. Each loader sets it to false before
	/// loading, and its callback sets it to true. OnBattleEnd polls it every frame before showing a
	/// result. LoadBattleUIPopupParts sets it to true at once when nothing needs loading, so an
	/// already-held popup does not stall the end of battle.
	/// </summary>
	private bool finishLoadResultPopup = false;

	
	/// <summary>
	/// Registers the singleton, resets both statistics, clears any tracked press and starts in the
	/// Battle state. DontDestroyOnLoad keeps this object across scene loads, which is why DestroyUI
	/// destroys it explicitly. It also means the popup references tested for null in
	/// LoadBattleUIPopupParts can already be set when the same object reaches a later battle.
	/// </summary>
	void Awake()
	{
		Instance = this;

		if (playerStatistics == null)
			playerStatistics = new BattleStatistics();
		playerStatistics.Clear();

		if (enemyStatistics == null)
			enemyStatistics = new BattleStatistics();
		enemyStatistics.Clear();

		// -1 is the no-press value that Update and TouchUnitModel test against.
		unitTouchPressTimer = -1.0f;
		touchUnit = null;

		state = BattleUIState.Battle;

		raidWinPopup = null;

		DontDestroyOnLoad(gameObject);

		ISingletonDontDestroy<FriendManager>.Instance.ShuffleItem = true;
	}
	
	/// <summary>
	/// Advances the press timer only in the Battle state and only while a press is tracked. Once
	/// the timer passes unitTouchPressTime, it opens the unit info and then clears the press, so
	/// one hold opens the info once. Because opening the info switches state to UnitInfo, later
	/// frames stop timing until SetUIState returns to Battle.
	/// </summary>
	void Update()
	{
		if (state == BattleUIState.Battle && unitTouchPressTimer > -1.0f)
		{
			unitTouchPressTimer += Time.deltaTime;
			
			if (unitTouchPressTimer > unitTouchPressTime)
			{
				OnUnitInformation();
				TouchReleaseUnitModel();
			}
		}
	}
	
	/// <summary>
	/// Starts timing a press on _model unless a press is already being timed with a value above -1
	/// and below 10, in which case the earlier press is kept. Example: a timer at 0.4 ignores the
	/// new touch, while a timer at -1 (released) accepts it and restarts at 0.
	/// </summary>
	public void TouchUnitModel(GameModel _model)
	{
		if (unitTouchPressTimer > -1.0f && unitTouchPressTimer < 10.0f)
		{
			return;
		}
		
		unitTouchPressTimer = 0.0f;
		touchUnit = _model;
	}
	
	/// <summary>
	/// Opens the info view for the pressed unit, but only when a unit is tracked and its owner is
	/// not of the monster type, so holding a monster does nothing here.
	/// </summary>
	public void OnUnitInformation()
	{
		if (touchUnit && touchUnit.OwnerUnit.UnitType != TypeMONSTERTYPE.MONSTER_TYPE.MONSTER)
		{
			SetUIState(BattleUIState.UnitInfo, touchUnit.OwnerUnit);
		}
	}

	public void TouchReleaseUnitModel()
	{
		unitTouchPressTimer = -1.0f;
		touchUnit = null;
	}

	/// <summary>
	/// Picks the scene panel by battle type: Arena gets PVP_Panel, Raid gets Raid_Panel, and every
	/// other type gets PVE_Panel. It loads the panel from a bundle named after the lower-cased
	/// panel name under ui/battleui/, for example ui/battleui/raid_panel.abd for Raid. It waits for
	/// that load coroutine to finish before loading the result popup.
	/// </summary>
	public IEnumerator LoadBattleUIParts()
	{
		string battleUIPartName = string.Empty;
		if(StageManager.BattleType == ClientGameDefine.BattleType.Arena)
		{
			battleUIPartName = "PVP_Panel";
		}
		else if(StageManager.BattleType == ClientGameDefine.BattleType.Raid )
		{
			battleUIPartName = "Raid_Panel";
		}
		else
		{
			battleUIPartName = "PVE_Panel";
		}
		
		// Part UI
		string battleUIPartBundleName = "ui/battleui/" + battleUIPartName.ToLower() + ".abd";
		yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(battleUIPartBundleName, battleUIPartName, CallbackGetBattleUIParts, SafeInstantiater.InstantiateType.UI, true));

		// Ready UI
		yield return StartCoroutine(LoadBattleUIPopupParts());
	}
	
	/// <summary>
	/// Puts the loaded panel under battlePanel as its first child, so it draws behind the panel's
	/// other children; passing false keeps the panel's own local layout. For the stage name, Arena
	/// leaves it untouched and Raid clears it. Test sets none. Other types show the localized stage
	/// name only when the lookup returns a non-empty key. Then InitBattleUI runs and the callback
	/// reports success.
	/// </summary>
	bool CallbackGetBattleUIParts(UnityEngine.Object obj, string abName)
	{
		scenePanel = (GameObject)obj;
		scenePanel.transform.SetParent(battlePanel.transform, false);
		scenePanel.transform.SetAsFirstSibling();

		if(StageManager.BattleType == ClientGameDefine.BattleType.Arena)
		{
		}
		else if(StageManager.BattleType == ClientGameDefine.BattleType.Raid)
		{
			SetStageName(string.Empty);
		}
		else if(StageManager.BattleType != ClientGameDefine.BattleType.Test)
		{
			string stageName = StageManager.GetStageName();
			if(stageName != null && stageName.Length > 0)
				SetStageName(Localization.Get(stageName));
		}

		InitBattleUI();
		
		return true;
	}
	
	// ui off
	public void InitBattleUI()
	{
		// Shows the HUD background, hides the battle popup canvas, sets up the common buttons for
		// the current battle type and shows the turn HUD. OnBattleStart hides the background
		// again.
		popupWindowHudBG.SetActive(true);

		battlePopupCanvas.SetActive(false);
			
		commonButtons.SetButtons(StageManager.BattleType);
		playersTurnHud.Show(true);
	}

	/// <summary>
	/// Destroys every overhead gauge under hpGaugeGroup; the true argument includes inactive ones.
	/// Unity's Destroy takes effect at the end of the frame, so the gauges still exist for the rest
	/// of the current frame.
	/// </summary>
	public void ResetBattleUI()
	{
		if(hpGaugeGroup)
		{
			OverheadGauge[] hpgauges = hpGaugeGroup.GetComponentsInChildren<OverheadGauge>(true);
			for(int i = 0, imax = hpgauges.Length; i < imax; ++i)
			{
				Destroy(hpgauges[i].gameObject);
			}
		}
	}

	/// <summary>
	/// Clears the static references before destroying the object. Null-checking static helpers then
	/// become no-ops, and the next Awake builds new statistics.
	/// </summary>
	public void DestroyUI()
	{
		Instance 			= null;
		playerStatistics	= null;
		enemyStatistics		= null;
		Destroy(gameObject);
	}

	/// <summary>
	/// Moves the canvas object to the UI_Battle layer and, if it has a Canvas, renders it with the
	/// given camera. Only the root object's layer changes, not its children's.
	/// </summary>
	public void LinkMainCameraLayerMoveUI(Camera _camera)
	{
		layerMoveUICanvas.layer = LayerMask.NameToLayer("UI_Battle");		
		Canvas canvas = layerMoveUICanvas.GetComponent<Canvas>();
		if (canvas)
		{
			canvas.worldCamera = _camera;
		}
	}

	/// <summary>
	/// Restarts the click window. Stopping by name first means repeated clicks extend the
	/// 0.5-second window from the latest click instead of stacking coroutines. StopCoroutine with a
	/// string only stops coroutines started with the same string, which is why StartCoroutine also
	/// uses the name.
	/// </summary>
	public void UIClickCheck()
	{
		StopCoroutine("UIClickCheckCoroutine");
		StartCoroutine("UIClickCheckCoroutine");	
	}

	public IEnumerator UIClickCheckCoroutine()
	{
		ignoreActionInput = true;
		clickUIButton		= true;

		yield return new WaitForSeconds(0.5f);

		clickUIButton = false;
	}

	/// <summary>
	/// True while either flag is set. Because ignoreActionInput is never cleared here, every call
	/// after the first click check returns true unless other code resets it.
	/// </summary>
	public bool IsTouchUI()
	{
		if (ignoreActionInput || clickUIButton)
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Null-safe toggle of the move canvas, battle panel, camera rotation button and turn HUD
	/// together. The unit info panel is always hidden, even when _show is true.
	/// </summary>
	public static void ShowUI(bool _show)
	{
		if (Instance == null)
			return;
	
		if(Instance.layerMoveUICanvas)
		{
			Instance.layerMoveUICanvas.SetActive(_show);
		}
			
		if (Instance.battlePanel)
		{
			Instance.battlePanel.SetActive(_show);
		}

		if(Instance.cameraRotationButton)
		{
			Instance.cameraRotationButton.SetActive(_show);
		}

		if (Instance.playersTurnHud)
		{
			Instance.playersTurnHud.Show(_show);
		}
		
		if (Instance.unitInfoPanel)
		{
			Instance.unitInfoPanel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Records the new state and always shows the turn HUD. Battle restores the move canvas and
	/// battle panel, hides the info window, schedules RestoreAttackRange and refocuses the camera
	/// on the active unit's top link node. UnitInfo hides the ranges of the unit on display, or of
	/// the active unit if none is shown, hides the battle view and attack markers, and shows _unit.
	/// Asking again for the unit already displayed returns early, after state and HUD are updated.
	/// </summary>
	public static void SetUIState(BattleUIState _state, UnitBase _unit = null)
	{
		state = _state;
		Instance.playersTurnHud.Show(true);

		if (_state == BattleUIState.Battle)
		{
			Instance.layerMoveUICanvas.SetActive(true);
					
			EnableUnitInfoWindow(false);
			Instance.StartCoroutine(Instance.RestoreAttackRange());

			EnableBattlePanel(true);

			if (BattleController.CurrentActiveUnit)
				BattleController.PlayFocus(BattleController.CurrentActiveUnit.GetLinkNode(ClientGameDefine.LinkNode.Link_Top).position, false);
		}
		else if (_state == BattleUIState.UnitInfo)
		{
			if (Instance.unitInfoPanel.currentDisplayUnit)
			{
				if (Instance.unitInfoPanel.currentDisplayUnit == _unit)
					return;
				
				Instance.unitInfoPanel.currentDisplayUnit.HideAllRange();			
			}
			else
			{
				if(BattleController.CurrentActiveUnit)
					BattleController.CurrentActiveUnit.HideAllRange();
			}	

			Instance.layerMoveUICanvas.SetActive(false);
		
			EnableBattlePanel(false);

			BattleController.Instance.attackMarker.AllDisable();
				
			Instance.unitInfoPanel.SetCurrentDisplayUnit(_unit);
			EnableUnitInfoWindow(true);			
		}
	}
	
	public static void ShowTargetUnitWindow(bool _show, UnitBase _srcUnit = null, UnitBase _tarUnit = null)
	{
		if(Instance.targetUnitWindow)
		{
			Instance.targetUnitWindow.Show(_show, _srcUnit, _tarUnit);
		}
	}

	/// <summary>
	/// Like ShowUI, but it leaves the move canvas and the unit info panel untouched.
	/// </summary>
	public static void ShowBattlePanelUI(bool _show)
	{
		if (Instance == null)
			return;
		
		if (Instance.battlePanel)
		{
			Instance.battlePanel.SetActive(_show);
		}
		
		if(Instance.cameraRotationButton)
		{
			Instance.cameraRotationButton.SetActive(_show);
		}
		
		if (Instance.playersTurnHud)
		{
			Instance.playersTurnHud.Show(_show);
		}
	}
	
	/// <summary>
	/// Hiding the panel starts a click check so the touch that caused the change counts as a UI
	/// touch; showing it does not.
	/// </summary>
	public static void EnableBattlePanel(bool _enable)
	{
		if (Instance.battlePanel)
		{
			if (_enable == false)
			{
				Instance.UIClickCheck();
			}
			Instance.battlePanel.SetActive(_enable);
		}
	}
	
	/// <summary>
	/// Same as EnableBattlePanel: only hiding starts a click check. Show itself is left to the info
	/// window.
	/// </summary>
	public static void EnableUnitInfoWindow(bool _enable)
	{
		if (Instance.unitInfoPanel)
		{
			if (_enable == false)
			{
				Instance.UIClickCheck();				
			}
			
			Instance.unitInfoPanel.Show(_enable);
		}
	}
	
	/// <summary>
	/// Waits 0.2 seconds, then reselects the skill in the current button slot for the active unit.
	/// If commandStep is above zero it runs the target check; otherwise it shows the added skill
	/// range. The unit is read after the delay, so a unit change during the wait affects which unit
	/// is used.
	/// </summary>
	public IEnumerator RestoreAttackRange()
	{
		yield return new WaitForSeconds(0.2f);

		UnitBase currentHero = BattleController.CurrentActiveUnit;
		
		if (currentHero)
		{			
			currentHero.Attack.ChangeCurrentSkill(BattleController.battleButtonSlot);

			if(currentHero.commandStep > 0)
			{
				currentHero.Attack.DllCheckTarget();
			}
			else
			{
				currentHero.Attack.DllShowAddSkillRange();
			}
		}
	}

	/// <summary>
	/// Turns the LDR canvas and its camera on before returning the transform, so fetching it also
	/// activates the layer.
	/// </summary>
	public Transform GetLayerLDRCanvasTransform()
	{
		OnEnableLDR(true);

		return rectTransLDR;
	}

	public void OnEnableLDR( bool _enable )
	{
		layerLDRCanvas.SetActive( _enable );
		ldrCamera.SetActive( _enable );
	}

	/// <summary>
	/// Activates the UI effect canvas as a side effect before returning its transform.
	/// </summary>
	public Transform GetLayerUIEffectCanvasTransform()
	{
		OnEanbleUIEffect(true);
		
		return rectTransUIEffect;
	}
	
	public void OnEanbleUIEffect( bool _enable )
	{
		layerUIEffectCanvas.SetActive( _enable );
	}

	public void SetNetBattlePlayersName(string _first, string _second)
	{
		playersTurnHud.Set1stSlotUserName(_first);
		playersTurnHud.Set2ndSlotUserName(_second);
	}

	/// <summary>
	/// Fills the master slot's gauge with the remaining fraction and shows whole seconds, truncated
	/// toward zero. Example: 7.8 of 20 seconds gives a fill of 0.39 and the text 7. With _maxTimer
	/// at zero, float division yields infinity or NaN rather than an exception.
	/// </summary>
	public float SetNetBattleTimerSideLeft(float _timer, float _maxTimer)
	{
		float fillAmount = _timer / _maxTimer ;
		playersTurnHud.masterData.turnTimerGauge.fillAmount = fillAmount;
		playersTurnHud.masterData.turnTimer.text = ((int)_timer).ToString();
		return fillAmount;
	}

	/// <summary>
	/// Same calculation as the left side, applied to the member slot.
	/// </summary>
	public float SetNetBattleTimerSideRight( float _timer, float _maxTimer )
	{
		float fillAmount = _timer / _maxTimer;
		playersTurnHud.memberData.turnTimerGauge.fillAmount = fillAmount;
		playersTurnHud.memberData.turnTimer.text = ((int)_timer).ToString();
		return fillAmount;
	}

	public void OnClickExitGame()
	{
		if(continueWindow)
		{
			continueWindow.Show(true, UIBattleContinueWindow.BattleNotifyPopupType.BattleGiveUp);
		}
	}

	/// <summary>
	/// Hides the wait indicator, then either plays a reserved contents-open scene or ends the
	/// battle. Without a BattleController it tears down this UI itself and shows the lobby loading
	/// screen.
	/// </summary>
	public void OnClickToLobby()
	{
		Main.Instance.HideWait();

		if(ContentsManager.IsOpenReserve())
		{
			PlayContentsOpenScene();
		}
		else
		{
			if (BattleController.Instance)
			{
				BattleController.Instance.OnBattleSceneEnd();
			}
			else
			{
				DestroyUI ();
				LoadingScreen.Instance.Show(LoadingType.Lobby, true);
			}
		}
	}

	/// <summary>
	/// Adventure battles reserve the chapter page before ending. Other types end without changing
	/// the reserved page.
	/// </summary>
	public void OnClickToMap()
	{
		if(ContentsManager.IsOpenReserve())
		{
			PlayContentsOpenScene();
		}
		else
		{
			if(StageManager.BattleType == ClientGameDefine.BattleType.Adventure)
			{
				LobbyManager.ReservePageName = "ChapterPage";
			}

			BattleController.Instance.OnBattleSceneEnd();
		}
	}

	/// <summary>
	/// Reserves the battle ready page so ending the scene leads back to preparation for a replay.
	/// </summary>
	public void OnClickRestart()
	{
		if(ContentsManager.IsOpenReserve())
		{
			PlayContentsOpenScene();
		}
		else
		{
			LobbyManager.ReservePageName = "BattleReadyPage";
			BattleController.Instance.OnBattleSceneEnd();
		}
	}

	/// <summary>
	/// When a cinematic is named, only the next stage ID is reserved and the scene is not ended
	/// here. Otherwise, a next stage different from the current one becomes current and the ready
	/// page is reserved. If the next ID equals the current ID, the chapter page is reserved
	/// instead. In both of those cases the battle scene then ends.
	/// </summary>
	public void OnClickNextArea()
	{
		if(ContentsManager.IsOpenReserve())
		{
			PlayContentsOpenScene();
		}
		else
		{
			if(StageManager.CinematicName.Length > 0)
			{
				StageManager.ReserveStageID = StageManager.GetNextStageID();
			}
			else
			{
				if(StageManager.StageUniqueID != StageManager.GetNextStageID())
				{
					StageManager.StageUniqueID = StageManager.GetNextStageID();
					LobbyManager.ReservePageName = "BattleReadyPage";
				}
				else
				{
					LobbyManager.ReservePageName = "ChapterPage";
				}
				BattleController.Instance.OnBattleSceneEnd();
			}
		}
	}

	public void OnClickDirectRestart()
	{
		if(ContentsManager.IsOpenReserve())
		{
			PlayContentsOpenScene();
		}
		else
		{
			// 스테이지 보상획득시 소모되는 슬롯이 4개이므로..
			int emptySlot = ISingletonDontDestroy<ItemDataManager>.Instance.GetLeftSlotCount();
			// The same 4 is passed into the warning text below, so the threshold and the message
			// must change together.
			if(emptySlot < 4)
			{
				// OnDirectRestart is passed as this dialog's final callback, so the restart goes
				// on only through the dialog.
				Main.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton,
				                                 Localization.Get("Warning"),
				                                 string.Format(Localization.Get("msg_popup_NotEnoughSlot"),4),
				                                 null, null,
				                                 OnDirectRestart);
			}
			else
			{
				OnDirectRestart();
			}
		}
	}
	
	/// <summary>
	/// A won battle with a cinematic named ends the scene instead of restarting; every other case
	/// restarts the battle. IsDirectRestart is set after either call returns.
	/// </summary>
	private void OnDirectRestart()
	{
		if(StageManager.CinematicName.Length > 0 && BattleController.isVictory)
		{
			// 이벤트 모드
			BattleController.Instance.OnBattleSceneEnd();
		}
		else
		{
			BattleController.Instance.OnBattleRestart();
		}

		StageManager.IsDirectRestart = true;
	}

	/// <summary>
	/// Same pattern as the handlers below: a reserved contents-open scene takes priority; otherwise
	/// the named page is reserved and the battle scene ends.
	/// </summary>
	public void OnClickExplorationMap()
	{
		if(ContentsManager.IsOpenReserve())
		{
			PlayContentsOpenScene();
		}
		else
		{
			LobbyManager.ReservePageName = "ContentsMapPage";
			BattleController.Instance.OnBattleSceneEnd();
		}
	}

	public void OnClickAbyssRuins()
	{
		if(ContentsManager.IsOpenReserve())
		{
			PlayContentsOpenScene();
		}
		else
		{
			LobbyManager.ReservePageName = "AbyssRuinsPage";
			BattleController.Instance.OnBattleSceneEnd();
		}
	}

	public void OnClickAdventurerAssociation()
	{
		if(ContentsManager.IsOpenReserve())
		{
			PlayContentsOpenScene();
		}
		else
		{
			LobbyManager.ReservePageName = "AdventurePage";
			BattleController.Instance.OnBattleSceneEnd();
		}
	}

	public void OnClickArenaMain()
	{
		if(ContentsManager.IsOpenReserve())
		{
			PlayContentsOpenScene();
		}
		else
		{
			LobbyManager.ReservePageName = "ArenaRankingBattlePage";
			BattleController.Instance.OnBattleSceneEnd();
		}
	}

	/// <summary>
	/// Unlike the other navigation handlers, this one does not check for a reserved contents-open
	/// scene. It flags an arena restart and returns to the mode select page.
	/// </summary>
	public void OnOneMoreTime()
	{
		ArenaManager.IsReserveRestart = true;
		LobbyManager.ReservePageName = "ArenaModeSelectPage";
		BattleController.Instance.OnBattleSceneEnd();
	}

	public void OnClickRaid()
	{
		if(ContentsManager.IsOpenReserve())
		{
			PlayContentsOpenScene();
		}
		else
		{
			LobbyManager.ReservePageName = "RaidPage";
			BattleController.Instance.OnBattleSceneEnd();
		}
	}

	public void OnClickDailyDungeon()
	{
		if(ContentsManager.IsOpenReserve())
		{
			PlayContentsOpenScene();
		}
		else
		{
			LobbyManager.ReservePageName = "DailyDungeonPage";
			BattleController.Instance.OnBattleSceneEnd();
		}
	}

	/// <summary>
	/// Resets the battle, or destroys this UI when no controller exists, then shows the lobby
	/// loading screen directly instead of going through OnBattleSceneEnd.
	/// </summary>
	public void OnClickBardSongPage()
	{
		LobbyManager.ReservePageName = "SongOfBardPage";

		if(BattleController.Instance)
		{
			BattleController.Instance.ResetBattle(true);
		}
		else
		{
			DestroyUI ();
		}

		LoadingScreen.Instance.Show(LoadingType.Lobby, true);
	}

	/// <summary>
	/// Ignored during a tutorial or outside the Battle phase. Arena battles do not pause; the
	/// give-up window opens instead. Other types pause the battle, swap the pause button images and
	/// open the pause menu.
	/// </summary>
	public void OnClickPauseButton()
	{
		if(BattleController.Instance.IsTutorialStart())
			return;

		if(BattleController.Phase != BattlePhase.Battle)
			return;
		
		UIClickCheck();
		commonButtons.ShowCommonButtonsUIFX(false);

		if(StageManager.BattleType == ClientGameDefine.BattleType.Arena)
		{
			if(pvpGiveUpMenu)
			{
				pvpGiveUpMenu.OpenWindowType(UIPvpGiveUpWindow.Type.GiveUp);
			}
		}
		else
		{
			BattleController.TogglePause(true);
			
			pauseButtonPlay.SetActive(false);
			pauseButtonPause.SetActive(true);
			
			if(pauseMenu)
				pauseMenu.SetActive(true);
		}
	}

	/// <summary>
	/// Undoes the non-Arena path of OnClickPauseButton. Unlike that method, it does not check the
	/// battle phase.
	/// </summary>
	public void OnClickClosePauseMenu()
	{
		if(BattleController.Instance.IsTutorialStart())
		   return;
		
		commonButtons.ShowCommonButtonsUIFX(true);
		BattleController.TogglePause(false);
		
		pauseButtonPlay.SetActive(true);
		pauseButtonPause.SetActive(false);
		
		if(pauseMenu)
			pauseMenu.SetActive(false);
	}

	/// <summary>
	/// Slides the main pause menu forward. The options panel opens only when the tween finishes,
	/// through ActiveOptionCallBack. A click while the options panel is already active does
	/// nothing.
	/// </summary>
	public void OnClickPauseOptionMenu()
	{
		if(!pauseOptionMenu.activeSelf)
		{
			TweenPosition tp = pauseMainMenu.GetComponent<TweenPosition>();
			tp.SetOnFinished(new EventDelegate(ActiveOptionCallBack));
			tp.PlayForward();
			tp.enabled = true;
		}
	}

	/// <summary>
	/// Syncs both sliders and both radio groups to the stored settings. Passing false keeps this
	/// refresh from writing the same values back to the option manager.
	/// </summary>
	void ActiveOptionCallBack()
	{
		pauseOptionMenu.SetActive(true);
		
		// Option Sound Val Setting
		bgmVolumeSlider.value = SoundManager.Instance.GetBGMVolume();
		effectVolumeSlider.value = SoundManager.Instance.GetEffectVolume();

		SetGraphicQuality(OptionManager.Instance.GetGraphicQuality(), false);
		SetGraphicFrame(OptionManager.Instance.GetGraphicFrame(), false);
	}
	
	/// <summary>
	/// Hides the options panel at once and plays the main menu tween in reverse to slide it back.
	/// </summary>
	public void OnClickExitOptionMenu()
	{
		pauseOptionMenu.SetActive(false);
		TweenPosition tp = pauseMainMenu.GetComponent<TweenPosition>();
		tp.RemoveOnFinished(new EventDelegate(ActiveOptionCallBack));
		tp.PlayReverse();
		tp.enabled = true;
	}

	/// <summary>
	/// Called when the slider value changes, so the volume follows the slider while it is dragged.
	/// </summary>
	public void OnSliderBGMSound()
	{
		SoundManager.Instance.SetBGMVolume(bgmVolumeSlider.value);
	}
	
	public void OnSliderEffectSound()
	{
		SoundManager.Instance.SetEffectVolume(effectVolumeSlider.value);
	}

	public void OnClickCloseUnitInfo()
	{
		SetUIState(BattleUIState.Battle);
	}
	
	public void OnRadioBoxQualityLow()
	{
		SetGraphicQuality(OptionManager.GraphicQuality.LOW);
	}
	
	public void OnRadioBoxQualityMed()
	{
		SetGraphicQuality(OptionManager.GraphicQuality.MEDIUM);
	}

	public void OnRadioBoxQualityHigh()
	{
		SetGraphicQuality(OptionManager.GraphicQuality.HIGH);
	}

	/// <summary>
	/// Shows the chosen level as selected, then stores it unless setOption is false. A value other
	/// than LOW, MEDIUM or HIGH changes no objects but is still stored when setOption is true.
	/// </summary>
	void SetGraphicQuality(OptionManager.GraphicQuality quality, bool setOption = true)
	{
		switch(quality)
		{
		case OptionManager.GraphicQuality.LOW:
			graphicQualityLowDisable.SetActive(false);
			graphicQualityLowEnable.SetActive(true);
			graphicQualityMedDisable.SetActive(true);
			graphicQualityMedEnable.SetActive(false);
			graphicQualityHighDisable.SetActive(true);
			graphicQualityHighEnable.SetActive(false);
			break;
		case OptionManager.GraphicQuality.MEDIUM:
			graphicQualityLowDisable.SetActive(true);
			graphicQualityLowEnable.SetActive(false);
			graphicQualityMedDisable.SetActive(false);
			graphicQualityMedEnable.SetActive(true);
			graphicQualityHighDisable.SetActive(true);
			graphicQualityHighEnable.SetActive(false);
			break;
		case OptionManager.GraphicQuality.HIGH:
			graphicQualityLowDisable.SetActive(true);
			graphicQualityLowEnable.SetActive(false);
			graphicQualityMedDisable.SetActive(true);
			graphicQualityMedEnable.SetActive(false);
			graphicQualityHighDisable.SetActive(false);
			graphicQualityHighEnable.SetActive(true);
			break;
		}
		
		if(setOption)
			OptionManager.Instance.SetGraphicQuality(quality);
	}
	
	public void OnRadioBoxFrameLow()
	{
		SetGraphicFrame(OptionManager.GraphicQuality.LOW);
	}
	
	public void OnRadioBoxFrameMed()
	{
		SetGraphicFrame(OptionManager.GraphicQuality.MEDIUM);
	}

	public void OnRadioBoxFrameHigh()
	{
		SetGraphicFrame(OptionManager.GraphicQuality.HIGH);
	}

	/// <summary>
	/// Same radio logic for frame rate, reusing the GraphicQuality enum for its three levels.
	/// </summary>
	void SetGraphicFrame(OptionManager.GraphicQuality frame, bool setOption = true)
	{
		switch(frame)
		{
		case OptionManager.GraphicQuality.LOW:
			graphicFrameLowDisable.SetActive(false);
			graphicFrameLowEnable.SetActive(true);
			graphicFrameMedDisable.SetActive(true);
			graphicFrameMedEnable.SetActive(false);
			graphicFrameHighDisable.SetActive(true);
			graphicFrameHighEnable.SetActive(false);
			break;
		case OptionManager.GraphicQuality.MEDIUM:
			graphicFrameLowDisable.SetActive(true);
			graphicFrameLowEnable.SetActive(false);
			graphicFrameMedDisable.SetActive(false);
			graphicFrameMedEnable.SetActive(true);
			graphicFrameHighDisable.SetActive(true);
			graphicFrameHighEnable.SetActive(false);
			break;
		case OptionManager.GraphicQuality.HIGH:
			graphicFrameLowDisable.SetActive(true);
			graphicFrameLowEnable.SetActive(false);
			graphicFrameMedDisable.SetActive(true);
			graphicFrameMedEnable.SetActive(false);
			graphicFrameHighDisable.SetActive(false);
			graphicFrameHighEnable.SetActive(true);
			break;
		}
		
		if(setOption)
			OptionManager.Instance.SetGraphicFrame(frame);
	}

	// ========================================================
	// tutorial panel control
	// tutorial step event
	public void OnTutorialExit()
	{
		// Turns touch input back on after a tutorial step has disabled it.
		EasyTouch.instance.enable = true;
	}

	public void OnTutorialStart()
	{
		StartCoroutine(CreateTutorialUI());
	}
	
	/// <summary>
	/// Loads the tutorial prefab from ui/battleui.abd itself, not from the per-part ui/battleui/
	/// folder the other loaders use.
	/// </summary>
	IEnumerator CreateTutorialUI()
	{
		string battleUIName = "BattleTutorial";
		string battleUIBundleName = "ui/battleui.abd";
		yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(battleUIBundleName, battleUIName, CreatedTutorialUI, SafeInstantiater.InstantiateType.UI, true));
	}

	/// <summary>
	/// Returns false when nothing was loaded. SetParent is called without passing false, so the
	/// object keeps its world transform; position and scale are therefore reset to local zero and
	/// one afterwards.
	/// </summary>
	public bool CreatedTutorialUI(UnityEngine.Object obj, string abName)
	{
		if(obj == null)
			return false;
		
		GameObject go = (GameObject)obj;
		go.transform.SetParent(layerUICanvas.transform);
		go.transform.localPosition = new Vector3(0f, 0f, 0f);
		go.transform.localScale = new Vector3(1f, 1f, 1f);
		
		return true;
	}
	
	public void DisplayUseSkillName(string _name, float _showDuration)
	{
		StartCoroutine(skillTag.ShowSkillName(_name, _showDuration));
	}

	/// <summary>
	/// Fills the hide-panel background with a blurred capture based on the main camera's depth. The
	/// color is set to white so the texture shows untinted.
	/// </summary>
	public void CreateBlurImage()
	{
		RawImage rawImage = bg_HideBattlePanel.GetComponent<RawImage>();
		rawImage.texture = ISingletonDontDestroy<BackgroundBlur>.Instance.CreateBlurImage(Camera.main.depth, null);
		rawImage.color = Color.white;
	}

	/// <summary>
	/// Hides the HUD background and all battle UI, then sets the goal text and shows it. Next it
	/// waits _effectDelay, plays the transition and waits 2.5 seconds more, so a caller yielding on
	/// this resumes after the intro.
	/// </summary>
	public IEnumerator OnBattleStart(float _effectDelay)
	{
		popupWindowHudBG.SetActive(false);

		ShowUI(false);
			
		// Positive stage IDs read the goal from the stage table and localize it. Otherwise only
		// Test battles get the tutorial goal; any other type keeps whatever text the goal already
		// had.
		if(StageManager.StageUniqueID > 0)
		{
			string goalContent = Localization.Get(ClientTableDataBaseDefine.Stage.GetStringColumn(StageManager.StageUniqueID, FieldStageInfo.FIELD.BATTLE_GOAL));
			battleGoal.SetGoalContent(goalContent);
		}
		else
		{
			// 튜토리얼맵인 경우에만 출력..
			if(StageManager.BattleType == ClientGameDefine.BattleType.Test)
			{
				string goalContent = Localization.Get("tutorial_battlegoal");
				battleGoal.SetGoalContent(goalContent);
			}
		}
		battleGoal.OnShow();
		
		yield return new WaitForSeconds(_effectDelay );

		if(uiTransition)
		{
			uiTransition.gameObject.SetActive(true);
			uiTransition.StartEffect(0);
		}

		yield return new WaitForSeconds( 2.5f );
	}

	/// <summary>
	/// Hides battle UI, captures the blurred background and closes the chat and chat info popups if
	/// open. A loss starts loading the lose popup. Three timed steps totaling 2.3 seconds run the
	/// transition, drop the vignette and show the background. The main camera then turns off, and
	/// the coroutine waits for the popup flag before showing the result chosen by outcome and type.
	/// </summary>
	public IEnumerator OnBattleEnd()
	{
		ShowUI(false);

		CreateBlurImage();

		if(ChatManager._instance != null && ChatManager._instance.gameObject.activeSelf == true)
		{
			ChatManager._instance.OnClickCloseButton();
			dontTouch.SetActive (false);
		}
		if(_citeminfo.gameObject.activeInHierarchy == true)
		{
			_citeminfo.gameObject.SetActive(false);
		}
		if(_cheroinfo.gameObject.activeInHierarchy == true)
		{
			_cheroinfo.gameObject.SetActive(false);
		}

		// StartCoroutine runs the lose loader up to its first yield immediately, so
		// finishLoadResultPopup is already false before the polling loop below and the lose popup
		// is awaited too. For Arena the loader does nothing, and the PvP result loaded earlier is
		// reused.
		if(!BattleController.isVictory)
		{
			// 승패를 나누어 프리팹 로딩..
			StartCoroutine(LoadBattleUIPopupLose());
		}

		commonButtons.ShowCommonButtonsUIFX(false);
		
		yield return new WaitForSeconds(0.3f);

		if(uiTransition)
		{
			uiTransition.StartEffect(0);
		}

		yield return new WaitForSeconds(0.5f);

		if(uiVignette)
		{
			uiVignette.DisableVignette();
		}

		if(bg_HideBattlePanel)
		{
			bg_HideBattlePanel.SetActive(true);
		}
		
		yield return new WaitForSeconds(1.5f);
		CameraControler.MainCamera.enabled = false;
		
		// Holds here until a loader callback sets the flag, checking once per frame.
		while(finishLoadResultPopup == false)
		{
			yield return null;
		}

		// Victory: Arena uses the PvP result and Raid shows raidWinPopup. Scenario uses the bard
		// result, and other types use the PvE result with its play time filled in. Defeat: Arena
		// still uses the PvP result; every other type uses the lose result.
		if(BattleController.isVictory)
		{
			if(StageManager.BattleType == ClientGameDefine.BattleType.Arena)
			{
				battleResult = battleResultPVP;
			}
			else if (StageManager.BattleType == ClientGameDefine.BattleType.Raid)
			{
				if(raidWinPopup)
				{
					raidWinPopup.gameObject.SetActive(true);
					
					// Execute Menu
					StartCoroutine( raidWinPopup.OnShow() );
				}
			}
			else if(StageManager.BattleType == ClientGameDefine.BattleType.Scenario)
			{
				battleResult = battleResultBard;
			}
			else
			{		
				if(battleResultPVE)
				{
					battleResult = battleResultPVE;
					battleResultPVE.infoWindow.SetResultPlayTime();
				}
			}
		}
		else
		{
			if(StageManager.BattleType == ClientGameDefine.BattleType.Arena)
			{
				battleResult = battleResultPVP;
			}
			else
			{
				battleResult = battleResultLose;
			}
		}

		if(battleResult)
		{
			battleResult.gameObject.SetActive(true);
			
			// Execute Menu
			StartCoroutine( battleResult.OnShow() );
		}
	}

	/// <summary>
	/// Loads only the result popup for the current battle type that is not already held. If it is
	/// held, nothing loads and the flag is set at once. Scenario passes the BattleUI loading type;
	/// the others pass None. Example: Arena with no PvP result loads
	/// ui/battleui/battleresult_pvp.abd.
	/// </summary>
	public IEnumerator LoadBattleUIPopupParts()
	{
		finishLoadResultPopup = false;

		// Part UI
		string battleUIPartName = string.Empty;
		ABLoadingType abtype = ABLoadingType.None;

		if(StageManager.BattleType == ClientGameDefine.BattleType.Arena)
		{
			if(battleResultPVP == null)
			{
				battleUIPartName = "BattleResult_PVP";
			}
		}
		else if(StageManager.BattleType == ClientGameDefine.BattleType.Raid)
		{
			if(raidWinPopup == null)
			{
				battleUIPartName = "Popup_RaidResult";
			}
		}
		else if(StageManager.BattleType == ClientGameDefine.BattleType.Scenario)
		{
			if(battleResultBard == null)
			{
				battleUIPartName = "BattleResult_BardSong";
				abtype = ABLoadingType.BattleUI;
			}
		}
		else
		{
			if(battleResultPVE == null)
			{
				battleUIPartName = "BattleResult_PVE";
			}
		}

		if(battleUIPartName != string.Empty)
		{
			string battleUIPartBundleName = "ui/battleui/" + battleUIPartName.ToLower() + ".abd";
			yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(battleUIPartBundleName, battleUIPartName, CallbackGetBattleUIPopupParts, SafeInstantiater.InstantiateType.UI, true, abtype));
		}
		else
		{
			finishLoadResultPopup = true;
		}
	}

	/// <summary>
	/// Arena has no separate lose popup. For Arena this ends without loading anything or touching
	/// the flag.
	/// </summary>
	public IEnumerator LoadBattleUIPopupLose()
	{
		if(StageManager.BattleType != ClientGameDefine.BattleType.Arena)
		{
			finishLoadResultPopup = false;

			// Part UI
			string battleUIPartName = "BattleResult_Lose";
			string battleUIPartBundleName = "ui/battleui/" + battleUIPartName.ToLower() + ".abd";
			yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(battleUIPartBundleName, battleUIPartName, CallbackGetBattleUIPopupParts, SafeInstantiater.InstantiateType.UI, true));
		}
	}
	
	/// <summary>
	/// Sets the flag before the cast, so OnBattleEnd is released even when the loaded object is
	/// null. The popup stays inactive under battlePopupTransformParent until OnBattleEnd activates
	/// it.
	/// </summary>
	public bool CallbackGetBattleUIPopupParts(UnityEngine.Object obj, string abName)
	{
		finishLoadResultPopup = true;
			
		GameObject go = (GameObject)obj;
		if(go)
		{
			go.SetActive(false);
			go.transform.SetParent(battlePopupTransformParent, false);
			SetTypeBattleResult(go);
		}

		return true;
	}

	/// <summary>
	/// Sorts a loaded popup into its typed slot by the component it carries. battleResultLose is
	/// reassigned on every call and becomes null for any non-lose popup. Only then are the other
	/// slots tried, each filled only while still empty, so an earlier popup is never replaced.
	/// </summary>
	void SetTypeBattleResult(GameObject _obj)
	{
		if(_obj)
		{			
			battleResultLose = _obj.GetComponent<UIBattleResultLose>();
			if(battleResultLose == null)
			{
				if(battleResultPVP == null)
				{
					battleResultPVP = _obj.GetComponent<UIBattleResultPVP>();
				}
				if(raidWinPopup == null)
				{
					raidWinPopup = _obj.GetComponent<UIPopupRaidResult>();
				}
				if(battleResultPVE == null)
				{
					battleResultPVE = _obj.GetComponent<UIBattleResultPVE>();
				}
				if(battleResultBard == null)
				{
					battleResultBard = _obj.GetComponent<UIBattleResultBardSong>();
				}
			}
		}
	}

	/// <summary>
	/// Shares finishLoadResultPopup with the result loaders: the flag goes false here and true in
	/// CallbackAccountUpWindow. OnBattleEnd therefore also waits on this window when it polls in
	/// between.
	/// </summary>
	public IEnumerator LoadAccountUpWindow()
	{
		finishLoadResultPopup = false;

		// Part UI
		string battleUIPartName = "Popup_AccountLVUp";
		string battleUIPartBundleName = "ui/battleui/" + battleUIPartName.ToLower() + ".abd";
		yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(battleUIPartBundleName, battleUIPartName, CallbackAccountUpWindow, SafeInstantiater.InstantiateType.UI, true));
	}

	/// <summary>
	/// Parents the popup under layerPopupCanvas rather than the battle popup parent, and does not
	/// deactivate it the way result popups are.
	/// </summary>
	bool CallbackAccountUpWindow(UnityEngine.Object obj, string abName)
	{
		finishLoadResultPopup = true;

		GameObject go = (GameObject)obj;
		go.transform.SetParent(layerPopupCanvas.transform, false);
		popupAccountLVUp = go.GetComponent<UIPopupAccountLVUp>();

		return true;
	}

	/// <summary>
	/// Makes sure the popup canvas is on before toggling the statistics window. Hiding the window
	/// leaves the canvas active.
	/// </summary>
	public void ShowStatisticsWindow(bool _show)
	{
		if(battlePopupCanvas.activeSelf == false)
		{
			battlePopupCanvas.SetActive(true);
		}
		battleStatisticsPopup.gameObject.SetActive(_show);
	}

	public void SetStageName(string _name)
	{
		if(scenePanel)
		{
			scenePanel.SendMessage("SetStageName", _name, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Turn 3 enables vignette variant 0 and turn 1 enables variant 1. Values above 3 disable the
	/// vignette, and turns 0 and 2 leave it as it was. The limit-turn panel is activated if hidden,
	/// then given the turn and the action count out of actionMax.
	/// </summary>
	public void SetBattleTurnInfo(byte turn, byte actionCount, byte actionMax)
	{
		if(turn == 3)
		{
			if(uiVignette)
			{
				uiVignette.EnableVignette(0);
			}
		}
		else if(turn == 1)
		{
			if(uiVignette)
			{
				uiVignette.EnableVignette(1);
			}
		}
		else if(turn < 0 || turn > 3)
		{
			if(uiVignette)
			{
				uiVignette.DisableVignette();
			}
		}

		if(battleLimitTurn)
		{
			if(battleLimitTurn.gameObject.activeSelf == false)
			{
				battleLimitTurn.gameObject.SetActive(true);
			}

			battleLimitTurn.SetTotalLimitTurnValue(turn);
			battleLimitTurn.SetTurnCountValue(actionCount, actionMax);
		}
	}

	public void SetGold(int _gold)
	{
		if(scenePanel)
		{
			scenePanel.SendMessage("SetGold", _gold, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void SetBookCount(int _count)
	{
		if(scenePanel)
		{
			scenePanel.SendMessage("SetBookCount", _count, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void SetBagCount(int _count)
	{
		if(scenePanel)
		{
			scenePanel.SendMessage("SetBagCount", _count, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void SetTreasureBoxCount(int _count)
	{
		if(scenePanel)
		{
			scenePanel.SendMessage("SetTreasureBoxCount", _count, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void StartBattleTimer()
	{
		if(scenePanel)
		{
			scenePanel.SendMessage("StartBattleTimer", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Sends _pause unchanged to a receiver named OnEnableBattleTimer, so what true means is
	/// decided by that receiver.
	/// </summary>
	public void BattleTimePause(bool _pause)
	{
		if(scenePanel)
		{
			scenePanel.SendMessage("OnEnableBattleTimer", _pause, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Returns the time from the scene panel's UIPveBattlePanel. It returns empty when no panel is
	/// loaded or the panel has no such component.
	/// </summary>
	public string GetCurrentBattleTime()
	{
		if(scenePanel)
		{
			UIPveBattlePanel pveBattlePanel = scenePanel.GetComponent<UIPveBattlePanel>();
			if(pveBattlePanel)
			{
				return pveBattlePanel.GetCurrentBattleTime();
			}
		}
		
		return string.Empty;
	}

	/// <summary>
	/// Callers set this before starting a LoadReward coroutine; each one does nothing while it is
	/// null. Each load receives the value it holds when the load begins, along with _param1.
	/// </summary>
	public static ABFunctionTDBID callbackItemIconImageFunc;

	/// <summary>
	/// Loads the hero's icon sprite from that hero's icon bundle. IDs not in the hero table load
	/// nothing.
	/// </summary>
	public static IEnumerator LoadRewardHeroImage(int _itemID, int _param1 = 0)
	{
		if(callbackItemIconImageFunc != null)
		{
			string itemSprite = string.Empty;
			string bundleName = string.Empty;

			if(ClientTableDataBaseDefine.Hero.Check(_itemID))
			{
				itemSprite = ClientGameDefine.GetHeroSprite(_itemID);
				bundleName = ClientGameDefine.GetHeroIconBundleName(_itemID);

				yield return Instance.StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(bundleName, itemSprite, callbackItemIconImageFunc, _param1, SafeInstantiater.InstantiateType.UI));
			}
		}
	}

	/// <summary>
	/// Same as the hero loader, using the equipment table, sprite and bundle.
	/// </summary>
	public static IEnumerator LoadRewardEquipmentImage(int _itemID, int _param1 = 0)
	{
		if(callbackItemIconImageFunc != null)
		{
			string itemSprite = string.Empty;
			string bundleName = string.Empty;

			if(ClientTableDataBaseDefine.Equipment.Check(_itemID))
			{
				itemSprite = ClientGameDefine.GetEquipmentSprite(_itemID);
				bundleName = ClientGameDefine.GetEquipmentIconBundleName(_itemID);

				yield return Instance.StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(bundleName, itemSprite, callbackItemIconImageFunc, _param1, SafeInstantiater.InstantiateType.UI));
			}
		}
	}

	/// <summary>
	/// Same as the hero loader, using the material table, sprite and bundle.
	/// </summary>
	public static IEnumerator LoadRewardMaterialImage(int _itemID, int _param1 = 0)
	{
		if(callbackItemIconImageFunc != null)
		{
			string itemSprite = string.Empty;
			string bundleName = string.Empty;

			if(ClientTableDataBaseDefine.Material.Check(_itemID))
			{		
				itemSprite = ClientGameDefine.GetMaterialSprite(_itemID);
				bundleName = ClientGameDefine.GetMaterialIconBundleName(_itemID);

				yield return Instance.StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(bundleName, itemSprite, callbackItemIconImageFunc, _param1, SafeInstantiater.InstantiateType.UI));
			}
		}
	}

	/// <summary>
	/// Maps a currency reward type to a sprite in the goods bundle; DIA and DIA_1 share one sprite.
	/// For other types the load still runs with the sprite name left at its initial value.
	/// </summary>
	public static IEnumerator LoadRewardGoodsImage(TypeREWARDTYPE.REWARD_TYPE _rewardType, int _param1 = 0)
	{
		if(callbackItemIconImageFunc != null)
		{
			string itemSprite = string.Empty;
			string bundleName = "ui/item/goods.abd";
			//Goods			
			if( _rewardType == TypeREWARDTYPE.REWARD_TYPE.GOLD)
			{
				itemSprite = "Lobby_big_icon_gold";
			}
			else if( _rewardType == TypeREWARDTYPE.REWARD_TYPE.DIA || _rewardType == TypeREWARDTYPE.REWARD_TYPE.DIA_1)
			{
				itemSprite = "Lobby_big_icon_garnet";
			}
			else if( _rewardType == TypeREWARDTYPE.REWARD_TYPE.CASH )
			{
				itemSprite = "Lobby_big_icon_crystal";
			}
			else if( _rewardType == TypeREWARDTYPE.REWARD_TYPE.FAVORITY )
			{
				itemSprite = "Lobby_big_icon_friendship_point";
			}
			else if( _rewardType == TypeREWARDTYPE.REWARD_TYPE.PVP_POINT )
			{
				itemSprite = "Lobby_big_icon_arena_coin";
			}
			else if( _rewardType == TypeREWARDTYPE.REWARD_TYPE.BARD_SONG_POINT )
			{
				itemSprite = "Lobby_big_icon_mandolin";
			}

			yield return Instance.StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(bundleName, itemSprite, callbackItemIconImageFunc, _param1, SafeInstantiater.InstantiateType.UI));
		}
	}

	/// <summary>
	/// Maps a score to a tier row, then loads that tier's opponent icon sprite from its bundle,
	/// lower-casing the bundle name. Does nothing while callbackTierIconImageFunc is null.
	/// </summary>
	public static IEnumerator LoadPvpRankImage(uint _score)
	{
		if(callbackTierIconImageFunc != null)
		{
			int uid = ClientTableDataBaseDefine.PVP_TIER_INFO.GetPvpTierUIDByScore(_score);

			string bundleName = ClientTableDataBaseDefine.PVP_TIER_INFO.GetStringColumn(uid, FieldPVPTIERINFO.FIELD.TIER_ICON_AB);
			string sprite = ClientTableDataBaseDefine.PVP_TIER_INFO.GetStringColumn(uid, FieldPVPTIERINFO.FIELD.OPPONENT_ICON_SPRITE );

			yield return Instance.StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(bundleName.ToLower(), sprite, callbackTierIconImageFunc, SafeInstantiater.InstantiateType.UI));
		}
	}

	/// <summary>
	/// Loads the two tier icons one after the other because they share the static callback. The
	/// blue callback is set and its load awaited, then the red one. The callback is cleared at the
	/// end, so later tier loads without a new callback do nothing.
	/// </summary>
	public IEnumerator SetPvpRankImages(uint _blueScore, uint _RedScore)
	{
		callbackTierIconImageFunc = CallbackSetBlueTeamRankImage;
		yield return StartCoroutine(LoadPvpRankImage(_blueScore));
		
		callbackTierIconImageFunc = CallbackSetRedTeamRankImage;
		yield return StartCoroutine(LoadPvpRankImage(_RedScore));
		
		callbackTierIconImageFunc = null;
	}

	public static ABFunction callbackTierIconImageFunc;

	/// <summary>
	/// Builds a sprite covering the whole loaded texture with a centered pivot and puts it on the
	/// blue tier icon. Expects BattleController.Instance to be a PVPBattleController; the null test
	/// only skips the icon when no controller exists.
	/// </summary>
	bool CallbackSetBlueTeamRankImage(UnityEngine.Object obj, string abName)
	{
		Texture2D texture = (Texture2D)obj;
		PVPBattleController pvpController = ( (PVPBattleController)BattleController.Instance );
		if(pvpController)
		{
			pvpController.pvpBattlePanel.blueTierIcon.sprite = Sprite.Create((Texture2D)obj, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			
			// 스프라이트 로딩이 끝나고 흰색으로 텍스쳐 노출...
			pvpController.pvpBattlePanel.blueTierIcon.color = Color.white;
		}
		
		return true;
	}
	
	/// <summary>
	/// Same as the blue callback, applied to the red tier icon.
	/// </summary>
	bool CallbackSetRedTeamRankImage(UnityEngine.Object obj, string abName)
	{
		Texture2D texture = (Texture2D)obj;
		PVPBattleController pvpController = ( (PVPBattleController)BattleController.Instance );
		if(pvpController)
		{
			pvpController.pvpBattlePanel.redTierIcon.sprite = Sprite.Create((Texture2D)obj, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			
			// 스프라이트 로딩이 끝나고 흰색으로 텍스쳐 노출...
			pvpController.pvpBattlePanel.redTierIcon.color = Color.white;
		}
		
		return true;
	}

	/// <summary>
	/// Chooses the sprite column by _spriteIDNum: 2 gives the opponent icon, 3 the result icon, and
	/// any other value, including the default 1, the tier icon. Tier grades not in the table load
	/// nothing.
	/// </summary>
	public static IEnumerator LoadTierIconImage(int _tierGrade, int _spriteIDNum = 1)
	{
		if(callbackTierIconImageFunc != null)
		{
			string bundleName = string.Empty;
			string sprite = string.Empty;
			
			if(ClientTableDataBaseDefine.PVP_TIER_INFO.Check(_tierGrade))
			{
				bundleName = ClientTableDataBaseDefine.PVP_TIER_INFO.GetStringColumn(_tierGrade, FieldPVPTIERINFO.FIELD.TIER_ICON_AB);

				if(_spriteIDNum == 2)
				{
					sprite = ClientTableDataBaseDefine.PVP_TIER_INFO.GetStringColumn(_tierGrade, FieldPVPTIERINFO.FIELD.OPPONENT_ICON_SPRITE);
				}
				else if(_spriteIDNum == 3)
				{
					sprite = ClientTableDataBaseDefine.PVP_TIER_INFO.GetStringColumn(_tierGrade, FieldPVPTIERINFO.FIELD.RESULT_ICON_SPRITE);
				}
				else
				{
					sprite = ClientTableDataBaseDefine.PVP_TIER_INFO.GetStringColumn(_tierGrade, FieldPVPTIERINFO.FIELD.TIER_ICON_SPRITE);
				}

				yield return Instance.StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(bundleName.ToLower(), sprite, callbackTierIconImageFunc, SafeInstantiater.InstantiateType.UI));
			}
		}
	}

	public IEnumerator OnShowContinueGameWindow(float _delay)
	{
		yield return new WaitForSeconds(_delay);

		ShowContinueGameWindow(true);
	}

	/// <summary>
	/// Common button effects show only while the window is hidden, so the window and the effects
	/// always flip together.
	/// </summary>
	public void ShowContinueGameWindow(bool _show)
	{
		continueWindow.Show(_show, UIBattleContinueWindow.BattleNotifyPopupType.BattleContinue);
		commonButtons.ShowCommonButtonsUIFX(!_show);
	}

	/// <summary>
	/// Daily, weekly and monthly mission completions hide the NPC image, use the mission title and
	/// activate the matching mission image. Any other tab loads a hero face for _GetIconId into
	/// NPCImage and uses the achievement title. In both cases the description is localized from
	/// _GetDescText before the popup is shown.
	/// </summary>
	public void ShowAchievement(ushort _GetIconType, ushort _GetIconId, string _GetDescText, TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP _MyKind)
	{
		AchievementPopupController.gameObject.SetActive(true);

		if(_MyKind == TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.MAX_ACHIEVEDAILY 
			|| 
			_MyKind == TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.MAX_ACHIEVEWEEKLY 
			|| 
			_MyKind == TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.MAX_ACHIEVEMONTHLY
		   )
		{
			// NPC
			NPCImage.gameObject.SetActive(false);

			TitleText.text = Localization.Get("Mission_Complete");
			switch(_MyKind)
			{
			case TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.MAX_ACHIEVEDAILY:
				DayMissionImage1.SetActive(true);
				break;
			case TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.MAX_ACHIEVEWEEKLY:
				WeekMissionImage1.SetActive(true);
				break;
			case TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.MAX_ACHIEVEMONTHLY:
				MonthMissionImage1.SetActive(true);
				break;
			}
		}
		else
		{	
			string bundleName = ClientGameDefine.GetHeroIconBundleName(_GetIconId);
			string sprite = ClientGameDefine.GetHeroIconName(_GetIconId);

			StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(bundleName, sprite, GetUnitFaceImage, SafeInstantiater.InstantiateType.UI));

			TitleText.text = Localization.Get("Achievement_Complete");
		}

		DescriptionText.text = Localization.Get(_GetDescText);

		AchievementPopupController.ShowAchievementUI();
	}

	/// <summary>
	/// Builds a full-size sprite with a centered pivot. The load runs alongside ShowAchievement, so
	/// the face can appear after the popup is already shown.
	/// </summary>
	bool GetUnitFaceImage(UnityEngine.Object obj, string abName)
	{
		Texture2D texture = (Texture2D)obj;
		NPCImage.sprite = Sprite.Create((Texture2D)obj, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		
		return true;
	}

	public void SetTutorialUI()
	{
		upperPauseBtn.SetActive( false );
		upperChatBtn.SetActive( false );
	}
	public void SetHeroInfo()
	{
		_cheroinfo.gameObject.SetActive(true);
	}
	
	public void SetItemInfo()
	{
		_citeminfo.gameObject.SetActive(true);
	}

	/// <summary>
	/// When an event scene name is available, this hides the wait indicator, resets the battle,
	/// stores the name as a contents-open cinematic and shows the cinematic loading screen.
	/// Otherwise it goes to OnClickToLobby.
	/// </summary>
	public void PlayContentsOpenScene()
	{
		if(ContentsManager.GetEventScene() != null && ContentsManager.GetEventScene().Length > 0)
		{
			Main.Instance.HideWait();
			BattleController.Instance.ResetBattle(true);
			StageManager.CinematicName = ContentsManager.GetEventScene();
			StageManager.CinematicType = CinematicType.ContentsOpen;
			LoadingScreen.Instance.Show(LoadingType.Cinematic, true);
		}
		else
		{
			OnClickToLobby();
		}
	}
}
