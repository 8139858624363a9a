/*
 * Runs the chat popup: it shows channel, whisper, raid, PvP and guild tabs, fills their text lists
 * from GlobalChattingManager, and sends typed messages as network packets. Every tab handler first
 * saves the scroll position of the tab being left. It then sets the toggles and input rows, asks
 * GlobalChattingManager to fill the chat lists and the shared system notice list, and restores the
 * new tab's saved scroll values. OnEnable decides the context from StageManager and the current
 * page, and sets _isRaid or _isPvP, which decide whether the raid or PvP tab object is visible.
 * Most of its paths end by registering this object as a chat receiver. Typed text goes through
 * TextInput, which trims, filters and routes it by _curTab; channel changes go through
 * OnChannelChange, guarded by _isChannelMove.
 */
using System;
using UnityEngine;

public class ChatManager : LobbyPopup
{
	public UIInput _UIChatInput;

	public UIInput _UIChannelInput;

	public UIInput _UIWhisperTargetInput;

	public UIInput _UIWhisperChatInput;

	public UILabel _UIChannelTabLabel;

	public UILabel _ActiveUIChannelTabLabel;

	public UITexture background;

	/// <summary>
	/// Backing field for _instance; it stays null until Awake runs, so callers such as TextInput
	/// need the popup to have been created first.
	/// </summary>
	private static ChatManager instance = null;

	/// <summary>
	/// Holds the last value passed to OnWhisperTargetChange; the whisper send path reads the target
	/// input field directly.
	/// </summary>
	private string _strWhisperTarget = string.Empty;

	/// <summary>
	/// The tab now shown: SavePosition reads it to choose which scroll slot to write, and TextInput
	/// reads it to choose the send method.
	/// </summary>
	public GlobalChattingManager.CHAT_TAB _curTab;

	public UIScrollBar _ChatBar;

	public UIScrollBar _NoticeBar;

	public UITextList _NoticeList;

	public UITextList _ChattingList1;

	public UITextList _ChattingList2;

	public UIToggle _ChannelToggle;

	public UIToggle _WhisperToggle;

	public UIToggle _GuildToggle;

	public UIToggle _RaidToggle;

	public UIToggle _PvPToggle;

	public GameObject _RaidTab;

	public GameObject _PvPTab;

	public GameObject ChannelInputButton;

	/// <summary>
	/// True while a channel change request is pending, so OnChannelChange ignores repeat calls;
	/// failed validation clears it at once, while a sent request leaves it set until
	/// CurChannelUpdate or PacketReceiveChannel clears it.
	/// </summary>
	public bool _isChannelMove;

	/// <summary>
	/// Set by OnEnable for raid contexts; when both this and _isPvP are true, the tab handlers show
	/// the raid tab only.
	/// </summary>
	private bool _isRaid;

	private bool _isPvP;

	/// <summary>
	/// Set only by OnBattleScene and cleared by SwitchOffEverybody; while true, LateUpdate keeps
	/// the battle touch blocker on and the close button hides the battle chat object instead of
	/// this popup.
	/// </summary>
	private bool _isBattleScene;

	public GameObject ChannelInputObject;

	public GameObject ChatInputObject;

	public GameObject WisperTargetObject;

	public GameObject WhisperChatObject;

	public GameObject ChannelKeyboardIcon;

	/// <summary>
	/// Saved scroll values, one slot per tab for the chat bar; the notice bar shares the single
	/// NoticePosition across all tabs.
	/// </summary>
	[SerializeField]
	private float NoticePosition;

	[SerializeField]
	private float ChannelPosition;

	[SerializeField]
	private float WhisperPosition;

	[SerializeField]
	private float RaidPosition;

	[SerializeField]
	private float ArenaPosition;

	[SerializeField]
	private float GuildPosition;

	/// <summary>
	/// Cleared in OnEnable and set again in OnDisable.
	/// </summary>
	private bool _isFirstOpen = true;

	public static ChatManager _instance
	{
		get { return ChatManager.instance; }
	}

	/// <summary>
	/// After the base refresh, switches back to the channel tab, which reloads all lists.
	/// </summary>
	public override void RefreshAll()
	{
		base.RefreshAll();
		this.OnChannelTab();
	}

	private void Awake()
	{
		// GetComponent<ChatManager> returns this component, so the static instance is whichever
		// ChatManager ran Awake last.
		ChatManager.instance = base.GetComponent<ChatManager>();
	}

	/// <summary>
	/// The labels are refreshed from GlobalChattingManager's MY_VIEW_CHANNEL, not from the
	/// argument.
	/// </summary>
	public void ChangeChannel(uint usChannel)
	{
		this.CurChannelUpdate();
	}

	// 채널 표시해주는 부분 --------------------------------------------------------

