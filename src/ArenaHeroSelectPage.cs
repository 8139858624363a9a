/*
 * Runs the arena hero draft screen. The player and an opponent take turns filling five deck slots
 * each, then may reorder their own slots before battle. Clicks on the owned-hero list and on the
 * player's slot row become pick, unpick or swap requests. These go to the server, or are applied
 * to the local decks at once when ClientGlobalDefine.clientOnly is set. Server replies bound in
 * NetInit write into the two arena decks and ArenaManager, and RefreshJoinHeroList then redraws
 * slots, list locks and highlight frames. SelectPhase and ArenaManager.SelectTurn move on only
 * through ConfirmSelect, and they decide which clicks count, where picks land and how long the
 * LateUpdate countdown runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EN_SERVER_COMMON;
using UnityEngine;

/// <summary>
/// Scene references below are wired in the inspector. The child counts of the two hero grids decide
/// how many slot icons Initialize creates.
/// </summary>
public class ArenaHeroSelectPage : RevertiblePage
{
	#region Select Delegate
	public GameObject playerPhaseState;
	public GameObject otherPlayerPhaseState;
	public GameObject blueTeamSelect;
	public GameObject redTeamSelect;
	public GameObject defaultBG;

	public UIGrid playerHeroGrid;
	public UIGrid otherPlayerHeroGrid;

	/// <summary>
	/// Highlight frames, one per deck slot. SetActiveSlotEffect reads indices 0 to 4, so it shows
	/// no frame at all if the array picked for the current turn has fewer than five entries.
	/// </summary>
	public GameObject[] playerSlotEffect;
	public GameObject[] otherPlayerSlotEffect;
	/// <summary>
	/// During the reorder phase these are shown on every slot except the swap origin, following
	/// changeOrgSlotIndex.
	/// </summary>
	public GameObject[] playerChangeSlotEffect;

	public UIButton confirmHeroButton;
	public GameObject confirmHeroButtonLock;
	public UILabel confirmHeroButtonLabel;
	public UILabel timeLabel;
	public UILabel leftTimeLabel;
	public UILabel guideLabel;
	public GameObject timeWarningSprite;

	public GameObject selectedHeroSlot;
	/// <summary>
	/// Preview icon that Initialize creates under selectedHeroSlot. DisplaySelectedHero fills it
	/// with the hero being considered before the confirm button is pressed.
	/// </summary>
	private HeroSlot selectedHero;
	public UILabel selectedHeroNameLabel;
	public UILabel selectedHeroNicknameLabel;
	public UILabel selectedHeroBattlePowerLabel;
	public UILabel selectedHeroAttackRangeLabel;
	public UILabel selectedHeroMoveRangeLabel;

	public UIGrid skillGrid;

	public GameObject heroIconPrefab;
	public GameObject skillSlotPrefab;

	/// <summary>
	/// Turned on when four seconds or fewer remain in the reorder phase, and turned off again by
	/// Reset.
	/// </summary>
	public GameObject screenCollider;
	/// <summary>
	/// Reorder-phase UI. It is shown when LastChange begins and hidden for the last four seconds.
	/// </summary>
	public GameObject changePick;

	public GameObject selectHeroUI;

	public UISprite changeSymbolSprite1;
	public UISprite changeSymbolSprite2;

	public UILabel playerTeamLabel;
	public UILabel playerName;
	public UILabel playerScoreLabel;
	public UISprite playerTierSprite;
	public GameObject playerTimeArrow;

	public UILabel otherPlayerTeamLabel;
	public UILabel otherPlayerName;
	public UILabel otherPlayerScoreLabel;
	public UISprite otherPlayerTierSprite;
	public GameObject otherPlayerTimeArrow;

	public HeroListSort sortButton;
	public HeroScrollHandler heroScrollhandler;

	public Transform skillTooltipPos;
	#endregion

	#region Select Feature

	/// <summary>
	/// Deck slot index of the first hero clicked in the reorder phase, or -1 while no swap origin
	/// is chosen. The next slot click swaps with this one.
	/// </summary>
	int changeOrgSlotIndex = -1;
	/// <summary>
	/// Seconds spent in the current phase. The SelectPhase setter sets it back to zero, so each
	/// phase starts with its full time limit.
	/// </summary>
	float selectTime;
	/// <summary>
	/// Both values are 0 when nothing is previewed. DisplaySelectedHero hides the preview panel if
	/// either one is 0.
	/// </summary>
	int selectedHeroID;
	long selectedHeroKey;
	/// <summary>
	/// Network handlers are bound before the UI is built. NetInit's flag stops a second call from
	/// registering them again.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		NetInit();
		Initialize();
	}

	/// <summary>
	/// Each time the page is shown, the shared arena state and both decks are cleared and the UI is
	/// rebuilt. Only then is the loading-complete packet sent, so the page is already in its
	/// opening First2Hero state when it goes out.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();
		ArenaManager.Reset();
		Reset();
		RefreshAll();
		SetActiveSlotEffect(SelectPhase, ArenaManager.SelectTurn);
		ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/ui.abd", "matchmakingqueued", SoundManager.SoundType.UI, null);
		ISingletonWithPrefab<SoundManager>.Instance.PlayBGM("BGM_Arena_Select_Hero", true);

		SendLoadingComplete();
	}

	public override void ResourceMenuShow()
	{
		if (ResourceMenu.Instance != null)
			ResourceMenu.Instance.SetDisplayType(this, ResourceMenu.GoodsGroup.Arena);
	}

	/// <summary>
	/// Setting the phase to None stops the LateUpdate countdown, so a hidden page never reaches
	/// TimeOver.
	/// </summary>
	private void OnDisable()
	{
		SelectPhase = ArenaSelectHeroPhase.None;
		ArenaManager.Phase = ArenaPhase.None;
	}

	void Initialize()
	{
		goBackEvent = OnGoBackEvent;
		goToLobbyEvent = OnGoToLobbyEvent;

		heroScrollhandler.SetCallFunc(OnClickAcquiredHeroSlot);

		// Creates four skill slots. DisplaySelectedHero uses each child's position in skillGrid as
		// its skill index.
		for (int i = 0; i < 4; i++)
		{
			GameObject skillIcon = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(skillSlotPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
			skillIcon.name = "SkillIcon_" + i;
			skillIcon.transform.parent = skillGrid.transform;
			skillIcon.transform.localPosition = Vector3.zero;
			skillIcon.transform.localScale = Vector3.one;
		}

		// Creates one clickable icon per player grid cell. The name suffix is the slot index, and
		// PopHeroIconAtJoinSlot reads it back with int.Parse, so the HeroSlot_ prefix must match
		// in both places.
		for (int i = 0; i < playerHeroGrid.GetChildList().Count; i++)
		{
			GameObject heroIcon = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(heroIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
			heroIcon.name = "HeroSlot_" + i;
			heroIcon.transform.parent = playerHeroGrid.GetChild(i);
			heroIcon.transform.localPosition = Vector3.zero;
			heroIcon.transform.localScale = Vector3.one;

			HeroSlot heroSlot = heroIcon.GetComponent<HeroSlot>();
			if (heroSlot == null)
				continue;

			// NGUI binds this delegate by method name and passes the icon as its only argument.
			// Renaming PopHeroIconAtJoinSlot therefore breaks the click without any compile error.
			EventDelegate del = new EventDelegate(gameObject.GetComponent<ArenaHeroSelectPage>(), "PopHeroIconAtJoinSlot");
			del.parameters[0] = ClientUtilityDefine.MakeParameter(heroIcon, typeof(GameObject));

			EventDelegate.Add(heroSlot.eventButton.onClick, del);
		}

		// Opponent slot icons get no click handler. RefreshJoinHeroList only draws into them.
		for (int i = 0; i < otherPlayerHeroGrid.GetChildList().Count; i++)
		{
			GameObject heroIcon = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(heroIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
			heroIcon.name = "OtherPlayerHeroSlot_" + i;
			heroIcon.transform.parent = otherPlayerHeroGrid.GetChild(i);
			heroIcon.transform.localPosition = Vector3.zero;
			heroIcon.transform.localScale = Vector3.one;
		}

		GameObject defaultHeroSlot = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(heroIconPrefab, SafeInstantiater.InstantiateType.UI) as GameObject;
		defaultHeroSlot.name = "SelectHeroIcon";
		defaultHeroSlot.transform.parent = selectedHeroSlot.transform;
		defaultHeroSlot.transform.localPosition = Vector3.zero;
		defaultHeroSlot.transform.localScale = Vector3.one;
		selectedHero = defaultHeroSlot.GetComponent<HeroSlot>();
	}

	void Reset()
	{
		sortButton.OnSoringReSet(AcquiredUnitList.Condition.NONE_NOTEXP_NOTSKILL);
		sortButton.InitSortButton();
		UnitDeckManager.ClearDeck(__DECK__.DECK_ARENA_PLAYER);
		UnitDeckManager.ClearDeck(__DECK__.DECK_ARENAOTHER_PLAYER);
		isSendPacket = false;
		screenCollider.SetActive(false);
		changePick.SetActive(false);
		heroScrollhandler.Init();
		ReleaseSelect();
		changeOrgSlotIndex = -1;
		SetChangeSlotEffect();

		playerScoreLabel.text = ArenaManager.Score.ToString();
		otherPlayerScoreLabel.text = ArenaManager.OtherPlayerELOScore.ToString();

		// The first-pick flag decides which side opens. The phase is set to First2Hero only after
		// this call, and the team texts and colors below read ArenaManager.PlayerTeam, so that
		// value must already be set.
		if (ArenaManager.IsFirstSelect)
			ChangeSelectTurn(SelectHeroTurn.Player);
		else
			ChangeSelectTurn(SelectHeroTurn.OtherPlayer);

		// Any team value other than Blue is labeled as Red here.
		if (ArenaManager.PlayerTeam == TeamColor.Blue)
		{
			playerTeamLabel.text = Localization.Get("Blue");
			otherPlayerTeamLabel.text = Localization.Get("Red");
		}
		else
		{
			playerTeamLabel.text = Localization.Get("Red");
			otherPlayerTeamLabel.text = Localization.Get("Blue");
		}

		SelectPhase = ArenaSelectHeroPhase.First2Hero;

		SetSlotEffectColor(playerSlotEffect, ArenaManager.PlayerTeam);
		SetChangeSlotEffectColor(playerChangeSlotEffect, ArenaManager.PlayerTeam);

		SetSlotEffectColor(otherPlayerSlotEffect, ArenaManager.OtherPlayerTeam);

		// Each arrow takes the color of its own side: the player arrow uses PlayerTeam and the
		// opponent arrow uses OtherPlayerTeam.
		UISprite[] blueLeftSprite = playerTimeArrow.GetComponentsInChildren<UISprite>();
		UISprite[] redLeftSprite = otherPlayerTimeArrow.GetComponentsInChildren<UISprite>();

		TweenColor[] blueTweenColor = playerTimeArrow.GetComponentsInChildren<TweenColor>();
		TweenColor[] redTweenColor = otherPlayerTimeArrow.GetComponentsInChildren<TweenColor>();

		SetTimeArrowTweenColor(blueLeftSprite, blueTweenColor, ArenaManager.PlayerTeam);
		SetTimeArrowTweenColor(redLeftSprite, redTweenColor, ArenaManager.OtherPlayerTeam);

		UIScrollView scrollview = GetComponentInChildren<UIScrollView>();
		if (scrollview != null)
			scrollview.ResetPosition();
	}

	/// <summary>
	/// Clears the previewed hero. DisplaySelectedHero then sees the zero values and hides the
	/// preview panel.
	/// </summary>
	void ReleaseSelect()
	{
		selectedHeroID = 0;
		selectedHeroKey = 0;
		DisplaySelectedHero();
	}

	/// <summary>
	/// The first tween fades from the team's active color to its disabled color, and every later
	/// tween fades the other way, so those pieces run opposite to the first. Sprite names change
	/// only for Blue or Red; any other team leaves them as they are.
	/// </summary>
	void SetTimeArrowTweenColor(UISprite[] _sprite, TweenColor[] tweenColor, TeamColor _team)
	{
		for (int i = 0; i < tweenColor.Length; i++)
		{
			if (i == 0)
			{
				tweenColor[i].from = GetColor(_team, true);
				tweenColor[i].to = GetColor(_team, false);
			}
			else
			{
				tweenColor[i].from = GetColor(_team, false);
				tweenColor[i].to = GetColor(_team, true);
			}


		}

		for (int i = 0; i < _sprite.Length; i++)
		{
			if (_team == TeamColor.Blue)
			{
				_sprite[i].spriteName = "Lobby_pvp_arrow_pick_2";
			}
			else if (_team == TeamColor.Red)
			{
				_sprite[i].spriteName = "Lobby_pvp_arrow_pick_3";
			}
		}
	}

	/// <summary>
	/// Returns white for a team other than Blue, Red or None. For None it ignores _active and
	/// returns the window frame color.
	/// </summary>
	Color GetColor(TeamColor _team, bool _active)
	{
		Color color = Color.white;

		if (_team == TeamColor.Blue)
		{
			if (_active == true)
				color = ClientGameDefine.activedBlue;
			else if (_active == false)
				color = ClientGameDefine.disabledBlue;
		}
		else if (_team == TeamColor.Red)
		{
			if (_active == true)
				color = ClientGameDefine.activedRed;
			else if (_active == false)
				color = ClientGameDefine.disabledRed;
		}
		else if (_team == TeamColor.None)
		{
			color = ClientGameDefine.windowFrameColor;
		}

		return color;
	}

	/// <summary>
	/// Both counts as the player's turn: the player label is lit and the opponent label is dimmed.
	/// Outline colors depend only on the team. The time label takes the acting side's active color,
	/// and for any other turn value it keeps its previous color.
	/// </summary>
	void SetUIColor(SelectHeroTurn _turn)
	{
		bool player = false;
		bool otherPlayer = false;
		if (_turn == SelectHeroTurn.Player || _turn == SelectHeroTurn.Both)
			player = true;
		else if (_turn == SelectHeroTurn.OtherPlayer)
			otherPlayer = true;

		playerTeamLabel.color = GetColor(ArenaManager.PlayerTeam, player);
		otherPlayerTeamLabel.color = GetColor(ArenaManager.OtherPlayerTeam, otherPlayer);

		if (ArenaManager.PlayerTeam == TeamColor.Blue)
		{
			playerTeamLabel.effectColor = ClientGameDefine.outlineBlue;
			otherPlayerTeamLabel.effectColor = ClientGameDefine.outlineRed;
		}
		else
		{
			playerTeamLabel.effectColor = ClientGameDefine.outlineRed;
			otherPlayerTeamLabel.effectColor = ClientGameDefine.outlineBlue;
		}

		if (_turn == SelectHeroTurn.Player || _turn == SelectHeroTurn.Both)
		{
			timeLabel.color = GetColor(ArenaManager.PlayerTeam, true);
		}
		else if (_turn == SelectHeroTurn.OtherPlayer)
		{
			timeLabel.color = GetColor(ArenaManager.OtherPlayerTeam, true);
		}
	}

	/// <summary>
	/// Chooses blue or red frame and pick-icon sprite names by team. Entries without a UISprite are
	/// skipped, and any other team leaves the names unchanged.
	/// </summary>
	void SetSlotEffectColor(GameObject[] _effectSlot, TeamColor _team)
	{
		for (int i = 0; i < _effectSlot.Length; i++)
		{
			UISprite sprite = _effectSlot[i].GetComponent<UISprite>();
			if (sprite == null)
				continue;

			if (_team == TeamColor.Blue)
			{
				sprite.spriteName = "Lobby_frame_effect_1";
			}
			else if (_team == TeamColor.Red)
			{
				sprite.spriteName = "Lobby_frame_effect_2";
			}

			Transform pickIconTrans = _effectSlot[i].transform.FindChild("PickIcon");
			if (pickIconTrans != null)
			{
				UISprite pickIconSprite = pickIconTrans.GetComponent<UISprite>();
				if (pickIconSprite != null)
				{
					if (_team == TeamColor.Blue)
					{
						pickIconSprite.spriteName = "Lobby_icon_pick_1";
					}
					else if (_team == TeamColor.Red)
					{
						pickIconSprite.spriteName = "Lobby_icon_pick_2";
					}
				}
			}
		}
	}

	/// <summary>
	/// Unlike SetSlotEffectColor, this keeps the sprite names and tints the sprites with the team's
	/// active color.
	/// </summary>
	void SetChangeSlotEffectColor(GameObject[] _effectSlot, TeamColor _team)
	{
		for (int i = 0; i < _effectSlot.Length; i++)
		{
			UISprite sprite = _effectSlot[i].GetComponent<UISprite>();
			if (sprite != null)
				sprite.color = GetColor(_team, true);

			Transform pickIconTrans = _effectSlot[i].transform.FindChild("PickIcon");
			if (pickIconTrans != null)
			{
				UISprite pickIconSprite = pickIconTrans.GetComponent<UISprite>();
				if (pickIconSprite != null)
				{
					pickIconSprite.color = GetColor(_team, true);
				}
			}
		}
	}

	/// <summary>
	/// Locking shows the lock overlay and hides the button label. Only these two objects are
	/// toggled here.
	/// </summary>
	void LockConfirmHeroButton(bool _lock)
	{
		confirmHeroButtonLock.SetActive(_lock);
		confirmHeroButtonLabel.gameObject.SetActive(!_lock);
	}

	public float GetSelectTime()
	{
		return selectTime;
	}

	ArenaSelectHeroPhase selectPhase;
	/// <summary>
	/// Every assignment through this property restarts the phase timer. Code that writes the
	/// selectPhase field directly does not reset selectTime.
	/// </summary>
	public ArenaSelectHeroPhase SelectPhase 
	{
		get
		{
			return selectPhase;
		}
		set
		{
			selectTime = 0.0f;
			selectPhase = value;
		}
	}

	/// <summary>
	/// Records the turn in ArenaManager. The team-colored backdrop appears only on the player's own
	/// turn; Both keeps the default backdrop but still unlocks the confirm button. The turn sounds
	/// are skipped while the phase is First2Hero, and the low-time warning is cleared for the new
	/// turn.
	/// </summary>
	void ChangeSelectTurn(SelectHeroTurn _turn)
	{
		ArenaManager.SelectTurn = _turn;

		defaultBG.SetActive(true);
		blueTeamSelect.SetActive(false);
		redTeamSelect.SetActive(false);
		if (_turn == SelectHeroTurn.Player)
		{
			if (ArenaManager.PlayerTeam == TeamColor.Blue)
				blueTeamSelect.SetActive(true);
			else
				redTeamSelect.SetActive(true);

			defaultBG.SetActive(false);
		}

		if (_turn == SelectHeroTurn.Player || _turn == SelectHeroTurn.Both)
		{
			playerPhaseState.SetActive(true);
			otherPlayerPhaseState.SetActive(false);
			if (_turn == SelectHeroTurn.Player)
				LockConfirmHeroButton(false);
			else if (_turn == SelectHeroTurn.Both)
				LockConfirmHeroButton(false);

			if (SelectPhase != ArenaSelectHeroPhase.First2Hero)
				ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/ui.abd", "yourturn", SoundManager.SoundType.UI, null);
		}
		else
		{
			LockConfirmHeroButton(true);
			playerPhaseState.SetActive(false);
			otherPlayerPhaseState.SetActive(true);

			if (SelectPhase != ArenaSelectHeroPhase.First2Hero)
				ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/ui.abd", "closeplayscreen", SoundManager.SoundType.UI, null);
		}

		timeWarningSprite.SetActive(false);
		SetUIColor(_turn);
	}

	/// <summary>
	/// Phases run in this order: First2Hero, Second3Hero, First3Hero, Second2Hero, LastChange.
	/// LastChange and None have no next phase here, so calling this in them leaves the phase
	/// unchanged. Entering LastChange clears the preview and opens the reorder UI.
	/// </summary>
	void NextPhase()
	{
		if (SelectPhase == ArenaSelectHeroPhase.First2Hero)
		{
			SelectPhase = ArenaSelectHeroPhase.Second3Hero;
		}
		else if (SelectPhase == ArenaSelectHeroPhase.Second3Hero)
		{
			SelectPhase = ArenaSelectHeroPhase.First3Hero;
		}
		else if (SelectPhase == ArenaSelectHeroPhase.First3Hero)
		{
			SelectPhase = ArenaSelectHeroPhase.Second2Hero;
		}
		else if (SelectPhase == ArenaSelectHeroPhase.Second2Hero)
		{
			SelectPhase = ArenaSelectHeroPhase.LastChange;

			ReleaseSelect();
			changePick.SetActive(true);
			ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/ui.abd", "countdown10seconds", SoundManager.SoundType.UI, null);

			DisplaySelectedHero();
		}

		// In clientOnly mode the opponent's picks are simulated by coroutines, started when the
		// phase becomes Second3Hero or Second2Hero.
		if (ClientGlobalDefine.clientOnly)
		{
			if (SelectPhase == ArenaSelectHeroPhase.Second3Hero)
			{
				StartCoroutine(TestOtherPlayerSelect());
			}
			else if (SelectPhase == ArenaSelectHeroPhase.Second2Hero)
			{
				StartCoroutine(TestOtherPlayerSelect2());
			}
		}
	}

	/// <summary>
	/// Worked example: in a picking phase with selectTime at 51.3, leftTime is 60 - 51 = 9, so the
	/// warning sprite appears. Once selectTime passes 60, TimeOver runs. The reorder phase uses a
	/// 10-second limit instead. The int cast drops fractions, so the label shows the full limit
	/// during the first second.
	/// </summary>
	void LateUpdate()
	{
		if (selectPhase == ArenaSelectHeroPhase.None)
			return;

		selectTime += Time.deltaTime;
		int timeLimit = 0;
		if (selectPhase == ArenaSelectHeroPhase.LastChange)
		{
			timeLimit = 10;
		}
		else
		{
			timeLimit = 60;
		}

		int leftTime = timeLimit - (int)selectTime;
		UpdateTimeAlramText(leftTime);

		if (selectTime > timeLimit)
		{
			TimeOver();
		}
	}

	/// <summary>
	/// Besides writing the number, this shows the warning sprite at 10 seconds or less in picking
	/// phases. In the reorder phase, at 4 seconds or less, it blocks input with screenCollider and
	/// hides the reorder UI. Each switch checks activeSelf first, so it fires only once.
	/// </summary>
	void UpdateTimeAlramText(int _leftTime)
	{
		if (selectPhase == ArenaSelectHeroPhase.None)
			return;

		int selectCount = 0;
		if (SelectPhase == ArenaSelectHeroPhase.First2Hero)
		{
			selectCount = 2;
		}
		else if (SelectPhase == ArenaSelectHeroPhase.Second3Hero)
		{
			selectCount = 3;
		}
		else if (SelectPhase == ArenaSelectHeroPhase.First3Hero)
		{
			selectCount = 3;
		}
		else if (SelectPhase == ArenaSelectHeroPhase.Second2Hero)
		{
			selectCount = 2;
		}

		leftTimeLabel.text = _leftTime.ToString();

		if (_leftTime <= 10 &&
			SelectPhase != ArenaSelectHeroPhase.LastChange &&
			timeWarningSprite.activeSelf == false)
		{
			timeWarningSprite.SetActive(true);
		}

		if (_leftTime <= 4 &&
			SelectPhase == ArenaSelectHeroPhase.LastChange &&
			screenCollider.activeSelf == false)
		{
			screenCollider.SetActive(true);
			changePick.SetActive(false);
		}
	}

	/// <summary>
	/// Only the player's own turn is handled. If the pick count is full, the pick is confirmed
	/// automatically; otherwise the battle is exited and the phase set to None to stop the
	/// countdown. In the reorder phase, only clientOnly mode acts, by showing the arena loading
	/// screen.
	/// </summary>
	void TimeOver()
	{
		if (SelectPhase == ArenaSelectHeroPhase.LastChange)
		{
			if (ClientGlobalDefine.clientOnly)
			{
				ISingletonWithPrefab<LoadingScreen>.Instance.Show(LoadingType.Arena);
				selectPhase = ArenaSelectHeroPhase.None;
			}
		}
		else if (ArenaManager.SelectTurn == SelectHeroTurn.Player)
		{
			if (true == IsCompleteSelectInCurrentTurn())
			{
				OnClickConfirmButton();
			}
			else
			{
				BattleController.SendBattleExit();
				selectPhase = ArenaSelectHeroPhase.None;
			}
		}
	}

	/// <summary>
	/// Compares the total number of units in the player's deck, not just this turn's picks, with
	/// the running target from GetSelectCountInPhase.
	/// </summary>
	bool IsCompleteSelectInCurrentTurn()
	{
		int pickCount = UnitDeckManager.GetUnitCount(__DECK__.DECK_ARENA_PLAYER);
		if (pickCount == GetSelectCountInPhase(SelectPhase))
			return true;

		return false;
	}

	/// <summary>
	/// Running deck totals per phase. The side that picks 2 then 3 reaches 2, then 5; the side that
	/// picks 3 then 2 reaches 3, then 5. Other phases return 0.
	/// </summary>
	int GetSelectCountInPhase(ArenaSelectHeroPhase _phase)
	{
		if (_phase == ArenaSelectHeroPhase.First2Hero)
			return 2;
		else if (_phase == ArenaSelectHeroPhase.Second3Hero)
			return 3;
		else if (_phase == ArenaSelectHeroPhase.First3Hero || _phase == ArenaSelectHeroPhase.Second2Hero)
			return 5;

		return 0;
	}
	#endregion

	#region Common
	/// <summary>
	/// Redraws the names, tiers, list locks and both slot rows, then re-sorts the owned-hero list.
	/// </summary>
	public override void RefreshAll()
	{
		base.RefreshAll();

		DisplayUserInfo();

		SetCheckInUnitTableList();

		RefreshJoinHeroList(__DECK__.DECK_ARENA_PLAYER);
		RefreshJoinHeroList(__DECK__.DECK_ARENAOTHER_PLAYER);

		sortButton.OnSortingByDefault();
	}

	void DisplayUserInfo()
	{
		playerName.text = AccountDataManager.UserName;
		otherPlayerName.text = ArenaManager.OtherPlayerName;
		ArenaManager.GetTierSprite(ArenaManager.LeagueTier, ArenaManager.TierLevel, playerTierSprite);
		ArenaManager.GetTierSprite(ArenaManager.OtherPlayerTier, ArenaManager.OtherPlayerTierLevel, otherPlayerTierSprite);
	}

	/// <summary>
	/// Hides every frame, then shows the frames for the slots being filled in this phase on the
	/// acting side. SetSlotEffectMainFrameSprite acts only on the Player turn. So on the opponent's
	/// turn, and on Both, every frame stays hidden, except the swap-origin frame in LastChange.
	/// </summary>
	void SetActiveSlotEffect(ArenaSelectHeroPhase _phase, SelectHeroTurn _turn)
	{
		for (int i = 0; i < playerSlotEffect.Length; i++)
		{
			if (playerSlotEffect[i] != null)
				playerSlotEffect[i].SetActive(false);
		}

		for (int i = 0; i < otherPlayerSlotEffect.Length; i++)
		{
			if (otherPlayerSlotEffect[i] != null)
				otherPlayerSlotEffect[i].SetActive(false);
		}

		GameObject[] targetSlotEffect = null;
		if (_turn == SelectHeroTurn.Player || _turn == SelectHeroTurn.Both)
			targetSlotEffect = playerSlotEffect;
		else if (_turn == SelectHeroTurn.OtherPlayer)
			targetSlotEffect = otherPlayerSlotEffect;

		if (targetSlotEffect == null || targetSlotEffect.Length < 5)
			return;

		if (_phase == ArenaSelectHeroPhase.First2Hero)
		{
			if (targetSlotEffect[0] != null)
				SetSlotEffectMainFrameSprite(targetSlotEffect[0], _turn, 0);
			if (targetSlotEffect[1] != null)
				SetSlotEffectMainFrameSprite(targetSlotEffect[1], _turn, 1);

			// The slot marks in the player grid are hidden in the two opening pick phases and
			// shown in the two later ones.
			SetEmptySlotImage(false, 2);
			SetEmptySlotImage(false, 3);
			SetEmptySlotImage(false, 4);
		}
		else if (_phase == ArenaSelectHeroPhase.Second3Hero)
		{
			if (targetSlotEffect[0] != null)
				SetSlotEffectMainFrameSprite(targetSlotEffect[0], _turn, 0);
			if (targetSlotEffect[1] != null)
				SetSlotEffectMainFrameSprite(targetSlotEffect[1], _turn, 1);
			if (targetSlotEffect[2] != null)
				SetSlotEffectMainFrameSprite(targetSlotEffect[2], _turn, 2);

			SetEmptySlotImage(false, 3);
			SetEmptySlotImage(false, 4);
		}
		else if (_phase == ArenaSelectHeroPhase.First3Hero)
		{
			if (targetSlotEffect[2] != null)
				SetSlotEffectMainFrameSprite(targetSlotEffect[2], _turn, 2);
			if (targetSlotEffect[3] != null)
				SetSlotEffectMainFrameSprite(targetSlotEffect[3], _turn, 3);
			if (targetSlotEffect[4] != null)
				SetSlotEffectMainFrameSprite(targetSlotEffect[4], _turn, 4);

			SetEmptySlotImage(true, 2);
			SetEmptySlotImage(true, 3);
			SetEmptySlotImage(true, 4);
		}
		else if (_phase == ArenaSelectHeroPhase.Second2Hero)
		{
			if (targetSlotEffect[3] != null)
				SetSlotEffectMainFrameSprite(targetSlotEffect[3], _turn, 3);
			if (targetSlotEffect[4] != null)
				SetSlotEffectMainFrameSprite(targetSlotEffect[4], _turn, 4);

			SetEmptySlotImage(true, 3);
			SetEmptySlotImage(true, 4);
		}
		else if (_phase == ArenaSelectHeroPhase.LastChange)
		{
			if (changeOrgSlotIndex != -1)
				if (targetSlotEffect[changeOrgSlotIndex] != null)
					targetSlotEffect[changeOrgSlotIndex].SetActive(true);
		}
	}

	/// <summary>
	/// Sets the here-mark on every hero icon in the player grid to _on. Every slot gets the same
	/// value in each call.
	/// </summary>
	void SetEmptySlotImage(bool _on , int _slotIndex)
	{
		List<Transform> slotList = playerHeroGrid.GetChildList();
		if (slotList == null)
			return;

		for (int i = 0; i < slotList.Count; i++)
		{
			HeroSlot heroSlot = slotList[i].GetComponentInChildren<HeroSlot>();
			if (heroSlot == null)
				continue;
			heroSlot._hereMarkObject.SetActive(_on);
		}
	}

	/// <summary>
	/// A slot that already holds a hero loses its frame and pick icon, and an empty slot shows
	/// both. Example: in First2Hero with slot 0 filled and slot 1 empty, only slot 1 stays framed.
	/// </summary>
	void SetSlotEffectMainFrameSprite(GameObject _slotEffect, SelectHeroTurn _turn, int _slotIndex)
	{
		if (_slotEffect == null || _turn != SelectHeroTurn.Player)
			return;

		long unitKey = UnitDeckManager.GetUnit(_slotIndex, __DECK__.DECK_ARENA_PLAYER);
		if (unitKey != 0)
			_slotEffect.gameObject.SetActive(false);
		else
			_slotEffect.gameObject.SetActive(true);

		Transform pickIconTrans = _slotEffect.transform.FindChild("PickIcon");
		if (pickIconTrans != null)
		{
			if (unitKey != 0)
				pickIconTrans.gameObject.SetActive(false);
			else
				pickIconTrans.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// With no swap origin, every change frame is hidden. With an origin, every slot except the
	/// origin is marked as a possible target.
	/// </summary>
	void SetChangeSlotEffect()
	{
		if (changeOrgSlotIndex == -1)
		{
			for (int i = 0; i < playerChangeSlotEffect.Length; i++)
			{
				if (playerChangeSlotEffect[i] != null)
					playerChangeSlotEffect[i].SetActive(false);
			}
		}
		else
		{
			for (int i = 0; i < playerChangeSlotEffect.Length; i++)
			{
				if (playerChangeSlotEffect[i] != null)
				{
					if (changeOrgSlotIndex == i)
					{
						playerChangeSlotEffect[i].SetActive(false);
					}
					else
					{
						playerChangeSlotEffect[i].SetActive(true);
					}
				}
			}
		}
	}
	#endregion

	#region HeroSlots
	/// <summary>
	/// A hero counts as the opponent's when any opponent pick has the same group and the same
	/// attribute type in the hero table, even if the unit key differs. Zero keys, and keys with no
	/// recorded pick data, are skipped.
	/// </summary>
	bool IsOtherPlayerUnit(long _heroUniqueKey, long _heroUniqueID)
	{
		List<long> list = UnitDeckManager.GetUnitList(__DECK__.DECK_ARENAOTHER_PLAYER);
		if (list == null)
			return false;

		int heroGroupID = ClientTableDataBaseDefine.Hero.GetintColumn((int)_heroUniqueID, FieldHero.FIELD.HERO_Group);
		TypeATTRIBUTE.ATTRIBUTE heroAttribute = (TypeATTRIBUTE.ATTRIBUTE)ClientTableDataBaseDefine.Hero.GetintColumn((int)_heroUniqueID, FieldHero.FIELD.HERO_AttributeType);

		for (int i = 0; i < list.Count; i++)
		{
			OtherPlayerPickHeroData pickedHero = ArenaManager.GetOtherPlayerPickHero(list[i]);

			if (list[i] == 0 || pickedHero == null)
				continue;

			int phID = pickedHero.heroID;
			int otherPlayerHeroGroupID = ClientTableDataBaseDefine.Hero.GetintColumn(phID, FieldHero.FIELD.HERO_Group);
			TypeATTRIBUTE.ATTRIBUTE otherPlayerHeroAttribute = (TypeATTRIBUTE.ATTRIBUTE)ClientTableDataBaseDefine.Hero.GetintColumn(phID, FieldHero.FIELD.HERO_AttributeType);
			if (heroGroupID == otherPlayerHeroGroupID && heroAttribute == otherPlayerHeroAttribute)
			{
				return true;
			}
		}

		return false;
	}
	#endregion

	#region SelectedHero
	/// <summary>
	/// Fills the preview icon, the stats from GetHeroRepresentStat, the four skill slots and the
	/// name and title read through the hero's gene column. The panel is shown only after all of
	/// these are set.
	/// </summary>
	void DisplaySelectedHero()
	{
		if (selectedHeroID == 0 || selectedHeroKey == 0)
		{
			selectHeroUI.SetActive(false);
			return;
		}

		selectedHero.Display(selectedHeroKey);
		int battlePower = 0;
		int moveRange = 0;
		int attackRange = 0;
		ClientGameDefine.GetHeroRepresentStat(selectedHeroKey, ref battlePower, ref moveRange, ref attackRange, false, false);

		selectedHeroBattlePowerLabel.text = battlePower.ToString();
		selectedHeroMoveRangeLabel.text = moveRange.ToString();
		selectedHeroAttackRangeLabel.text = attackRange.ToString();

		List<Transform> skillSlotList = skillGrid.GetChildList();
		for (int i = 0; i < skillSlotList.Count; i++)
		{
			HeroSkillSlot heroSkillSlot = skillSlotList[i].GetComponent<HeroSkillSlot>();
			if (heroSkillSlot == null)
				continue;

			heroSkillSlot.Display(selectedHeroKey, i, false, true);
			heroSkillSlot.SetClickType(HeroSkillSlot.ClickType.OpenSimplePopup, skillTooltipPos);
		}

		if (selectedHeroID != 0 && selectedHeroKey != 0)
		{
			string gene = ClientTableDataBaseDefine.Hero.GetStringColumn(selectedHeroID, FieldHero.FIELD.HERO_Gene);
			selectedHeroNameLabel.text = Localization.Get(gene);
			ClientGameDefine.GetUnitTitle(selectedHeroID, gene, selectedHeroNicknameLabel);
		}

		selectHeroUI.SetActive(true);
	}
	#endregion

	#region Event Delegate
	/// <summary>
	/// Ignored on the opponent's turn, during the reorder phase, and for heroes that match an
	/// opponent pick.
	/// </summary>
	void OnClickAcquiredHeroSlot(GameObject _goSelectHeroIcon, bool enable)
	{
		if (ArenaManager.SelectTurn == SelectHeroTurn.OtherPlayer)
			return;

		if (SelectPhase == ArenaSelectHeroPhase.LastChange)
			return;

		HeroSlot heroSlot = _goSelectHeroIcon.GetComponent<HeroSlot>();
		if (heroSlot == null)
			return;

		if (IsOtherPlayerUnit(heroSlot.uniqueKey, heroSlot.uniqueID))
			return;

		// slotIndex is the hero's position in the player's deck, or a negative value if the hero
		// is not in it. Slots filled in earlier phases are frozen: indices 0 and 1 in First3Hero,
		// and 0 to 2 in Second2Hero.
		int slotIndex = UnitDeckManager.GetUnitSlotIndex(__DECK__.DECK_ARENA_PLAYER, heroSlot.uniqueKey);
		if (SelectPhase == ArenaSelectHeroPhase.Second2Hero)
		{
			if (slotIndex >= 0 && slotIndex < 3)
				return;
		}
		else if (SelectPhase == ArenaSelectHeroPhase.First3Hero)
		{
			if (slotIndex >= 0 && slotIndex < 2)
				return;
		}

		// A hero already checked is removed. The server path sends that slot's three-key group
		// with 0 in its place; the local path removes the unit directly. An unchecked hero only
		// becomes the preview until confirm is pressed.
		if (heroSlot.IsChecked == true)
		{
			if (ClientGlobalDefine.clientOnly)
			{
				UnitDeckManager.RemoveUnit(heroSlot.uniqueKey, __DECK__.DECK_ARENA_PLAYER);
				RefreshJoinHeroList(__DECK__.DECK_ARENA_PLAYER);
			}
			else
			{
				List<long> _pickedInfo = GetSendPickList(slotIndex, 0L, SelectPhase);
				if (_pickedInfo.Count == 3)
					SendPick(_pickedInfo[0], _pickedInfo[1], _pickedInfo[2]);
			}
		}
		else
		{
			selectedHeroKey = heroSlot.uniqueKey;
			selectedHeroID = heroSlot.uniqueID;

			DisplaySelectedHero();
		}

		ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/ui.abd", "lockinchampion", SoundManager.SoundType.UI, null);
	}

	/// <summary>
	/// Handles clicks on the player's own slot row. Before the reorder phase, a click removes that
	/// slot's hero. In LastChange, the first click sets the swap origin and the second click
	/// requests the swap.
	/// </summary>
	public void PopHeroIconAtJoinSlot(GameObject _goSelectHeroIcon)
	{
		if (ArenaManager.SelectTurn == SelectHeroTurn.OtherPlayer)
			return;

		HeroSlot heroSlot = _goSelectHeroIcon.GetComponent<HeroSlot>();
		if (heroSlot == null || heroSlot.uniqueKey == 0 || heroSlot.uniqueID == 0)
			return;

		if (IsOtherPlayerUnit(heroSlot.uniqueKey, heroSlot.uniqueID))
			return;

		if (selectPhase != ArenaSelectHeroPhase.LastChange)
		{
			if (ClientGlobalDefine.clientOnly)
			{
				UnitDeckManager.RemoveUnit(heroSlot.uniqueKey, __DECK__.DECK_ARENA_PLAYER);
				RefreshJoinHeroList(__DECK__.DECK_ARENA_PLAYER);
			}
			else
			{
				// Gets the slot index back from the icon name set in Initialize; for example,
				// HeroSlot_3 gives 3. A slot outside the current phase's range makes
				// GetSendPickList return an empty list, so nothing is sent.
				int slotIndex = int.Parse(_goSelectHeroIcon.name.Remove(0, "HeroSlot_".Length));
				List<long> _pickedInfo = GetSendPickList(slotIndex, 0L, SelectPhase);
				if (_pickedInfo.Count == 3)
					SendPick(_pickedInfo[0], _pickedInfo[1], _pickedInfo[2]);
			}

			ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/ui.abd", "lockinchampion", SoundManager.SoundType.UI, null);
		}
		else
		{
			if (changeOrgSlotIndex == -1)
			{
				changeOrgSlotIndex = int.Parse(_goSelectHeroIcon.name.Remove(0, "HeroSlot_".Length));
			}
			else
			{
				if (ClientGlobalDefine.clientOnly)
				{
					int targetIndex = int.Parse(_goSelectHeroIcon.name.Remove(0, "HeroSlot_".Length));
					UnitDeckManager.SwapUnit(__DECK__.DECK_ARENA_PLAYER, changeOrgSlotIndex, targetIndex);
					RefreshJoinHeroList(__DECK__.DECK_ARENA_PLAYER);
					changeOrgSlotIndex = -1;
				}
				else
				{
					// Sends the two keys. On this path changeOrgSlotIndex is cleared only when
					// RecvPickSwap confirms the swap for this account. Clicking the origin slot
					// again gives two equal keys, which SendPickSwap drops.
					int targetIndex = int.Parse(_goSelectHeroIcon.name.Remove(0, "HeroSlot_".Length));
					long heroKey0 = UnitDeckManager.GetUnit(changeOrgSlotIndex, __DECK__.DECK_ARENA_PLAYER);
					long heroKey1 = UnitDeckManager.GetUnit(targetIndex, __DECK__.DECK_ARENA_PLAYER);
					SendPickSwap(heroKey0, heroKey1);
				}

				ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/ui.abd", "traderequested", SoundManager.SoundType.UI, null);
			}

			// Both is passed, so SetActiveSlotEffect picks the player's frames and shows the
			// origin frame.
			SetActiveSlotEffect(ArenaSelectHeroPhase.LastChange, SelectHeroTurn.Both);
			SetChangeSlotEffect();
		}
	}
	#endregion

	#region Heroslot
	/// <summary>
	/// Rebuilds the lock marks in the owned-hero list from both decks. It stops early if either
	/// deck list is null.
	/// </summary>
	void SetCheckInUnitTableList()
	{
		List<long> list = UnitDeckManager.GetUnitList(__DECK__.DECK_ARENA_PLAYER);
		if (list == null)
			return;

		List<long> otherList = UnitDeckManager.GetUnitList(__DECK__.DECK_ARENAOTHER_PLAYER);
		if (otherList == null)
			return;

		List<long> sortedUnitList = new List<long>();
		// Registers units in the owned-hero list order. Entries with key 0, or with no hero ID,
		// are skipped.
		ISingletonDontDestroy<AcquiredUnitList>.Instance.GetUnitList(ref sortedUnitList);

		heroScrollhandler.UnRegisterAll();
		for (int i = 0; i < sortedUnitList.Count; i++)
		{
			if (sortedUnitList[i] == 0)
				continue;

			long key = sortedUnitList[i];

			int heroID = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetUnitUniqueID(sortedUnitList[i]);
			if (heroID == 0)
				continue;

			// The player's own picks get the player's team lock. Heroes that match an opponent
			// pick get the other team's lock. All other heroes stay unregistered.
			if (list.Contains(key) == true)
			{
				if (ArenaManager.PlayerTeam == TeamColor.Blue)
					heroScrollhandler.Register(key, HeroCheckType.BlueTeamLock);
				else if (ArenaManager.PlayerTeam == TeamColor.Red)
					heroScrollhandler.Register(key, HeroCheckType.RedTeamLock);
			}
			else if (IsOtherPlayerUnit(key, heroID) == true)
			{
				if (ArenaManager.PlayerTeam == TeamColor.Blue)
					heroScrollhandler.Register(key, HeroCheckType.RedTeamLock);
				else if (ArenaManager.PlayerTeam == TeamColor.Red)
					heroScrollhandler.Register(key, HeroCheckType.BlueTeamLock);
			}
		}
	}

	/// <summary>
	/// Reads the deck list by grid position, so the list must hold at least one entry per grid
	/// child.
	/// </summary>
	void RefreshJoinHeroList(__DECK__ _deckType)
	{
		if (playerHeroGrid == null || otherPlayerHeroGrid == null)
			return;

		List<long> list = UnitDeckManager.GetUnitList(_deckType);
		if (list == null)
			return;

		List<Transform> heroSlotList = null;
		if (_deckType == __DECK__.DECK_ARENA_PLAYER)
		{
			heroSlotList = playerHeroGrid.GetChildList();
		}
		else
		{
			heroSlotList = otherPlayerHeroGrid.GetChildList();
		}

		if (heroSlotList == null)
			return;

		for (int i = 0; i < heroSlotList.Count; i++)
		{
			HeroSlot heroSlot = heroSlotList[i].GetComponentInChildren<HeroSlot>();
			if (heroSlot == null)
				continue;

			// Each icon is reset first, so a slot whose entry is empty, or has no opponent pick
			// data, ends up blank.
			heroSlot.Initialize();

			if (_deckType == __DECK__.DECK_ARENAOTHER_PLAYER)
			{
				// Opponent slots are drawn from the pick data in ArenaManager by hero ID, with its
				// star rank and level, and not from this account's units.
				OtherPlayerPickHeroData pickedHero = ArenaManager.GetOtherPlayerPickHero(list[i]);
				if (pickedHero == null || pickedHero.heroID == 0)
					continue;

				int starRank = pickedHero.starRank;
				int startRankLimit = ClientTableDataBaseDefine.Hero.GetintColumn(pickedHero.heroID, FieldHero.FIELD.HERO_MaxStarRank);
				int level = pickedHero.level;
				heroSlot.SetStarRank(starRank, startRankLimit);
				heroSlot.SetLevel(level);
				heroSlot.DisplayByHeroID(pickedHero.heroID);
				heroSlot._emptyMarkObject.SetActive(false);
				heroSlot._hereMarkObject.SetActive(false);
			}
			else
			{
				heroSlot.Display(list[i]);
			}
		}

		// After any deck change, the list locks and slot frames are rebuilt, and for the player's
		// deck the preview is redrawn too.
		SetCheckInUnitTableList();
		SetActiveSlotEffect(SelectPhase, ArenaManager.SelectTurn);

		if (_deckType == __DECK__.DECK_ARENA_PLAYER)
		{
			DisplaySelectedHero();
		}
	}
	#endregion

	#region Event Delegate
	/// <summary>
	/// Asks for confirmation first; the exit itself happens in OnConfirmGoBack.
	/// </summary>
	public void OnGoBackEvent()
	{
		ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Notice"), Localization.Get("msg_AskingGoBack"), null, null, OnConfirmGoBack);
	}

	/// <summary>
	/// Runs the back navigation and then sends the battle-exit message.
	/// </summary>
	void OnConfirmGoBack()
	{
		if (GoBackButton.Instance != null)
			GoBackButton.Instance.DoClickNoDelay();

		BattleController.SendBattleExit();
	}

	/// <summary>
	/// Uses the same confirmation text as going back; on confirm, OnConfirmGoToLobby runs.
	/// </summary>
	public void OnGoToLobbyEvent()
	{
		ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Notice"), Localization.Get("msg_AskingGoBack"), null, null, OnConfirmGoToLobby);
	}

	void OnConfirmGoToLobby()
	{
		if (ResourceMenu.Instance != null)
			ResourceMenu.Instance.ToLobby();

		BattleController.SendBattleExit();
	}

	/// <summary>
	/// Shows a notice and stops if ClientGameDefine.GetSelectedSameAttributeHeroKey returns a
	/// nonzero key for the previewed hero in the player's deck.
	/// </summary>
	public void OnClickConfirmButton()
	{
		if (ClientGameDefine.GetSelectedSameAttributeHeroKey(selectedHeroID, __DECK__.DECK_ARENA_PLAYER) != 0)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_JoinSameHero"));
			return;
		}

		// The pick goes to the slot index GetFirstEmptySlot returns. On the server path the
		// preview stays until the deck update arrives, and the turn moves on only when
		// RecvPickComplete calls ConfirmSelect.
		int slotIndex = UnitDeckManager.GetFirstEmptySlot(__DECK__.DECK_ARENA_PLAYER);
		List<long> _pickedInfo = GetSendPickList(slotIndex, selectedHeroKey, SelectPhase);
		if (ClientGlobalDefine.clientOnly)
		{
			UnitDeckManager.AddUnit(selectedHeroKey, __DECK__.DECK_ARENA_PLAYER);
			ReleaseSelect();
			RefreshJoinHeroList(__DECK__.DECK_ARENA_PLAYER);
		}
		else
		{
			if (_pickedInfo.Count == 3)
				SendPick(_pickedInfo[0], _pickedInfo[1], _pickedInfo[2]);
		}

		// In clientOnly mode the turn moves on as soon as the deck reaches the phase's running
		// total.
		if (ClientGlobalDefine.clientOnly)
		{
			if (IsCompleteSelectInCurrentTurn())
			{
				ConfirmSelect();
			}
		}
	}

	/// <summary>
	/// Puts up to three keys into the slots fixed by the phase: 0-1 for First2Hero, 0-2 for
	/// Second3Hero, 2-4 for First3Hero and 3-4 for Second2Hero. For the player's deck, reaching the
	/// running total sends the pick-complete packet with the same keys. For the opponent, each key,
	/// hero ID, name ID and level argument goes to ArenaManager; a hero ID of 0 keeps its name ID
	/// at 0.
	/// </summary>
	void UpdateDeck(long _heroKey1, int _heroID1, long _heroKey2, int _heroID2, long _heroKey3, int _heroID3
		, ArenaSelectHeroPhase _phase, __DECK__ _deckType, int _level1 = 0, int _level2 = 0, int _level3 = 0)
	{
		int heroNameID1 = 0, heroNameID2 = 0, heroNameID3 = 0;

		if (_phase == ArenaSelectHeroPhase.First2Hero)
		{
			if (_deckType == __DECK__.DECK_ARENA_PLAYER)
			{
				UnitDeckManager.AddUnit(_heroKey1, 0, _deckType);
				UnitDeckManager.AddUnit(_heroKey2, 1, _deckType);

				if (IsCompleteSelectInCurrentTurn())
				{
					SendPickComplete(_heroKey1, _heroKey2, 0);
				}
			}
			else
			{
				if (_heroID1 != 0)
					heroNameID1 = ClientTableDataBaseDefine.Hero.GetintColumn(_heroID1, FieldHero.FIELD.HERO_NameID);
				if (_heroID2 != 0)
					heroNameID2 = ClientTableDataBaseDefine.Hero.GetintColumn(_heroID2, FieldHero.FIELD.HERO_NameID);

				ArenaManager.AddOtherPlayerPickHero(_heroKey1, _heroID1, 0, heroNameID1, _level1);
				ArenaManager.AddOtherPlayerPickHero(_heroKey2, _heroID2, 1, heroNameID2, _level2);
			}
		}
		else if (_phase == ArenaSelectHeroPhase.First3Hero)
		{
			if (_deckType == __DECK__.DECK_ARENA_PLAYER)
			{
				UnitDeckManager.AddUnit(_heroKey1, 2, _deckType);
				UnitDeckManager.AddUnit(_heroKey2, 3, _deckType);
				UnitDeckManager.AddUnit(_heroKey3, 4, _deckType);

				if (IsCompleteSelectInCurrentTurn())
				{
					SendPickComplete(_heroKey1, _heroKey2, _heroKey3);
				}
			}
			else
			{
				if (_heroID1 != 0)
					heroNameID1 = ClientTableDataBaseDefine.Hero.GetintColumn(_heroID1, FieldHero.FIELD.HERO_NameID);
				if (_heroID2 != 0)
					heroNameID2 = ClientTableDataBaseDefine.Hero.GetintColumn(_heroID2, FieldHero.FIELD.HERO_NameID);
				if (_heroID3 != 0)
					heroNameID3 = ClientTableDataBaseDefine.Hero.GetintColumn(_heroID3, FieldHero.FIELD.HERO_NameID);

				ArenaManager.AddOtherPlayerPickHero(_heroKey1, _heroID1, 2, heroNameID1, _level1);
				ArenaManager.AddOtherPlayerPickHero(_heroKey2, _heroID2, 3, heroNameID2, _level2);
				ArenaManager.AddOtherPlayerPickHero(_heroKey3, _heroID3, 4, heroNameID3, _level3);
			}
		}
		else if (_phase == ArenaSelectHeroPhase.Second3Hero)
		{
			if (_deckType == __DECK__.DECK_ARENA_PLAYER)
			{
				UnitDeckManager.AddUnit(_heroKey1, 0, _deckType);
				UnitDeckManager.AddUnit(_heroKey2, 1, _deckType);
				UnitDeckManager.AddUnit(_heroKey3, 2, _deckType);

				if (IsCompleteSelectInCurrentTurn())
				{
					SendPickComplete(_heroKey1, _heroKey2, _heroKey3);
				}
			}
			else
			{
				if (_heroID1 != 0)
					heroNameID1 = ClientTableDataBaseDefine.Hero.GetintColumn(_heroID1, FieldHero.FIELD.HERO_NameID);
				if (_heroID2 != 0)
					heroNameID2 = ClientTableDataBaseDefine.Hero.GetintColumn(_heroID2, FieldHero.FIELD.HERO_NameID);
				if (_heroID3 != 0)
					heroNameID3 = ClientTableDataBaseDefine.Hero.GetintColumn(_heroID3, FieldHero.FIELD.HERO_NameID);

				ArenaManager.AddOtherPlayerPickHero(_heroKey1, _heroID1, 0, heroNameID1, _level1);
				ArenaManager.AddOtherPlayerPickHero(_heroKey2, _heroID2, 1, heroNameID2, _level2);
				ArenaManager.AddOtherPlayerPickHero(_heroKey3, _heroID3, 2, heroNameID3, _level3);
			}
		}
		else if (_phase == ArenaSelectHeroPhase.Second2Hero)
		{
			if (_deckType == __DECK__.DECK_ARENA_PLAYER)
			{
				UnitDeckManager.AddUnit(_heroKey1, 3, _deckType);
				UnitDeckManager.AddUnit(_heroKey2, 4, _deckType);

				if (IsCompleteSelectInCurrentTurn())
				{
					SendPickComplete(_heroKey1, _heroKey2, 0);
				}
			}
			else
			{
				if (_heroID1 != 0)
					heroNameID1 = ClientTableDataBaseDefine.Hero.GetintColumn(_heroID1, FieldHero.FIELD.HERO_NameID);
				if (_heroID2 != 0)
					heroNameID2 = ClientTableDataBaseDefine.Hero.GetintColumn(_heroID2, FieldHero.FIELD.HERO_NameID);

				ArenaManager.AddOtherPlayerPickHero(_heroKey1, _heroID1, 3, heroNameID1, _level1);
				ArenaManager.AddOtherPlayerPickHero(_heroKey2, _heroID2, 4, heroNameID2, _level2);
			}
		}

		RefreshJoinHeroList(_deckType);
	}

	/// <summary>
	/// Builds the three-key group that SendPick sends for this phase: _pickHeroKey at the chosen
	/// slot and the current deck keys elsewhere. Example: First3Hero, index 3, key K gives [slot 2,
	/// K, slot 4]. A key of 0 clears that slot. An index outside the phase's slots gives an empty
	/// list, and callers treat that as nothing to send.
	/// </summary>
	List<long> GetSendPickList(int _pickIndex, long _pickHeroKey, ArenaSelectHeroPhase _phase)
	{
		List<long> pickedHeroList = new List<long>();
		if (_phase == ArenaSelectHeroPhase.First2Hero)
		{
			// In First2Hero the third key is whatever the deck holds in slot 2.
			if (_pickIndex == 0)
			{
				pickedHeroList.Add(_pickHeroKey);
				pickedHeroList.Add(UnitDeckManager.GetUnit(1, __DECK__.DECK_ARENA_PLAYER));
				pickedHeroList.Add(UnitDeckManager.GetUnit(2, __DECK__.DECK_ARENA_PLAYER));
			}
			else if (_pickIndex == 1)
			{
				pickedHeroList.Add(UnitDeckManager.GetUnit(0, __DECK__.DECK_ARENA_PLAYER));
				pickedHeroList.Add(_pickHeroKey);
				pickedHeroList.Add(UnitDeckManager.GetUnit(2, __DECK__.DECK_ARENA_PLAYER));
			}
		}
		else if (_phase == ArenaSelectHeroPhase.First3Hero)
		{
			if (_pickIndex == 2)
			{
				pickedHeroList.Add(_pickHeroKey);
				pickedHeroList.Add(UnitDeckManager.GetUnit(3, __DECK__.DECK_ARENA_PLAYER));
				pickedHeroList.Add(UnitDeckManager.GetUnit(4, __DECK__.DECK_ARENA_PLAYER));
			}
			else if (_pickIndex == 3)
			{
				pickedHeroList.Add(UnitDeckManager.GetUnit(2, __DECK__.DECK_ARENA_PLAYER));
				pickedHeroList.Add(_pickHeroKey);
				pickedHeroList.Add(UnitDeckManager.GetUnit(4, __DECK__.DECK_ARENA_PLAYER));
			}
			else if (_pickIndex == 4)
			{
				pickedHeroList.Add(UnitDeckManager.GetUnit(2, __DECK__.DECK_ARENA_PLAYER));
				pickedHeroList.Add(UnitDeckManager.GetUnit(3, __DECK__.DECK_ARENA_PLAYER));
				pickedHeroList.Add(_pickHeroKey);
			}
		}
		else if (_phase == ArenaSelectHeroPhase.Second3Hero)
		{
			if (_pickIndex == 0)
			{
				pickedHeroList.Add(_pickHeroKey);
				pickedHeroList.Add(UnitDeckManager.GetUnit(1, __DECK__.DECK_ARENA_PLAYER));
				pickedHeroList.Add(UnitDeckManager.GetUnit(2, __DECK__.DECK_ARENA_PLAYER));
			}
			else if (_pickIndex == 1)
			{
				pickedHeroList.Add(UnitDeckManager.GetUnit(0, __DECK__.DECK_ARENA_PLAYER));
				pickedHeroList.Add(_pickHeroKey);
				pickedHeroList.Add(UnitDeckManager.GetUnit(2, __DECK__.DECK_ARENA_PLAYER));
			}
			else if (_pickIndex == 2)
			{
				pickedHeroList.Add(UnitDeckManager.GetUnit(0, __DECK__.DECK_ARENA_PLAYER));
				pickedHeroList.Add(UnitDeckManager.GetUnit(1, __DECK__.DECK_ARENA_PLAYER));
				pickedHeroList.Add(_pickHeroKey);
			}
		}
		else if (_phase == ArenaSelectHeroPhase.Second2Hero)
		{
			// Second2Hero has only two positions, so the third key is always 0.
			if (_pickIndex == 3)
			{
				pickedHeroList.Add(_pickHeroKey);
				pickedHeroList.Add(UnitDeckManager.GetUnit(4, __DECK__.DECK_ARENA_PLAYER));
				pickedHeroList.Add(0);
			}
			else if (_pickIndex == 4)
			{
				pickedHeroList.Add(UnitDeckManager.GetUnit(3, __DECK__.DECK_ARENA_PLAYER));
				pickedHeroList.Add(_pickHeroKey);
				pickedHeroList.Add(0);
			}
		}

		return pickedHeroList;
	}

	/// <summary>
	/// Runs once per finished turn. The phase must advance before the turn flips, because
	/// ChangeSelectTurn checks SelectPhase to choose its sound. Entering LastChange gives both
	/// sides the turn at the same time.
	/// </summary>
	void ConfirmSelect()
	{
		ReleaseSelect();

		NextPhase();

		if (SelectPhase == ArenaSelectHeroPhase.LastChange)
		{
			ChangeSelectTurn(SelectHeroTurn.Both);
		}
		else if (ArenaManager.SelectTurn == SelectHeroTurn.Player)
		{
			ChangeSelectTurn(SelectHeroTurn.OtherPlayer);
		}
		else if (ArenaManager.SelectTurn == SelectHeroTurn.OtherPlayer)
		{
			ChangeSelectTurn(SelectHeroTurn.Player);
		}

		SetActiveSlotEffect(SelectPhase, ArenaManager.SelectTurn);
	}

	void OnClickDefeatDialogConfirm()
	{
		UIPageManager.SetPage("ArenaRankingBattlePage");
	}

	/// <summary>
	/// Fills the opponent's slots 0 to 2 with fixed arguments, one second apart, then ends the turn
	/// through ConfirmSelect.
	/// </summary>
	IEnumerator TestOtherPlayerSelect()
	{
		ArenaManager.AddOtherPlayerPickHero(0, 20, 0, 1, 1);
		RefreshJoinHeroList(__DECK__.DECK_ARENAOTHER_PLAYER);
		ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/ui.abd", "air_button_press_12", SoundManager.SoundType.UI, null);
		yield return new WaitForSeconds(1.0f);

		ArenaManager.AddOtherPlayerPickHero(0, 21, 1, 2, 2);
		RefreshJoinHeroList(__DECK__.DECK_ARENAOTHER_PLAYER);
		ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/ui.abd", "air_button_press_12", SoundManager.SoundType.UI, null);
		yield return new WaitForSeconds(1.0f);

		ArenaManager.AddOtherPlayerPickHero(0, 22, 2, 3, 3);
		RefreshJoinHeroList(__DECK__.DECK_ARENAOTHER_PLAYER);
		ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/ui.abd", "air_button_press_12", SoundManager.SoundType.UI, null);
		yield return new WaitForSeconds(1.0f);

		ConfirmSelect();
	}

	/// <summary>
	/// Fills opponent slots 3 and 4. ConfirmSelect runs right after the second pick, with no wait
	/// after it.
	/// </summary>
	IEnumerator TestOtherPlayerSelect2()
	{
		ArenaManager.AddOtherPlayerPickHero(0, 23, 3, 4, 4);
		RefreshJoinHeroList(__DECK__.DECK_ARENAOTHER_PLAYER);
		ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/ui.abd", "air_button_press_12", SoundManager.SoundType.UI, null);
		yield return new WaitForSeconds(1.0f);

		ArenaManager.AddOtherPlayerPickHero(0, 24, 4, 5, 5);
		RefreshJoinHeroList(__DECK__.DECK_ARENAOTHER_PLAYER);
		ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/ui.abd", "air_button_press_12", SoundManager.SoundType.UI, null);

		ConfirmSelect();
	}
	#endregion

	#region Net

	bool isSendPacket;

	bool isNetFuncBinded;
	/// <summary>
	/// Binds each incoming packet code to its handler on this page instance. The flag limits this
	/// to once, even though Awake calls it.
	/// </summary>
	public void NetInit()
	{
		if (isNetFuncBinded)
			return;

		Net.Instance.AddNetworkFunction(179, RecvLoadingComplete);
		Net.Instance.AddNetworkFunction(181, RecvPick);
		Net.Instance.AddNetworkFunction(183, RecvPickComplete);
		Net.Instance.AddNetworkFunction(218, RecvPickSwap);
		Net.Instance.AddNetworkFunction(184, RecvReady);
		Net.Instance.AddNetworkFunction(185, RecvOtherPlayerInfo);


		isNetFuncBinded = true;
	}

	/// <summary>
	/// Shows the wait indicator that RecvLoadingComplete hides.
	/// </summary>
	public static void SendLoadingComplete()
	{
		ISingletonDontDestroy<Main>.Instance.ShowWait();
		ClientNetwork.PacketSend packet = Net.Instance.GetPacketSend(178);
		Net.Instance.SendPacket(packet);
	}

	/// <summary>
	/// A result of 1 means success. Any other value is shown through NetworkMsgNotify, and parsing
	/// stops there.
	/// </summary>
	public bool RecvLoadingComplete(ClientNetwork.PacketRecv packet)
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();
		if (packet == null)
			return false;

		short result = 0;
		byte MatchState = 0;

		packet.parse<short>(ref result);
		if (result != 1)
		{
			ClientGameDefine.NetworkMsgNotify((EN_MESSAGE_FLAG.FLAG)result);
			return false;
		}

		packet.parse<byte>(ref MatchState);
		
		return true;
	}

	/// <summary>
	/// Always writes three longs; callers in two-slot phases pass 0 as the third.
	/// </summary>
	public static void SendPick(long _1stHeroKey, long _2ndHeroKey, long _3rdHeroKey = 0)
	{
		ISingletonDontDestroy<Main>.Instance.ShowWait();
		ClientNetwork.PacketSend packet = Net.Instance.GetPacketSend(180);
		packet.Add<long>(ref _1stHeroKey);
		packet.Add<long>(ref _2ndHeroKey);
		packet.Add<long>(ref _3rdHeroKey);
		Net.Instance.SendPacket(packet);
	}

	/// <summary>
	/// After the result, the packet holds the acting account, then three groups of hero key, short
	/// hero ID and byte. The account decides which deck is updated. For the opponent, the three
	/// bytes are passed as UpdateDeck's level arguments. The target slots come from this client's
	/// current SelectPhase, not from the packet.
	/// </summary>
	public bool RecvPick(ClientNetwork.PacketRecv packet)
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();
		if (packet == null)
			return false;

		short result = 0;
		long accountUnique = 0;
		long heroUniqueKey2 = 0;
		short heroUniqueID1 = 0;
		byte slotIndex1 = 0;
		long heroUniqueKey3 = 0;
		short heroUniqueID2 = 0; 
		byte slotIndex2 = 0;
		long heroUniqueKey4 = 0;
		short heroUniqueID3 = 0;
		byte slotIndex3 = 0;

		packet.parse<short>(ref result);

		if (result != 1)
		{
			ClientGameDefine.NetworkMsgNotify((EN_MESSAGE_FLAG.FLAG)result);
			return false;
		}
		packet.parse<long>(ref accountUnique);
		packet.parse<long>(ref heroUniqueKey2);
		packet.parse<short>(ref heroUniqueID1);
		packet.parse<byte>(ref slotIndex1);
		packet.parse<long>(ref heroUniqueKey3);
		packet.parse<short>(ref heroUniqueID2);
		packet.parse<byte>(ref slotIndex2);
		packet.parse<long>(ref heroUniqueKey4);
		packet.parse<short>(ref heroUniqueID3);
		packet.parse<byte>(ref slotIndex3);

		if (accountUnique == AccountDataManager.AccountUnique)
		{
			UpdateDeck(heroUniqueKey2, (int)heroUniqueID1, heroUniqueKey3, (int)heroUniqueID2, heroUniqueKey4, (int)heroUniqueID3
				, SelectPhase, __DECK__.DECK_ARENA_PLAYER);
		}
		else
		{
			UpdateDeck(heroUniqueKey2, (int)heroUniqueID1, heroUniqueKey3, (int)heroUniqueID2, heroUniqueKey4, (int)heroUniqueID3
				, SelectPhase, __DECK__.DECK_ARENAOTHER_PLAYER, slotIndex1, slotIndex2, slotIndex3);
		}
		
		return true;
	}

	public static void SendPickComplete(long _1stHeroKey, long _2ndHeroKey, long _3rdHeroKey = 0)
	{
		ISingletonDontDestroy<Main>.Instance.ShowWait();
		ClientNetwork.PacketSend packet = Net.Instance.GetPacketSend(182);
		packet.Add<long>(ref _1stHeroKey);
		packet.Add<long>(ref _2ndHeroKey);
		packet.Add<long>(ref _3rdHeroKey);
		Net.Instance.SendPacket(packet);
	}

	/// <summary>
	/// Reads the fields in the same layout as RecvPick. Its only effect on a successful result is
	/// ConfirmSelect, which moves the phase and turn forward.
	/// </summary>
	public bool RecvPickComplete(ClientNetwork.PacketRecv packet)
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();
		if (packet == null)
			return false;

		short result = 0;
		long accountUnique = 0;
		long heroUniqueKey2 = 0;
		short heroUniqueID1 = 0;
		byte slotIndex1 = 0;
		long heroUniqueKey3 = 0;
		short heroUniqueID2 = 0; 
		byte slotIndex2 = 0;
		long heroUniqueKey4 = 0;
		short heroUniqueID3 = 0;
		byte slotIndex3 = 0;

		packet.parse<short>(ref result);

		if (result != 1)
		{
			ClientGameDefine.NetworkMsgNotify((EN_MESSAGE_FLAG.FLAG)result);
			return false;
		}
		packet.parse<long>(ref accountUnique);
		packet.parse<long>(ref heroUniqueKey2);
		packet.parse<short>(ref heroUniqueID1);
		packet.parse<byte>(ref slotIndex1);
		packet.parse<long>(ref heroUniqueKey3);
		packet.parse<short>(ref heroUniqueID2);
		packet.parse<byte>(ref slotIndex2);
		packet.parse<long>(ref heroUniqueKey4);
		packet.parse<short>(ref heroUniqueID3);
		packet.parse<byte>(ref slotIndex3);

		ConfirmSelect();
		return true;
	}

	/// <summary>
	/// Equal keys send nothing, so no wait indicator is left open.
	/// </summary>
	public static void SendPickSwap(long _1stHeroKey, long _2ndHeroKey)
	{
		if (_1stHeroKey == _2ndHeroKey)
			return;

		ISingletonDontDestroy<Main>.Instance.ShowWait();
		ClientNetwork.PacketSend packet = Net.Instance.GetPacketSend(217);
		packet.Add<long>(ref _1stHeroKey);
		packet.Add<long>(ref _2ndHeroKey);
		Net.Instance.SendPacket(packet);
	}

	public bool RecvPickSwap(ClientNetwork.PacketRecv packet)
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();
		if (packet == null)
			return false;

		short result = 0;
		long accountUnique = 0;
		long heroUniqueKey1 = 0;
		long heroUniqueKey2 = 0;

		packet.parse<short>(ref result);

		if (result != 1)
		{
			ClientGameDefine.NetworkMsgNotify((EN_MESSAGE_FLAG.FLAG)result);
			return false;
		}
		packet.parse<long>(ref accountUnique);
		packet.parse<long>(ref heroUniqueKey1);
		packet.parse<long>(ref heroUniqueKey2);

		//Swap 가능한것은 지금 보여주는 아군, 적군
		if (accountUnique == AccountDataManager.AccountUnique)
		{
			// For this account's swap, the origin selection ends here and the two units trade
			// slots by key.
			changeOrgSlotIndex = -1;
			UnitDeckManager.SwapUnitByHeroKey(__DECK__.DECK_ARENA_PLAYER, heroUniqueKey1, heroUniqueKey2);
			RefreshJoinHeroList(__DECK__.DECK_ARENA_PLAYER);
		}
		else
		{
			// An opponent swap updates both its deck and the pick data kept in ArenaManager,
			// because RefreshJoinHeroList draws opponent slots from that data.
			UnitDeckManager.SwapUnitByHeroKey(__DECK__.DECK_ARENAOTHER_PLAYER, heroUniqueKey1, heroUniqueKey2);
			ArenaManager.SwapOtherPlayerPickHeroByKey(heroUniqueKey1, heroUniqueKey2);
			RefreshJoinHeroList(__DECK__.DECK_ARENAOTHER_PLAYER);
		}

		return true;
	}

	/// <summary>
	/// Hides the wait indicator and checks the result code only.
	/// </summary>
	public static bool RecvReady(ClientNetwork.PacketRecv packet)
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();
		if (packet == null)
			return false;

		short result = 0;

		packet.parse<short>(ref result);

		if (result != 1)
		{
			ClientGameDefine.NetworkMsgNotify((EN_MESSAGE_FLAG.FLAG)result);
			return false;
		}

		return true;
	}
		
	/// <summary>
	/// After the result, reads an account key and name, a match serial, a score and name, a queue
	/// number and a stage ID. It stores the stage, shows the arena loading screen, and passes these
	/// values and the rest of the packet to BattleController.RecvPvpInfo.
	/// </summary>
	public static bool RecvOtherPlayerInfo(ClientNetwork.PacketRecv packet)
	{
		ISingletonDontDestroy<Main>.Instance.HideWait();

		if (packet == null)
			return false;

		short result = 0;
		long accountUnique = 0;
		string accountName = string.Empty;
		uint matchSerialNum = 0;
		long myScore = 0;
		string myName = string.Empty;
		uint queueNum = 0;
		ushort stageID = 0;

		packet.parse<short>(ref result);
		if (result != 1)
		{
			ClientGameDefine.NetworkMsgNotify((EN_MESSAGE_FLAG.FLAG)result);
			return false;
		}

		packet.parse<long>(ref accountUnique);
		accountName = packet.parse();
		packet.parse<uint>(ref matchSerialNum);

		packet.parse<long>(ref myScore);
		myName = packet.parse();
		packet.parse<uint>(ref queueNum);
		packet.parse<ushort>(ref stageID);

		StageManager.StageUniqueID = stageID;
		ISingletonWithPrefab<LoadingScreen>.Instance.Show(LoadingType.Arena, true);
		BattleController.RecvPvpInfo(accountUnique, accountName, matchSerialNum, myScore, myName, queueNum, packet);
		
		return true;
	}
	#endregion
}