	public void CurChannelUpdate()
	{
		// Clearing the guard here lets a new channel change start once the labels show the current
		// channel.
		this._isChannelMove = false;
		// With MY_VIEW_CHANNEL 12, both tab labels read "12 " followed by the localized "Channel",
		// while the input field below gets the same text without the space.
		this._UIChannelTabLabel.text = ISingletonDontDestroy<GlobalChattingManager>.Instance.MY_VIEW_CHANNEL + " " + Localization.Get("Channel");
		this._ActiveUIChannelTabLabel.text = ISingletonDontDestroy<GlobalChattingManager>.Instance.MY_VIEW_CHANNEL + " " + Localization.Get("Channel");
		this._UIChannelInput.value = ISingletonDontDestroy<GlobalChattingManager>.Instance.MY_VIEW_CHANNEL + Localization.Get("Channel");

		// 키보드가 실행되어 있으면 꺼준다.
		this._UIChannelInput.RemoveFocus();
	}

	/// <summary>
	/// Shows the popup only when BattleUI exists; otherwise it deactivates itself. SetActive(true)
	/// runs OnEnable before the battle flag and the optional receiver are set.
	/// </summary>
	public void OnBattleScene(GameObject _Receiver)
	{
		// 씬이 다르면 리턴
		if (BattleUI.Instance == null)
		{
			base.gameObject.SetActive(false);
			return;
		}

		this.gameObject.SetActive (true);

		this._isBattleScene = true;

		// 리시버가 있으면
		if (_Receiver != null)
		{
			// The extra receiver is registered in addition to the one OnEnable registers for this
			// object.
			ISingletonDontDestroy<GlobalChattingManager>.Instance.RegisterReceiver(_Receiver);
		}

		// 모두 차단이 우선.
		BattleUI.Instance.dontTouch.SetActive(true);
	}

	/// <summary>
	/// Resets every context flag; called by the close button so LateUpdate stops forcing the touch
	/// blocker on.
	/// </summary>
	private void SwitchOffEverybody()
	{
		this._isRaid = false;
		this._isPvP = false;
		this._isBattleScene = false;
	}

	/// <summary>
	/// Each context branch below ends with RegisterReceiver and returns. A raid or arena battle
	/// with no matching channel (value 0) falls through every later check and reaches the default
	/// blurred-background path.
	/// </summary>
	protected override void OnEnable()
	{
		base.OnEnable();

		// Both flags are cleared first so that only the branch chosen below decides which extra
		// tab is shown.
		this._isFirstOpen = false;
		this._isRaid = false;
		this._isPvP = false;

		// Each input label is forced to a single line.
		this._UIChatInput.label.multiLine = false;
		this._UIChannelInput.label.multiLine = false;
		this._UIWhisperTargetInput.label.multiLine = false;
		this._UIWhisperChatInput.label.multiLine = false;


		// 전투 씬일때만 수행
		if (StageManager.Mode == SceneMode.BattleInGame)
		{
			// 전투 레이드 채널이 존재하고 현재 레이드 게임내라면!!!!
			if(StageManager.BattleType == ClientGameDefine.BattleType.Raid && ISingletonDontDestroy<GlobalChattingManager>.Instance.MY_VIEW_Raid_CHANNEL > 0)
			{
				// The raid branch needs both a raid battle and a raid channel number above zero.
				Debug.Log("배틀_레이드");
				// 레이드 값을 다시 채워 넣어준다

				if (BattleUI.Instance != null)
				{
					BattleUI.Instance.dontTouch.SetActive(true);
				}

				// The flag must be set before OnChannelTab, because OnChannelTab reads it to show
				// the raid tab object.
				this._isRaid = true;

				this.OnChannelTab();
				this.CurChannelUpdate();
				ISingletonDontDestroy<GlobalChattingManager>.Instance.RegisterReceiver(this.gameObject);
				return;
			}
			// 전투 PvP 채널이 존재하고 현재 PvP 게임내라면!!!!
			else if(StageManager.BattleType == ClientGameDefine.BattleType.Arena && ISingletonDontDestroy<GlobalChattingManager>.Instance.MY_VIEW_PvP_CHANNEL > 0)
			{
				// Same sequence as the raid branch, but sets _isPvP so the PvP tab object is
				// shown.
				Debug.Log("배틀_PvP 모드");
				if (BattleUI.Instance != null)
				{
					BattleUI.Instance.dontTouch.SetActive(true);
				}

				this._isPvP = true;

				// CurChannelUpdate runs both before and after the tab switch here.
				this.CurChannelUpdate();
				this.OnChannelTab();
				this.CurChannelUpdate();
				ISingletonDontDestroy<GlobalChattingManager>.Instance.RegisterReceiver(this.gameObject);
				return;
			}
			else if (StageManager.BattleType == ClientGameDefine.BattleType.DailyDungeon)
			{
				// Daily dungeon battles set neither flag, so neither the raid nor the PvP tab
				// object is shown.
				Debug.Log("배틀_요일 던전");

				if (BattleUI.Instance != null)
				{
					BattleUI.Instance.dontTouch.SetActive(true);
				}

				this._isPvP = false;
				this._isRaid = false;
				this.OnChannelTab();
				this.CurChannelUpdate();
				ISingletonDontDestroy<GlobalChattingManager>.Instance.RegisterReceiver(this.gameObject);
				return;
			}
			else if (
				StageManager.BattleType == ClientGameDefine.BattleType.Scenario ||
				StageManager.BattleType == ClientGameDefine.BattleType.ScenarioSub ||
				StageManager.BattleType == ClientGameDefine.BattleType.Adventure)
			{
				// Scenario, sub-scenario and adventure battles share this path and also show only
				// the common tabs.
				Debug.Log("어드밴처 시나리오");
				if (BattleUI.Instance != null)
				{
					BattleUI.Instance.dontTouch.SetActive(true);
				}

				this._isPvP = false;
				this._isRaid = false;
				this.OnChannelTab();
				this.CurChannelUpdate();
				ISingletonDontDestroy<GlobalChattingManager>.Instance.RegisterReceiver(this.gameObject);
				return;
			}
		}

		// 로비일때...
		if (StageManager.Mode == SceneMode.LobbyInGame)
		{
			// The raid-ready branch also needs a raid channel above zero; with a channel of 0 it
			// continues to the plain lobby path below.
			if (StageManager.Mode == SceneMode.LobbyInGame)
			{
				// 로비에서 레이드 1단계 준비를 누른 상태 일때
				if (UIPageManager.currentPage.name == "RaidReadyPage")
				{
					if(ISingletonDontDestroy<GlobalChattingManager>.Instance.MY_VIEW_Raid_CHANNEL > 0)
					{
						Debug.Log("로비_레이드 준비");

						// The background texture component is looked up lazily on first use.
						if (background == null)
						{
							background = this.gameObject.GetComponent<UITexture> ();
						}
						// The popup background is replaced with a blurred image produced by
						// BackgroundBlur.
						background.mainTexture = ISingletonDontDestroy<BackgroundBlur>.Instance.CreateBlurImage (9, null);

						this._isRaid = true;

						this.CurChannelUpdate();
						this.OnChannelTab();
						this.CurChannelUpdate();
						ISingletonDontDestroy<GlobalChattingManager>.Instance.RegisterReceiver(this.gameObject);

						return;
					}
				}
			}
		}

		// Both flags are always false here, because OnEnable cleared them and the only lobby
		// branch that sets one returns, so this test reduces to being in the lobby.
		if (StageManager.Mode == SceneMode.LobbyInGame && false == this._isRaid && false == this._isPvP)
		{
			// ResourceMenu가 있나요?
			if (ResourceMenu.Instance == null)
			{
				// Without a ResourceMenu, it returns before switching tabs or registering as a
				// receiver, so the popup gets no chat updates.
				return;
			}

			this.CurChannelUpdate();
			this.OnChannelTab();
			ISingletonDontDestroy<GlobalChattingManager>.Instance.RegisterReceiver(this.gameObject);
			return;
		}

		// Fallback for any other mode, and for battle types or lobby pages that matched nothing
		// above.
		Debug.Log("알수없음_기본");

		if (this.background == null)
		{
			this.background = this.gameObject.GetComponent<UITexture>();
		}

		this.background.mainTexture = ISingletonDontDestroy<BackgroundBlur>.Instance.CreateBlurImage(9, null);

		this.OnChannelTab();
		this.CurChannelUpdate();
		ISingletonDontDestroy<GlobalChattingManager>.Instance.RegisterReceiver(this.gameObject);
	}

	/// <summary>
	/// Runs after the first OnEnable and replaces the channel input text with just the channel
	/// number.
	/// </summary>
	private void Start()
	{
		if (this.background == null)
		{
			this.background = this.gameObject.GetComponent<UITexture>();
		}

		this.OnChannelTab();

		this._UIChannelInput.value = ISingletonDontDestroy<GlobalChattingManager>.Instance.MY_VIEW_CHANNEL.ToString();
	}

	/// <summary>
	/// Must run before _curTab changes so it saves the tab being left; a _curTab outside the five
	/// listed tabs saves nothing.
	/// </summary>
	void SavePosition()
	{
		switch (_curTab)
		{
		case GlobalChattingManager.CHAT_TAB.CHANNEL:
			NoticePosition = _NoticeBar.value;
			ChannelPosition = _ChatBar.value;
			break;
		case GlobalChattingManager.CHAT_TAB.GUILD:
			NoticePosition = _NoticeBar.value;
			GuildPosition = _ChatBar.value;
			break;
		case GlobalChattingManager.CHAT_TAB.PVP:
			NoticePosition = _NoticeBar.value;
			ArenaPosition = _ChatBar.value;
			break;
		case GlobalChattingManager.CHAT_TAB.RAID:
			NoticePosition = _NoticeBar.value;
			RaidPosition = _ChatBar.value;
			break;
		case GlobalChattingManager.CHAT_TAB.WHISPER:
			NoticePosition = _NoticeBar.value;
			WhisperPosition = _ChatBar.value;
			break;
		}
	}

	/// <summary>
	/// The channel tab is the only one that fills both chat lists and shows _ChattingList2.
	/// </summary>
	public void OnChannelTab()
	{
		SavePosition();
		_ChannelToggle.value = true;
		// SetToggle takes flags in the order channel, whisper, raid, PvP, guild.
		SetToggle(true, false, false, false, false);
		this._curTab = GlobalChattingManager.CHAT_TAB.CHANNEL;
		// MY_VIEW_TAB is set before the lists are requested, so GlobalChattingManager has the tab
		// being viewed.
		ISingletonDontDestroy<GlobalChattingManager>.Instance.MY_VIEW_TAB = this._curTab;

		ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(this._curTab, _ChattingList1, _ChattingList2);
		_ChattingList2.gameObject.SetActive(true);

		ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(GlobalChattingManager.CHAT_TAB.SYSTEM, _NoticeList, null);

		// Shows the channel number field and the normal chat row, and hides the whisper target and
		// whisper chat rows.
		ChannelInputObject.SetActive(true);
		ChannelKeyboardIcon.SetActive(true);
		ChatInputObject.SetActive(true);
		WisperTargetObject.SetActive(false);
		WhisperChatObject.SetActive(false);

		// 레이드 또는 PvP 일때
		if (this._isRaid)
		{
			_RaidTab.SetActive(true);
			_PvPTab.SetActive(false);
		}
		else if (this._isPvP)
		{
			_RaidTab.SetActive(false);
			_PvPTab.SetActive(true);
		}
		else
		{
			_RaidTab.SetActive(false);
			_PvPTab.SetActive(false);
		}
		// Restores this tab's chat scroll value and the shared notice scroll value saved by
		// SavePosition.
		_ChatBar.value = ChannelPosition;
		_NoticeBar.value = NoticePosition;
	}

	/// <summary>
	/// Reloads the current tab's lists and the notice list, then refreshes the channel labels,
	/// which also clears _isChannelMove.
	/// </summary>
	private void PacketReceive()
	{
		// _ChattingList2 is passed on every tab here, even on tabs that keep it hidden.
		ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(this._curTab, _ChattingList1, this._ChattingList2);
		ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(GlobalChattingManager.CHAT_TAB.SYSTEM, _NoticeList, null);
		this.CurChannelUpdate();
	}

	/// <summary>
	/// Runs the whole OnEnable setup again, then clears the channel change guard.
	/// </summary>
	private void PacketReceiveChannel()
	{
		this.OnEnable();
		this._isChannelMove = false;
	}

	/// <summary>
	/// The whisper tab swaps the channel and normal chat rows for the whisper target and whisper
	/// chat rows, and fills only _ChattingList1.
	/// </summary>
	public void OnWhisperTab()
	{
		SavePosition();
		_ChannelToggle.value = false;
		_WhisperToggle.value = true;
		SetToggle(false, true, false, false, false);
		this._curTab = GlobalChattingManager.CHAT_TAB.WHISPER;
		ISingletonDontDestroy<GlobalChattingManager>.Instance.MY_VIEW_TAB = this._curTab;

		ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(this._curTab, _ChattingList1, null);
		_ChattingList2.gameObject.SetActive(false);

		ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(GlobalChattingManager.CHAT_TAB.SYSTEM, _NoticeList, null);

		ChannelInputObject.SetActive(false);
		ChannelKeyboardIcon.SetActive(false);
		ChatInputObject.SetActive(false);
		WisperTargetObject.SetActive(true);
		WhisperChatObject.SetActive(true);

		// 레이드 또는 PvP 일때
		if( true == this._isRaid)
		{
			_RaidTab.SetActive(true);
			_PvPTab.SetActive(false);
		}
		else if( true == this._isPvP)
		{
			_RaidTab.SetActive(false);
			_PvPTab.SetActive(true);
		}
		else
		{
			_RaidTab.SetActive(false);
			_PvPTab.SetActive(false);
		}
		_ChatBar.value = WhisperPosition;
		_NoticeBar.value = NoticePosition;
	}

	/// <summary>
	/// Same pattern as the other tabs: it fills only _ChattingList1 and keeps the normal chat row
	/// but hides the channel field.
	/// </summary>
	public void OnRaidTab()
	{
		SavePosition();
		_ChannelToggle.value = false;
		_RaidToggle.value = true;
		SetToggle(false, false, true, false, false);
		this._curTab = GlobalChattingManager.CHAT_TAB.RAID;
		ISingletonDontDestroy<GlobalChattingManager>.Instance.MY_VIEW_TAB = this._curTab;
		ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(this._curTab, _ChattingList1, null);
		_ChattingList2.gameObject.SetActive(false);

		ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(GlobalChattingManager.CHAT_TAB.SYSTEM, _NoticeList, null);

		ChannelInputObject.SetActive(false);
		ChannelKeyboardIcon.SetActive(false);
		ChatInputObject.SetActive(true);
		WisperTargetObject.SetActive(false);
		WhisperChatObject.SetActive(false);

		// 레이드 또는 PvP 일때
		if( true == this._isRaid)
		{
			_RaidTab.SetActive(true);
			_PvPTab.SetActive(false);
		}
		else if( true == this._isPvP)
		{
			_RaidTab.SetActive(false);
			_PvPTab.SetActive(true);
		}
		else
		{
			_RaidTab.SetActive(false);
			_PvPTab.SetActive(false);
		}

		_ChatBar.value = RaidPosition;
		_NoticeBar.value = NoticePosition;
	}

	/// <summary>
	/// Guild is the last SetToggle flag, so the call passes true in fifth place.
	/// </summary>
	public void OnGuildTab()
	{
		SavePosition();
		_ChannelToggle.value = false;
		_GuildToggle.value = true;
		SetToggle(false, false, false, false, true);
		this._curTab = GlobalChattingManager.CHAT_TAB.GUILD;
		ISingletonDontDestroy<GlobalChattingManager>.Instance.MY_VIEW_TAB = this._curTab;
		ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(this._curTab, _ChattingList1, null);
		_ChattingList2.gameObject.SetActive(false);

		ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(GlobalChattingManager.CHAT_TAB.SYSTEM, _NoticeList, null);

		ChannelInputObject.SetActive(false);
		ChannelKeyboardIcon.SetActive(false);
		ChatInputObject.SetActive(true);
		WisperTargetObject.SetActive(false);
		WhisperChatObject.SetActive(false);

		// 레이드 또는 PvP 일때
		if( true == this._isRaid)
		{
			_RaidTab.SetActive(true);
			_PvPTab.SetActive(false);
		}
		else if( true == this._isPvP)
		{
			_RaidTab.SetActive(false);
			_PvPTab.SetActive(true);
		}
		else
		{
			_RaidTab.SetActive(false);
			_PvPTab.SetActive(false);
		}

		_ChatBar.value = GuildPosition;
		_NoticeBar.value = NoticePosition;
	}

	/// <summary>
	/// Fills the PvP list into _ChattingList1 only and restores the arena scroll slot.
	/// </summary>
	public void OnPvPTab()
	{
		SavePosition();
		_ChannelToggle.value = false;
		_PvPToggle.value = true;
		SetToggle(false, false, false, true, false);
		this._curTab = GlobalChattingManager.CHAT_TAB.PVP;
		ISingletonDontDestroy<GlobalChattingManager>.Instance.MY_VIEW_TAB = this._curTab;
		ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(this._curTab, _ChattingList1, null);
		_ChattingList2.gameObject.SetActive(false);

		ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(GlobalChattingManager.CHAT_TAB.SYSTEM, _NoticeList, null);

		ChannelInputObject.SetActive(false);
		ChannelKeyboardIcon.SetActive(false);
		ChatInputObject.SetActive(true);
		WisperTargetObject.SetActive(false);
		WhisperChatObject.SetActive(false);

		// 레이드 또는 PvP 일때
		if (this._isRaid)
		{
			_RaidTab.SetActive(true);
			_PvPTab.SetActive(false);
		}
		else if (this._isPvP)
		{
			_RaidTab.SetActive(false);
			_PvPTab.SetActive(true);
		}
		else
		{
			_RaidTab.SetActive(false);
			_PvPTab.SetActive(false);
		}

		_ChatBar.value = ArenaPosition;
		_NoticeBar.value = NoticePosition;
	}

	/// <summary>
	/// In client-only mode it shows an offline dialog and sends no channel request.
	/// </summary>
	public void OnChannelChangeUIInput()
	{
		if (ClientGlobalDefine.clientOnly)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton,"오프라인 모드", "오프라인 모드입니다.", null);
			return;
		}
		OnChannelChange(_UIChannelInput.value);
	}

	public void OnWhisperTargetChangeUIInput()
	{
		this.OnWhisperTargetChange(this._UIWhisperTargetInput.value);
	}

	public void OnWhisperTargetChange(string strTarget)
	{
		this._strWhisperTarget = strTarget;
	}

	/// <summary>
	/// Each rejected input posts a system notice, resets the field to the current channel, reloads
	/// the lists and clears the guard. For example, "abc" fails parsing, and "0" or "1000" fall
	/// outside the range.
	/// </summary>
	public void OnChannelChange(string strChannel)
	{
		if (this._isChannelMove == true)
		{
			return;
		}
		this._isChannelMove = true;

		uint usChannel = 0;
		int returnChannel = 0;

		// Empty text or the placeholder text counts as no channel entered.
		if (strChannel == "채널 입력" || strChannel == string.Empty)
		{
			ISingletonDontDestroy<GlobalChattingManager>.Instance.NoticeStringAdd(GlobalChattingManager.NOTICE_CHAT_TYPE.SYSTEM, Localization.Get("msg_chat_enter_channel_number"));
			this._UIChannelInput.value = ISingletonDontDestroy<GlobalChattingManager>.Instance.MY_VIEW_CHANNEL + string.Empty;
			ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(this._curTab, _ChattingList1, _ChattingList2);

			ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(GlobalChattingManager.CHAT_TAB.SYSTEM, _NoticeList, null);
			this._isChannelMove = false;
			return;
		}
		if (int.TryParse(strChannel, out returnChannel) == false)
		{
			ISingletonDontDestroy<GlobalChattingManager>.Instance.NoticeStringAdd(GlobalChattingManager.NOTICE_CHAT_TYPE.SYSTEM, Localization.Get("msg_chat_lnvalid_number"));
			this._UIChannelInput.value = ISingletonDontDestroy<GlobalChattingManager>.Instance.MY_VIEW_CHANNEL + string.Empty;
			ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(this._curTab, _ChattingList1, _ChattingList2);

			ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(GlobalChattingManager.CHAT_TAB.SYSTEM, _NoticeList, null);
			this._isChannelMove = false;
			return;
		}
		// Only channels 1 to 999 are accepted, so the uint.Parse below always gets a positive
		// number that fits.
		if (int.Parse(strChannel) > 999 || int.Parse(strChannel) < 1)
		{
			ISingletonDontDestroy<GlobalChattingManager>.Instance.NoticeStringAdd(GlobalChattingManager.NOTICE_CHAT_TYPE.SYSTEM, Localization.Get("msg_OutOfNumber"));
			this._UIChannelInput.value = ISingletonDontDestroy<GlobalChattingManager>.Instance.MY_VIEW_CHANNEL + string.Empty;
			ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(this._curTab, _ChattingList1, _ChattingList2);

			ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(GlobalChattingManager.CHAT_TAB.SYSTEM, _NoticeList, null);
			this._isChannelMove = false;
			return;
		}
		// Asking for the channel already in view is rejected, and no request is sent.
		if (ISingletonDontDestroy<GlobalChattingManager>.Instance.MY_VIEW_CHANNEL == (uint)int.Parse(strChannel))
		{
			ISingletonDontDestroy<GlobalChattingManager>.Instance.NoticeStringAdd(GlobalChattingManager.NOTICE_CHAT_TYPE.SYSTEM, Localization.Get("msg_chat_alreadyuse_channel"));
			this._UIChannelInput.value = ISingletonDontDestroy<GlobalChattingManager>.Instance.MY_VIEW_CHANNEL + string.Empty;
			ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(this._curTab, _ChattingList1, _ChattingList2);

			ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(GlobalChattingManager.CHAT_TAB.SYSTEM, _NoticeList, null);
			this._isChannelMove = false;
			return;
		}

		usChannel = uint.Parse(strChannel);

		uint oldChannel = ISingletonDontDestroy<GlobalChattingManager>.Instance.MY_VIEW_CHANNEL;
		// 신채팅-채널_변경
		ClientNetwork.PacketSend sendPacket = Net.Instance.GetPacketSend((int)ClientNetwork.Command.GLOBAL_CHAT_CHANNEL_REQ);
		// The request carries only the channel number as a uint.
		sendPacket.Add<uint>(ref usChannel);
		Net.Instance.SendPacket(sendPacket);
		// MY_VIEW_CHANNEL is not changed here, so the field shows the old channel until the
		// server's reply updates it.
		this._UIChannelInput.value = ISingletonDontDestroy<GlobalChattingManager>.Instance.MY_VIEW_CHANNEL + string.Empty;
	}

	/// <summary>
	/// Strips NGUI symbols and cuts the text to 50 characters, so a 60-character message sends only
	/// its first 50. Text that is empty after stripping returns early and leaves both input fields
	/// as they are.
	/// </summary>
	public void TextInput(string InText)
	{
		string strConvert = NGUIText.StripSymbols(InText);

		if (strConvert.Length > 50)
		{
			string strSending = strConvert.Substring(0, 50);
			strConvert = strSending;
		}

		if (true == string.IsNullOrEmpty(strConvert))
		{
			return;
		}

		string strSearch = strConvert;
		// The text is non-empty here, so Substring(0, 1) is safe. Text starting with "/" skips the
		// word filter; any other text with a prohibited word is replaced whole by the localized
		// filter message.
		if ((strSearch.Substring(0, 1) != "/") && (ProhibitedWords.IsContainsProhibitedWords(strSearch) != string.Empty))
		{
			strSearch = Localization.Get("Filtering_swearword");
		}

		switch (this._curTab)
		{
		case GlobalChattingManager.CHAT_TAB.CHANNEL:
			this.ChannelChatSend(strSearch);
			break;
		case GlobalChattingManager.CHAT_TAB.WHISPER:
			// With an empty target field, a whisper is not sent and a notice is posted instead.
			if (this._UIWhisperTargetInput.value != string.Empty)
			{
				this.WhisperChatSend(strSearch);
			}
			else
			{
				ISingletonDontDestroy<GlobalChattingManager>.Instance.NoticeStringAdd(GlobalChattingManager.NOTICE_CHAT_TYPE.SYSTEM, Localization.Get("CantFindWhisperTarget"));
				ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(GlobalChattingManager.CHAT_TAB.SYSTEM, _NoticeList, null);
				this._UIWhisperTargetInput.value = string.Empty;
			}
			break;
		case GlobalChattingManager.CHAT_TAB.PVP:
			this.PvPChatSend(strSearch);
			break;
		case GlobalChattingManager.CHAT_TAB.RAID:
			this.RaidChatSend(strSearch);
			break;
		case GlobalChattingManager.CHAT_TAB.GUILD:
			this.GuildChatSend(strSearch);
			break;
		}
		// Both input fields are cleared through the static instance after any send attempt.
		ChatManager._instance._UIChatInput.value = string.Empty;
		ChatManager._instance._UIWhisperChatInput.value = string.Empty;
	}

	/// <summary>
	/// 채널 채팅 (byte msgType, byte[] strName, byte[] strMessage)
	/// </summary>
	/// <param name="strText"></param>
	public void ChannelChatSend(string strText)
	{
		uint m_usChannel = ISingletonDontDestroy<GlobalChattingManager>.Instance.MY_VIEW_CHANNEL;
		byte m_msgType = (byte)(GlobalChattingManager.CHAT_TAB.CHANNEL);
		string m_name = AccountDataManager.UserName;

		// The channel message packet holds a type byte from CHAT_TAB.CHANNEL, the sender's own
		// user name, and the text.
		ClientNetwork.PacketSend msgPacket = Net.Instance.GetPacketSend((int)ClientNetwork.Command.GLOBAL_CHAT_MSG_REQ);
		msgPacket.Add<byte>(ref m_msgType);
		msgPacket.Add(ref m_name);
		msgPacket.Add(ref strText);
		Net.Instance.SendPacket(msgPacket);
	}

	// 귓속말 채팅 ( byte msgType, byte[] strName, byte[] strMessage )
	private void WhisperChatSend(string strText)
	{
		string Target = null;
		string name = null;

		Target = this._UIWhisperTargetInput.value;
		name = AccountDataManager.UserName;

		// Whispering to your own name is stopped on the client; the lists are refreshed so the
		// posted notice appears.
		if (Target.Equals(name))
		{
			// 신채팅-귓속말_차단
			ISingletonDontDestroy<GlobalChattingManager>.Instance.NoticeStringAdd(GlobalChattingManager.NOTICE_CHAT_TYPE.SYSTEM, Localization.Get("msg_chat_self_whisper_blocked"));
			ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(GlobalChattingManager.CHAT_TAB.WHISPER, _ChattingList1, null);
			ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(GlobalChattingManager.CHAT_TAB.SYSTEM, _NoticeList, null);
			return;
		}

		byte m_msgType = (byte)(GlobalChattingManager.CHAT_TAB.WHISPER);

		// Whispers use the same command as channel chat, but put the target's name where channel
		// chat puts the sender's name.
		ClientNetwork.PacketSend msgPacket = Net.Instance.GetPacketSend((int)ClientNetwork.Command.GLOBAL_CHAT_MSG_REQ);
		msgPacket.Add<byte>(ref m_msgType);
		msgPacket.Add(ref Target);
		msgPacket.Add(ref strText);
		Net.Instance.SendPacket(msgPacket);
	}

	// 레이드 채팅 ()
	private void RaidChatSend(string strText)
	{
		// Raid chat sends the raid channel number and the text, then adds a local copy of the
		// message to the raid queue.
		uint m_usChannel = ISingletonDontDestroy<GlobalChattingManager>.Instance.MY_VIEW_Raid_CHANNEL;

		// 신채팅-레이드_특정_채널에_채팅요청
		ClientNetwork.PacketSend msgPacket = Net.Instance.GetPacketSend((int)ClientNetwork.Command.GLOBAL_CHAT_SPECIFIC_REQ);
		msgPacket.Add<uint>(ref m_usChannel);
		msgPacket.Add(ref strText);
		Net.Instance.SendPacket(msgPacket);

		GlobalChattingManager.stChatMsg stMyChat = new GlobalChattingManager.stChatMsg();
		stMyChat.UNIQUE_ID = AccountDataManager.AccountUnique; // 나의 고유 ID (게임내 닉네임이 다를 수도 있으니까...)
		stMyChat.Text = strText;
		stMyChat.userName = AccountDataManager.UserName;
		stMyChat.msgType = GlobalChattingManager.CHAT_TAB.RAID;
		stMyChat.ITEM_ID = 0;
		stMyChat.IsWHISPER = false;
		stMyChat.Is_Goods_Notice = false;

		// When IsBlock returns true, the local copy is not queued; the lists are refreshed in both
		// cases.
		if (ISingletonDontDestroy<GlobalChattingManager>.Instance.IsBlock())
		{
			ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(GlobalChattingManager.CHAT_TAB.RAID, _ChattingList1, null);
			ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(GlobalChattingManager.CHAT_TAB.SYSTEM, _NoticeList, null);
		}
		else
		{
			ISingletonDontDestroy<GlobalChattingManager>.Instance.QueueAdd(GlobalChattingManager.CHAT_TAB.RAID, stMyChat, false);
			ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(GlobalChattingManager.CHAT_TAB.RAID, _ChattingList1, null);
			ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(GlobalChattingManager.CHAT_TAB.SYSTEM, _NoticeList, null);
		}
	}

	// PvP 대전 채팅
	// 채널채팅이랑 같지만...
	private void PvPChatSend(string strText)
	{
		// Same as raid chat but uses the PvP channel and refreshes both chat lists with the PvP
		// tab.
		uint m_usChannel = ISingletonDontDestroy<GlobalChattingManager>.Instance.MY_VIEW_PvP_CHANNEL;

		ClientNetwork.PacketSend msgPacket = Net.Instance.GetPacketSend((int)ClientNetwork.Command.GLOBAL_CHAT_SPECIFIC_REQ);
		msgPacket.Add<uint>(ref m_usChannel);
		msgPacket.Add(ref strText);
		Net.Instance.SendPacket(msgPacket);

		GlobalChattingManager.stChatMsg stMyChat = new GlobalChattingManager.stChatMsg();
		stMyChat.UNIQUE_ID = AccountDataManager.AccountUnique; // 나의 고유 ID (게임내 닉네임이 다를 수도 있으니까...)
		stMyChat.Text = strText;
		stMyChat.userName = AccountDataManager.UserName;
		stMyChat.msgType = GlobalChattingManager.CHAT_TAB.PVP;
		stMyChat.ITEM_ID = 0;
		stMyChat.IsWHISPER = false;
		stMyChat.Is_Goods_Notice = false;

		if (ISingletonDontDestroy<GlobalChattingManager>.Instance.IsBlock())
		{
			ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(GlobalChattingManager.CHAT_TAB.PVP, _ChattingList1, null);
			ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(GlobalChattingManager.CHAT_TAB.PVP, _ChattingList2, null);
			ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(GlobalChattingManager.CHAT_TAB.SYSTEM, _NoticeList, null);
		}
		else
		{
			ISingletonDontDestroy<GlobalChattingManager>.Instance.QueueAdd(GlobalChattingManager.CHAT_TAB.PVP, stMyChat, false);
			ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(GlobalChattingManager.CHAT_TAB.PVP, _ChattingList1, null);
			ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(GlobalChattingManager.CHAT_TAB.PVP, _ChattingList2, null);
			ISingletonDontDestroy<GlobalChattingManager>.Instance.RequestList(GlobalChattingManager.CHAT_TAB.SYSTEM, _NoticeList, null);
		}
	}

	// 길드 채팅
	private void GuildChatSend(string strText)
	{
	}

	/// <summary>
	/// Reads whichever chat input is active, preferring the whisper input.
	/// </summary>
	private string GetText()
	{
		if (this._UIWhisperChatInput.gameObject.activeSelf)
		{
			return NGUIText.StripSymbols(this._UIWhisperChatInput.value);
		}

		return NGUIText.StripSymbols(this._UIChatInput.value);
	}

	/// <summary>
	/// In a battle it hides GlobalChattingManager's battle chat object instead of this popup. It
	/// also schedules the touch blocker to switch off after one second. The flags are then cleared,
	/// so LateUpdate no longer turns the blocker back on.
	/// </summary>
	public void OnClickCloseButton()
	{
		// 전투 씬이면
		if (this._isBattleScene)
		{
			if (BattleUI.Instance != null)
			{
				base.Invoke("BattleDontTouchOn", 1.0f);
			}

			ISingletonDontDestroy<GlobalChattingManager>.Instance._BattleChatObject.SetActive(false);

			if (Application.platform == RuntimePlatform.Android)
			{	// 키보드 닫기를 시도합니다.
				// On Android it queries the Java class and, when the call returns true, calls the
				// keyboard-close method.
				if (ISingletonDontDestroy<GlobalChattingManager>.Instance.GetJC().CallStatic<bool>("IS"))
				{
					ISingletonDontDestroy<GlobalChattingManager>.Instance.GetJC().CallStatic("KC");	// Keyboard.Close
				}
			}
		}
		else
		{
			base.gameObject.SetActive(false);

			if (Application.platform == RuntimePlatform.Android)
			{	// 키보드 닫기를 시도합니다.
				if (ISingletonDontDestroy<GlobalChattingManager>.Instance.GetJC().CallStatic<bool>("IS"))
				{
					ISingletonDontDestroy<GlobalChattingManager>.Instance.GetJC().CallStatic("KC");	// Keyboard.Close
				}
			}
		}

		SwitchOffEverybody();
	}

	/// <summary>
	/// Runs by Invoke one second after closing and assumes BattleUI still exists at that time.
	/// </summary>
	private void BattleDontTouchOn()
	{
		BattleUI.Instance.dontTouch.SetActive(false);
	}

	/// <summary>
	/// Marks the next enable as a first open; raid and arena battles return right after this.
	/// </summary>
	protected override void OnDisable()
	{
		base.OnDisable();
		this._isFirstOpen = true;

		// 전투 일때는 스킵
		if(StageManager.BattleType == ClientGameDefine.BattleType.Raid ||
			StageManager.BattleType == ClientGameDefine.BattleType.Arena)
		{
			return;
		}

		if(background.mainTexture == false)
		{
			return;
		}
	}

	/// <summary>
	/// Trims NUL characters from both ends, so "abc\0\0" becomes "abc"; the ref argument itself is
	/// left unchanged.
	/// </summary>
	private string TerminateNull(ref string _GetOriginal)
	{
		string _RealString = null;
		_RealString = _GetOriginal.Trim('\0');

		return _RealString;
	}

	/// <summary>
	/// While the battle flag is set, it turns the touch blocker back on every frame if anything has
	/// switched it off.
	/// </summary>
	private void LateUpdate()
	{
		if (this._isBattleScene)
		{
			if (BattleUI.Instance.dontTouch.activeSelf == false)
			{
				BattleUI.Instance.dontTouch.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Sets all five tab toggles at once, so exactly the chosen tab shows as selected.
	/// </summary>
	private void SetToggle(bool isChannel, bool isWhisper, bool isRaid, bool isPvP, bool isGuild)
	{
		this._ChannelToggle.value = isChannel;
		this._WhisperToggle.value = isWhisper;
		this._RaidToggle.value = isRaid;
		this._PvPToggle.value = isPvP;
		this._GuildToggle.value = isGuild;
	}
}
