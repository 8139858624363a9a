/*
 * Shows another player's profile in a lobby popup: portrait, level, nickname, PvP tier and score,
 * leader hero, and a friend-action button whose label follows the relation byte. InitUserInfoPopup
 * either fills the view at once through InitSelfUserInfoPopup from a FriendStruct it already has,
 * or sends COMMUNITY_GET_SIMPLE_INFO_REQ and fills the view in RecvSimpleInfo. The shown player is
 * kept in _MyInfo, and the page flags set at init are kept in _CallFriendPage and
 * _CallReceiveRequestPage. OnClick_FriendRequest and Confirm_OnClickFriendRequest read these to
 * send an accept or add-friend packet, and the reply handlers update FriendManager's lists.
 * ShowWait and HideWait surround each network wait, and the popup closes by deactivating its
 * GameObject.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using ClientNetwork;

public class FriendsUserInfoPopupManager : LobbyPopup
{
	/// <summary>
	/// Static handle to the instance that ran Awake most recently. It is overwritten without a
	/// check if another instance awakens.
	/// </summary>
	public static FriendsUserInfoPopupManager Instance;

	public UISprite PvPTier;
	public UITexture UserHivePicture;
	public GameObject RepHeroSlot;
	public GameObject ParentObject;
	/// <summary>
	/// Either assigned in the inspector or created lazily from the RepHeroSlot template under
	/// ParentObject, at HeroIconGuide's local position. Once it is non-null, it is reused by every
	/// later fill.
	/// </summary>
	public GameObject CreatedHeroSlot;
	public GameObject HeroIconGuide;
	public Vector3 HeroSlot_LocalPosition = new Vector3(-30f, -47f, 0f);
	/// <summary>
	/// HeroSlot component fetched when CreatedHeroSlot is instantiated here. The fill methods call
	/// it without a null check.
	/// </summary>
	private HeroSlot MyHeroSlot;
	public UILabel PvPPoint;
	public UIButtonEX RequestFriend_Button;
	public UIButtonEX Visit_Button;
	public UILabel RequestFriend_Button_Label;
	public GameObject DefaultPictureObject;

	private bool _isAnotherScene;
	/// <summary>
	/// The player currently shown. It is replaced by InitUserInfoPopup, InitSelfUserInfoPopup and
	/// RecvSimpleInfo, and its n64UID and byRelation choose which friend packet
	/// Confirm_OnClickFriendRequest sends.
	/// </summary>
	private FriendManager.FriendStruct _MyInfo;
	public GameObject Loading_Wheel;
	public string LevelColor = "[b59178]";
	public UILabel InfoLevelText;
	public UILabel InfoNameText;
	/// <summary>
	/// Output of GetTierByScore, kept in fields rather than locals so that AtlasLoadDone can apply
	/// the same tier sprite when an atlas load finishes later.
	/// </summary>
	private TypePVPTIER.PVP_TIER LeaguetTier = TypePVPTIER.PVP_TIER.TypeBronze;
	private int TierLevel;

	/// <summary>
	/// _CallFriendPage and _CallReceiveRequestPage choose which dialog button layout and which list
	/// updates the reply handlers use. InitUserInfoPopup sets them from its caller's flags.
	/// </summary>
	bool _CallFriendPage = true;
	bool _CallReceiveRequestPage = false;

	protected override void OnDisable()
	{
		base.OnDisable();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// 커뮤니티 서버 다운일 경우
		if (ISingletonDontDestroy<FriendManager>.Instance.GetCrashSwitchState()) {
			ClientGameDefine.MsgNotify("msg_community_server_down", true);
			this.gameObject.SetActive(false);
			return;
		}

		// Undoes the state a negative PvP score leaves behind (wheel on, tier off), so each
		// opening starts with the tier sprite visible.
		Loading_Wheel.SetActive(false);
		PvPTier.gameObject.SetActive(true);
	}

	public override void RefreshAll()
	{
		base.RefreshAll();
		// A lobby-wide refresh closes this popup instead of redrawing it.
		this.gameObject.SetActive(false);
	}

	void Awake()
	{
		FriendsUserInfoPopupManager.Instance = this;		
	}

	// 친구 페이지, 요청 페이지가 아닌 곳에서 플레이어 정보 팝업을 불러왔을 때
	public void InitUserInfoPopup(FriendManager.FriendStruct MyFriendStruct, bool _isFriendPage = true, bool _isReceivedRequestPage = false, bool _isNicknameSearch = false, bool _isRecommendFriend = false)
	{
		// The default picture stays visible until UserInfoCallback reports a non-empty profile
		// image URL.
		DefaultPictureObject.SetActive(true);

		// In client-only mode there is no server, so a notice is shown and the popup closes before
		// the flags or _MyInfo are touched.
		if (ClientGlobalDefine.clientOnly) {
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("오프라인 모드"), Localization.Get("오프라인 모드이므로 기능을 이용하실 수 없습니다."), null, null, null, null, ClientGameDefine.IconType.None, 0, string.Empty, null);
			this.gameObject.SetActive(false);
			return;
		}

		// The flags are stored before the UID check so that every later button and reply handler
		// sees the caller's page context.
		_CallFriendPage = _isFriendPage;
		_CallReceiveRequestPage = _isReceivedRequestPage;
		_MyInfo = MyFriendStruct;

		// Set to true only while the current scene mode is BattleInGame.
		if (StageManager.Mode == SceneMode.BattleInGame) {
			_isAnotherScene = true;
		} else {
			_isAnotherScene = false;
		}

		// A UID of 0 means there is no player to show. ShowWait has not run yet, so this path
		// needs no HideWait, and Confirm on the notice closes the popup.
		if (_MyInfo.n64UID == 0) {
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_Friend_invalid_request"), OnClick_Exit, Localization.Get("Confirm"));
			return;
		}

		this.gameObject.SetActive(true);
		// This wait is closed by HideWait at the end of InitSelfUserInfoPopup, or by any return
		// path of RecvSimpleInfo.
		ISingletonDontDestroy<Main>.Instance.ShowWait();

		// 요청 페이지라면 기본 정보 값이 없으므로 새로 받아옴
		if (_CallReceiveRequestPage) {
			// The ACK handler is registered before the send so that the reply is routed to
			// RecvSimpleInfo. The request carries only the target UID.
			Net.Instance.AddNetworkFunction((ushort)PROTOCOL.COMMUNITY_GET_SIMPLE_INFO_ACK, new _NetworkFunction(RecvSimpleInfo));

			PacketSend packetSend = Net.Instance.GetPacketSend((ushort)PROTOCOL.COMMUNITY_GET_SIMPLE_INFO_REQ);
			packetSend.Add(ref MyFriendStruct.n64UID);
			Net.Instance.SendPacket(packetSend);
		} else if (_isNicknameSearch == true) {
			// Nickname 검색 일 경우 기본 정보 값이 없으므로 데이터 요청하지 않고 받은 값으로 설정
			InitSelfUserInfoPopup(MyFriendStruct);
		} else if (_isRecommendFriend == true) {
			// 기본 정보 값이 없으므로 값을 새로 받아옴
			Net.Instance.AddNetworkFunction((ushort)PROTOCOL.COMMUNITY_GET_SIMPLE_INFO_ACK, new _NetworkFunction(RecvSimpleInfo));

			// Recommended-friend entries also lack full data, so they use the same request and
			// handler as the received-request page.
			PacketSend packetSend = Net.Instance.GetPacketSend((ushort)PROTOCOL.COMMUNITY_GET_SIMPLE_INFO_REQ);
			packetSend.Add(ref MyFriendStruct.n64UID);
			Net.Instance.SendPacket(packetSend);
		} else {
			// Any other caller is assumed to pass a struct that already holds every display field.
			InitSelfUserInfoPopup(MyFriendStruct);
		}
	}

	// 친구 리스트, 요청에서 팝업 정보를 불러왔을 경우
	public void InitSelfUserInfoPopup(FriendManager.FriendStruct _MySimpleInfo)
	{
		// Fills every widget synchronously from the given struct. When reached from
		// InitUserInfoPopup, it also closes the wait opened there.
		_MyInfo = _MySimpleInfo;

		// 파티보기 HeroSlot을 새로 만들어 줌
		if (CreatedHeroSlot == null) {
			// The slot is placed at HeroIconGuide's local position, not at HeroSlot_LocalPosition.
			CreatedHeroSlot = ClientGameDefine.CreateDynamicObject(RepHeroSlot, ParentObject.transform);
			CreatedHeroSlot.transform.localPosition = HeroIconGuide.transform.localPosition;

			MyHeroSlot = CreatedHeroSlot.GetComponent<HeroSlot>();
		}

		if (StageManager.Mode == SceneMode.BattleInGame) {
			_isAnotherScene = true;
		} else {
			_isAnotherScene = false;
		}

		// A zero UID stops here, before any widget is filled, leaving the previous player's data
		// on screen.
		if (_MySimpleInfo.n64UID == 0) {
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Notice"), Localization.Get("msg_Friend_invalid_request"), null, Localization.Get("Cancel"), Confirm_OnClickFriendRequest, Localization.Get("Confirm"));
			return;
		}

		this.gameObject.SetActive(true);

		StringBuilder strBuilder = new StringBuilder();
		strBuilder.Remove(0, strBuilder.Length);

		// 초상화 갱신
		ISingletonDontDestroy<FriendManager>.Instance.RegisterHiveMgr(_MySimpleInfo.n64HiveVID.ToString(), new FriendManager.PictureCallback(UserInfoCallback), this.gameObject);

		// 레벨과 이름 세팅
		InfoLevelText.text = _MySimpleInfo.wAccountLevel.ToString();
		InfoNameText.text = _MySimpleInfo.strUserNickName;

		// The label follows the relation. FRT_FRIEND and FRT_REQUESTED show the friend-request
		// text, FRT_RECEIVED_REQUEST shows the accept text on both branches, and FRT_NONE shows
		// the add-friend text. Any other byte value leaves the previous label in place.
		switch ((FriendManager.__FRIEND_RELATION_TYPE__)_MySimpleInfo.byRelation) {
			case FriendManager.__FRIEND_RELATION_TYPE__.FRT_FRIEND: {
					// 친구 신청 가능으로 표시
					RequestFriend_Button_Label.text = Localization.Get("Friends_FriendRequest");
					break;
				}
			case FriendManager.__FRIEND_RELATION_TYPE__.FRT_RECEIVED_REQUEST: {
					if (_CallReceiveRequestPage) {
						RequestFriend_Button_Label.text = Localization.Get("Friends_Accept_Friend_Request");
					} else {
						RequestFriend_Button_Label.text = Localization.Get("Friends_Accept_Friend_Request");
					}
					break;
				}
			case FriendManager.__FRIEND_RELATION_TYPE__.FRT_REQUESTED: {
					// 친구 신청 가능으로 표시
					RequestFriend_Button_Label.text = Localization.Get("Friends_FriendRequest");
					break;
				}
			case FriendManager.__FRIEND_RELATION_TYPE__.FRT_NONE: {
					RequestFriend_Button_Label.text = Localization.Get("Request_Add_Friend");
					break;
				}
		}

		// PVP 점수 표시
		if (_MyInfo.nPVPScore < 0) {
			// A negative score is treated as not yet known: the wheel spins, the tier is hidden
			// and the point label is blank. The check reads _MyInfo, which equals _MySimpleInfo
			// after the assignment at the top of this method.
			Loading_Wheel.SetActive(true);
			PvPTier.gameObject.SetActive(false);
			PvPPoint.text = string.Empty;
		} else if (_MySimpleInfo.nPVPScore == 0) {
			PvPTier.spriteName = ArenaManager.GetTierSprite(TypePVPTIER.PVP_TIER.TypeBronze, 3);
			PvPPoint.text = "-";
		} else {
			// The score is positive here, so the uint cast keeps its value; the table maps it to a
			// league and level.
			ClientTableDataBaseDefine.PVP_TIER_INFO.GetTierByScore((uint)_MySimpleInfo.nPVPScore, ref LeaguetTier, ref TierLevel);

			// If the PvP tier atlas is already loaded, it is assigned now. Otherwise LoadAtlas is
			// started, and AtlasLoadDone reapplies the sprite from the stored tier fields when
			// loading completes.
			UIAtlas atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.PVP_TIER);
			if (atlas) {
				PvPTier.atlas = atlas;
			} else {
				ISingletonDontDestroy<AtlasManager>.Instance.LoadAtlas(TypeATLAS.ATLAS.PVP_TIER, ABLoadingType.Lobby, AtlasLoadDone);
			}

			ArenaManager.GetTierSprite(LeaguetTier, TierLevel, PvPTier);			
			// The "#,###0" format adds thousands separators; for example, 1234 is shown as "1,234"
			// and 5 as "5".
			PvPPoint.text = string.Format("{0:#,###0}", _MySimpleInfo.nPVPScore);
		}


		// Hero를 생성시켜줌 다이나믹하게
		if (CreatedHeroSlot == null) {
			CreatedHeroSlot = ClientGameDefine.CreateDynamicObject(RepHeroSlot, ParentObject.transform);
			CreatedHeroSlot.transform.localPosition = HeroIconGuide.transform.localPosition;
			MyHeroSlot = CreatedHeroSlot.GetComponent<HeroSlot>();
		}

		MyHeroSlot.DisplayByHeroID(_MySimpleInfo.wLeaderHeroDataIndex);
		MyHeroSlot.SetAttributeMark();
		// The second argument is the maximum level from the Hero_MaxLevel table row for the
		// leader's star count, so the slot can show the level against its cap.
		MyHeroSlot.SetLevel(_MySimpleInfo.byLeaderHeroLevel, ClientTableDataBaseDefine.Hero_MaxLevel.GetintColumn(_MySimpleInfo.byLeaderHeroStar, FieldHeroMaxlevel.FIELD.Level));
		MyHeroSlot._transcendenceLabel.text = string.Empty;
		MyHeroSlot.ShowStarRank(_MySimpleInfo.byLeaderHeroStar);

		this.gameObject.SetActive(true);
		// Closes the wait opened by InitUserInfoPopup.
		ISingletonDontDestroy<Main>.Instance.HideWait();
	}

	

	// 기본 정보 수신
	public bool RecvSimpleInfo(PacketRecv packet)
	{
		// The result code is always read first, and the player fields follow only when it is OK.
		ushort result = 0;
		packet.parse(ref result);

		// A critical result hands off to FriendManager.CriticalError. Any other failure shows the
		// flag's enum name as a message key. Both cases hide the wait, close the popup and return
		// false.
		if (result != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_RESULT_FLAG_OK) {
			if (result == (ushort)EN_MESSAGE_FLAG.FLAG.MSG_RESULT_ERR_CRITICAL) {
				ISingletonDontDestroy<FriendManager>.Instance.CriticalError();

				ISingletonDontDestroy<Main>.Instance.HideWait();
				this.gameObject.SetActive(false);
				return false;
			} else {
				ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)result).ToString(), false);
				ISingletonDontDestroy<Main>.Instance.HideWait();

				this.gameObject.SetActive(false);
				return false;
			}
		}

		FriendManager.FriendStruct MySimpleInfo = new FriendManager.FriendStruct();

		// The read order must match the server layout: UID, VID, account level, nickname, score,
		// leader hero index, star, leader level, relation. Reading one field out of place shifts
		// every field after it.
		packet.parse(ref MySimpleInfo.n64UID);
		packet.parse(ref MySimpleInfo.n64HiveVID);
		packet.parse(ref MySimpleInfo.wAccountLevel);
		MySimpleInfo.strUserNickName = packet.parse();
		packet.parse(ref MySimpleInfo.nPVPScore);
		packet.parse(ref MySimpleInfo.wLeaderHeroDataIndex);
		packet.parse(ref MySimpleInfo.byLeaderHeroStar);
		packet.parse(ref MySimpleInfo.byLeaderHeroLevel);
		packet.parse(ref MySimpleInfo.byRelation);

		// _MyInfo now holds the server's relation, which the friend button handlers act on.
		_MyInfo = MySimpleInfo;

		StringBuilder strBuilder = new StringBuilder();
		strBuilder.Remove(0, strBuilder.Length);

		// 초상화 갱신
		ISingletonDontDestroy<FriendManager>.Instance.RegisterHiveMgr(MySimpleInfo.n64HiveVID.ToString(), new FriendManager.PictureCallback(UserInfoCallback), this.gameObject);

		// 레벨과 이름 세팅
		InfoLevelText.text = _MyInfo.wAccountLevel.ToString();
		InfoNameText.text = _MyInfo.strUserNickName;

		// The label and score rules below match InitSelfUserInfoPopup and are applied to the
		// server's data.
		switch ((FriendManager.__FRIEND_RELATION_TYPE__)_MyInfo.byRelation) {
			case FriendManager.__FRIEND_RELATION_TYPE__.FRT_FRIEND: {
					// 친구 신청 가능으로 표시
					RequestFriend_Button_Label.text = Localization.Get("Friends_FriendRequest");
					break;
				}
			case FriendManager.__FRIEND_RELATION_TYPE__.FRT_RECEIVED_REQUEST: {
					if (_CallReceiveRequestPage) {
						RequestFriend_Button_Label.text = Localization.Get("Friends_Accept_Friend_Request");
					} else {
						RequestFriend_Button_Label.text = Localization.Get("Friends_Accept_Friend_Request");
					}
					break;
				}
			case FriendManager.__FRIEND_RELATION_TYPE__.FRT_REQUESTED: {
					// 친구 신청 가능으로 표시
					RequestFriend_Button_Label.text = Localization.Get("Friends_FriendRequest");
					break;
				}
			case FriendManager.__FRIEND_RELATION_TYPE__.FRT_NONE: {
					RequestFriend_Button_Label.text = Localization.Get("Request_Add_Friend");
					break;
				}
		}

		// PVP 점수 표시
		if (_MyInfo.nPVPScore < 0) {
			Loading_Wheel.SetActive(true);
			PvPTier.gameObject.SetActive(false);
			PvPPoint.text = string.Empty;
		} else if (_MyInfo.nPVPScore == 0) {
			PvPTier.spriteName = ArenaManager.GetTierSprite(TypePVPTIER.PVP_TIER.TypeBronze, 3);
			PvPPoint.text = "-";
		} else {
			ClientTableDataBaseDefine.PVP_TIER_INFO.GetTierByScore((uint)_MyInfo.nPVPScore, ref LeaguetTier, ref TierLevel);

			UIAtlas atlas = ISingletonDontDestroy<AtlasManager>.Instance.GetAtlas(TypeATLAS.ATLAS.PVP_TIER);
			if (atlas) {
				PvPTier.atlas = atlas;
			} else {
				ISingletonDontDestroy<AtlasManager>.Instance.LoadAtlas(TypeATLAS.ATLAS.PVP_TIER, ABLoadingType.Lobby, AtlasLoadDone);
			}

			ArenaManager.GetTierSprite(LeaguetTier, TierLevel, PvPTier);
			PvPPoint.text = string.Format("{0:#,###0}", _MyInfo.nPVPScore);
		}


		// Hero를 생성시켜줌 다이나믹하게
		if (CreatedHeroSlot == null) {
			CreatedHeroSlot = ClientGameDefine.CreateDynamicObject(RepHeroSlot, ParentObject.transform);
			CreatedHeroSlot.transform.localPosition = HeroIconGuide.transform.localPosition;
			MyHeroSlot = CreatedHeroSlot.GetComponent<HeroSlot>();
		}

		MyHeroSlot.DisplayByHeroID(_MyInfo.wLeaderHeroDataIndex);
		MyHeroSlot.SetAttributeMark();
		// _transcendenceLabel is cleared both before and after SetLevel.
		MyHeroSlot._transcendenceLabel.text = string.Empty;
		MyHeroSlot.SetLevel(_MyInfo.byLeaderHeroLevel, ClientTableDataBaseDefine.Hero_MaxLevel.GetintColumn(_MyInfo.byLeaderHeroStar, FieldHeroMaxlevel.FIELD.Level));
		MyHeroSlot._transcendenceLabel.text = string.Empty;
		MyHeroSlot.ShowStarRank(_MyInfo.byLeaderHeroStar);

		// Closes the wait opened by InitUserInfoPopup before the request was sent.
		ISingletonDontDestroy<Main>.Instance.HideWait();
		return true;
	}


	/// <summary>
	/// This method has two modes. From a friend page, it goes straight to
	/// Confirm_OnClickFriendRequest for every relation. Elsewhere, it first checks the friend-list
	/// limit and then either asks for confirmation (FRT_NONE) or explains why no request is needed.
	/// </summary>
	public void OnClick_FriendRequest()
	{
		// This notice does not return. Confirm_OnClickFriendRequest repeats the isAddRequest check
		// and decides whether to stop.
		if (_CallFriendPage && ISingletonDontDestroy<FriendManager>.Instance.isAddRequest() == false) {
			ClientGameDefine.MsgNotify("msg_no_more_registration_friends", true);
		}

		if (_CallFriendPage) {
			// All three calls are the same. The relation only matters later, when
			// Confirm_OnClickFriendRequest picks the packet.
			if (_MyInfo.byRelation == (byte)FriendManager.__FRIEND_RELATION_TYPE__.FRT_RECEIVED_REQUEST) {
				if (_CallReceiveRequestPage) {
					// 요청에 대해 수락
					Confirm_OnClickFriendRequest();
				} else {
					// 요청을 수락 (리스트에서 바로 요청 정보를 열었을 경우는 룰이 없으므로 무조 수락가능)
					Confirm_OnClickFriendRequest();
				}
			} else {
				Confirm_OnClickFriendRequest();
			}
		} else {
			// 내 친구 최대 인원일경우 친구 추가 불가
			if (FriendsManager.Instance != null && ISingletonDontDestroy<FriendManager>.Instance.isAddRequest() == false) {
				ClientGameDefine.MsgNotify("msg_no_more_registration_friends", true);
				OnClick_Exit();
				return;
			}
			// Relation values outside the four cases produce no dialog, and the popup stays open.
			switch ((FriendManager.__FRIEND_RELATION_TYPE__)_MyInfo.byRelation) {
				case FriendManager.__FRIEND_RELATION_TYPE__.FRT_NONE: {
						ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.TwoButton, Localization.Get("Notice"), Localization.Get("msg_Really_FriendRequest"), OnClick_Exit, Localization.Get("Cancel"),Confirm_OnClickFriendRequest, Localization.Get("Confirm"));
						break;
					}
				case FriendManager.__FRIEND_RELATION_TYPE__.FRT_FRIEND: {
						ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_Already_Friend"), OnClick_Exit, Localization.Get("Confirm"));
						break;
					}
				case FriendManager.__FRIEND_RELATION_TYPE__.FRT_RECEIVED_REQUEST: {
						ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_Already_FriendRequest"), OnClick_Exit, Localization.Get("Confirm"));
						break;
					}
				case FriendManager.__FRIEND_RELATION_TYPE__.FRT_REQUESTED: {
						ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_Already_RequestFriend"), OnClick_Exit, Localization.Get("Confirm"));
						break;
					}
			}
		}
	}

	// 5개 제한을 검사하지않고 바로 추가
	public void Confirm_OnClickFriendRequest()
	{
		// 내 친구 최대 인원일경우 친구 추가 불가
		if (_CallFriendPage && ISingletonDontDestroy<FriendManager>.Instance.isAddRequest() == false) {
			// A full list shows a notice. For any relation except FRT_RECEIVED_REQUEST, the method
			// stops; an incoming request still goes on to the accept packet.
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_no_more_registration_friends"), OnClick_Exit, Localization.Get("Confirm"));
			if (_MyInfo.byRelation != (byte)FriendManager.__FRIEND_RELATION_TYPE__.FRT_RECEIVED_REQUEST) {
				return;
			}
		}

		// This wait is closed by HideWait on every return path of the two reply handlers.
		ISingletonDontDestroy<Main>.Instance.ShowWait();

		// The relation picks the protocol. A received request sends COMMUNITY_ACCEPT_REQ, handled
		// by RecvAddFriend_InfoPopup; anything else sends COMMUNITY_ADD_FRIEND_REQ, handled by
		// RecvRequestAddFriend_InfoPopup. Both carry only the target UID.
		if (_MyInfo.byRelation == (byte)FriendManager.__FRIEND_RELATION_TYPE__.FRT_RECEIVED_REQUEST) {
			// 서버에서 친구요청 수락 패킷
			Net.Instance.AddNetworkFunction((ushort)PROTOCOL.COMMUNITY_ACCEPT_ACK, new _NetworkFunction(RecvAddFriend_InfoPopup));

			PacketSend packetSend = Net.Instance.GetPacketSend((ushort)PROTOCOL.COMMUNITY_ACCEPT_REQ);
			packetSend.Add(ref _MyInfo.n64UID);
			Net.Instance.SendPacket(packetSend);
		} else {
			// 서버에서 친구요청하기
			Net.Instance.AddNetworkFunction((ushort)PROTOCOL.COMMUNITY_ADD_FRIEND_ACK, new _NetworkFunction(RecvRequestAddFriend_InfoPopup));

			PacketSend packetSend = Net.Instance.GetPacketSend((ushort)PROTOCOL.COMMUNITY_ADD_FRIEND_REQ);
			packetSend.Add(ref _MyInfo.n64UID);
			Net.Instance.SendPacket(packetSend);
		}
	}

	// 건의 친구추가시 바로 친구 등록
	public bool RecvAddFriend_InfoPopup(PacketRecv packet)
	{
		// result_n64UID is filled only by the two error branches whose replies include a UID to
		// remove.
		ushort Result = 0;
		long result_n64UID = 0;

		packet.parse(ref Result);

		// 에러
		if (Result != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_RESULT_FLAG_OK) {
			if (Result == (ushort)EN_MESSAGE_FLAG.FLAG.MSG_RESULT_ERR_CRITICAL) {
				ISingletonDontDestroy<FriendManager>.Instance.CriticalError();
			} else if (Result == (ushort)EN_MESSAGE_FLAG.FLAG.MSG_RESULT_ERR_9_FRIEND_IS_DISABLED) {
				// For this error, the server appends the UID of the request to drop. It is removed
				// from the received-request list, and then a common-info refresh is requested so
				// the notification icons update.
				packet.parse(ref result_n64UID); // 삭제 대상 n64UID 받음
				ISingletonDontDestroy<FriendManager>.Instance.DeleteFriendItem(FriendManager.FriendListType.Friend_Receive_Request_List, result_n64UID);

				ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)Result).ToString(), false);

				// 리프레쉬를 하기 보단 갱신 요청 (알림 아이콘 관련)
				Net.Instance.AddNetworkFunction((ushort)PROTOCOL.COMMUNITY_REFRESH_COMMON_INFO_ACK, new _NetworkFunction(ISingletonDontDestroy<FriendManager>.Instance.RecvRefreshCommonUpdateInfo));

				PacketSend packetSend = Net.Instance.GetPacketSend((ushort)PROTOCOL.COMMUNITY_REFRESH_COMMON_INFO_REQ);
				Net.Instance.SendPacket(packetSend);

				ISingletonDontDestroy<Main>.Instance.HideWait();
				this.gameObject.SetActive(false);
				return false;
			} else if (Result == (ushort)EN_MESSAGE_FLAG.FLAG.MSG_RESULT_ERR_1_NORMAL) {
				packet.parse(ref result_n64UID); // 삭제 대상 n64UID 받음
				ISingletonDontDestroy<FriendManager>.Instance.DeleteFriendItem(FriendManager.FriendListType.Friend_Receive_Request_List, result_n64UID);
				ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)Result).ToString(), false);

				// With 50 or more friends, the received-request list is refreshed directly through
				// FriendsManager. Below 50, only a common-info refresh is requested. For example,
				// 50 friends calls RefreshCall, and 49 sends COMMUNITY_REFRESH_COMMON_INFO_REQ.
				if (FriendManager.List_MyFriendList.Count >= 50) {
					// 기본 알림 이벤트가 발생해도 자동으로 받은 요청 리스트는 리프레쉬 하지않아 리프레쉬 시켜줌
					FriendsManager.Instance.RefreshCall();
				} else {
					// 리프레쉬를 하기 보단 갱신 요청 (알림 아이콘 관련)
					Net.Instance.AddNetworkFunction((ushort)PROTOCOL.COMMUNITY_REFRESH_COMMON_INFO_ACK, new _NetworkFunction(ISingletonDontDestroy<FriendManager>.Instance.RecvRefreshCommonUpdateInfo));

					PacketSend packetSend = Net.Instance.GetPacketSend((ushort)PROTOCOL.COMMUNITY_REFRESH_COMMON_INFO_REQ);
					Net.Instance.SendPacket(packetSend);
				}

				ISingletonDontDestroy<Main>.Instance.HideWait();
				this.gameObject.SetActive(false);
				return false;
			}
			// Other errors, including the critical one after CriticalError, show the flag's name
			// and close the popup through OnClick_Exit.
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)Result).ToString(), false);

			ISingletonDontDestroy<Main>.Instance.HideWait();
			OnClick_Exit();
			return false;
		}

		// 서버에서의 정보 매칭
		FriendManager.FriendStruct MySimpleInfo = new FriendManager.FriendStruct();

		// A successful accept carries the first eight simple-info fields, then login flag,
		// channel, last login time and accompanied flag. The relation is not read; it is set to
		// FRT_FRIEND locally.
		packet.parse(ref MySimpleInfo.n64UID);
		packet.parse(ref MySimpleInfo.n64HiveVID);
		packet.parse(ref MySimpleInfo.wAccountLevel);
		MySimpleInfo.strUserNickName = packet.parse();
		packet.parse(ref MySimpleInfo.nPVPScore);
		packet.parse(ref MySimpleInfo.wLeaderHeroDataIndex);
		packet.parse(ref MySimpleInfo.byLeaderHeroStar);
		packet.parse(ref MySimpleInfo.byLeaderHeroLevel);
		packet.parse(ref MySimpleInfo.byLoginls);
		packet.parse(ref MySimpleInfo.nChannel);
		packet.parse(ref MySimpleInfo.dwLastLoginTime);
		packet.parse(ref MySimpleInfo.byAccompaniedIs);
		MySimpleInfo.byRelation = (byte)FriendManager.__FRIEND_RELATION_TYPE__.FRT_FRIEND;

		// Both branches make the same list changes and differ only in dialog type: OneButton from
		// a friend page, ConfirmButton elsewhere.
		if (_CallFriendPage) {
			if (_MyInfo.byRelation == (byte)FriendManager.__FRIEND_RELATION_TYPE__.FRT_RECEIVED_REQUEST) {
				// Only when accepting a received request is the player removed from every list and
				// added to the friend list.
				ISingletonDontDestroy<FriendManager>.Instance.DeleteFriendItem(FriendManager.FriendListType.All_of_Them, MySimpleInfo.n64UID);
				ISingletonDontDestroy<FriendManager>.Instance.AddFriendItem(FriendManager.FriendListType.Friend_List, MySimpleInfo);

				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.OneButton, Localization.Get("Notice"), Localization.Get("msg_Friend_Success"), OnClick_Exit, Localization.Get("Confirm"));
			} else {
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.OneButton, Localization.Get("Notice"), Localization.Get("msg_FriendRequest_Success"), OnClick_Exit, Localization.Get("Confirm"));
			}
		} else {
			if (_MyInfo.byRelation == (byte)FriendManager.__FRIEND_RELATION_TYPE__.FRT_RECEIVED_REQUEST) {
				ISingletonDontDestroy<FriendManager>.Instance.DeleteFriendItem(FriendManager.FriendListType.All_of_Them, MySimpleInfo.n64UID);
				ISingletonDontDestroy<FriendManager>.Instance.AddFriendItem(FriendManager.FriendListType.Friend_List, MySimpleInfo);

				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_Friend_Success"), OnClick_Exit, Localization.Get("Confirm"));
			} else {
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_FriendRequest_Success"), OnClick_Exit, Localization.Get("Confirm"));
			}
		}

		// 친구 추천친구 리스트에서 삭제후 바로 친구 리스트를 갱신
		ISingletonDontDestroy<FriendManager>.Instance.DeleteFriendItem(FriendManager.FriendListType.Friend_Recommend_List, MySimpleInfo.n64UID);
		// The player is dropped from the recommend list before FriendPageReset, so the reset does
		// not show them there.
		ISingletonDontDestroy<FriendManager>.Instance.FriendPageReset();

		ISingletonDontDestroy<Main>.Instance.HideWait();
		return true;
	}

	/// <summary>
	/// Handles the reply to COMMUNITY_ADD_FRIEND_REQ. It uses the same error and list flow as the
	/// accept handler, but with a shorter payload.
	/// </summary>
	public bool RecvRequestAddFriend_InfoPopup(PacketRecv packet)
	{
		ushort Result = 0;
		packet.parse(ref Result);

		// 에러
		if (Result != (ushort)EN_MESSAGE_FLAG.FLAG.MSG_RESULT_FLAG_OK) {
			if (Result == (ushort)EN_MESSAGE_FLAG.FLAG.MSG_RESULT_ERR_CRITICAL) {
				ISingletonDontDestroy<FriendManager>.Instance.CriticalError();

				ISingletonDontDestroy<Main>.Instance.HideWait();
				this.gameObject.SetActive(false);
				return false;
			}
			// 항목이 없을 경우 Update 요청
			else if (Result == (ushort)EN_MESSAGE_FLAG.FLAG.MSG_RESULT_FLAG_FRIEND_ALREADY_GIVEN_REQUEST) {
				// 리프레쉬를 하기 보단 갱신 요청 (알림 아이콘 관련)
				Net.Instance.AddNetworkFunction((ushort)PROTOCOL.COMMUNITY_REFRESH_COMMON_INFO_ACK, new _NetworkFunction(ISingletonDontDestroy<FriendManager>.Instance.RecvRefreshCommonUpdateInfo));

				// For an already-given request and a full outgoing-request list, the same steps
				// run: request a common-info refresh, notify the flag's name, and close.
				PacketSend packetSend = Net.Instance.GetPacketSend((ushort)PROTOCOL.COMMUNITY_REFRESH_COMMON_INFO_REQ);
				Net.Instance.SendPacket(packetSend);

				ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)Result).ToString(), false);

				ISingletonDontDestroy<Main>.Instance.HideWait();
				this.gameObject.SetActive(false);
				return false;
			} else if (Result == (ushort)EN_MESSAGE_FLAG.FLAG.MSG_RESULT_ERR_17_FRIEND_MY_REQUEST_FULL) {

				// 리프레쉬를 하기 보단 갱신 요청 (알림 아이콘 관련)
				Net.Instance.AddNetworkFunction((ushort)PROTOCOL.COMMUNITY_REFRESH_COMMON_INFO_ACK, new _NetworkFunction(ISingletonDontDestroy<FriendManager>.Instance.RecvRefreshCommonUpdateInfo));

				PacketSend packetSend = Net.Instance.GetPacketSend((ushort)PROTOCOL.COMMUNITY_REFRESH_COMMON_INFO_REQ);
				Net.Instance.SendPacket(packetSend);

				ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)Result).ToString(), false);

				ISingletonDontDestroy<Main>.Instance.HideWait();
				this.gameObject.SetActive(false);
				return false;
			}

			// Remaining errors notify and close through OnClick_Exit. Unlike the branches above,
			// they do not request a refresh.
			ClientGameDefine.MsgNotify(((EN_MESSAGE_FLAG.FLAG)Result).ToString(), false);

			ISingletonDontDestroy<Main>.Instance.HideWait();
			OnClick_Exit();
			return false;
		}

		// 서버에서의 정보 매칭
		FriendManager.FriendStruct MySimpleInfo = new FriendManager.FriendStruct();

		// Only UID, VID, level and nickname are sent, so the list entry's other fields keep their
		// struct defaults.
		packet.parse(ref MySimpleInfo.n64UID);
		packet.parse(ref MySimpleInfo.n64HiveVID);
		packet.parse(ref MySimpleInfo.wAccountLevel);
		MySimpleInfo.strUserNickName = packet.parse();

		// The relation chooses the list. A received request moves the player into the friend list;
		// otherwise the player is added to the outgoing request list.
		if (_CallFriendPage) {
			if (_MyInfo.byRelation == (byte)FriendManager.__FRIEND_RELATION_TYPE__.FRT_RECEIVED_REQUEST) {
				ISingletonDontDestroy<FriendManager>.Instance.DeleteFriendItem(FriendManager.FriendListType.All_of_Them, MySimpleInfo.n64UID);
				ISingletonDontDestroy<FriendManager>.Instance.AddFriendItem(FriendManager.FriendListType.Friend_List, MySimpleInfo);

				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_Friend_Success"), OnClick_Exit, Localization.Get("Confirm"));
			} else {
				ISingletonDontDestroy<FriendManager>.Instance.AddFriendItem(FriendManager.FriendListType.Friend_Request_List, MySimpleInfo);

				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_FriendRequest_Success"), OnClick_Exit, Localization.Get("Confirm"));
			}
		} else {
			// Outside a friend page the outcome is the same, but the dialog is raised before the
			// lists change.
			if (_MyInfo.byRelation == (byte)FriendManager.__FRIEND_RELATION_TYPE__.FRT_RECEIVED_REQUEST) {
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_Friend_Success"), OnClick_Exit, Localization.Get("Confirm"));

				ISingletonDontDestroy<FriendManager>.Instance.DeleteFriendItem(FriendManager.FriendListType.All_of_Them, MySimpleInfo.n64UID);
				ISingletonDontDestroy<FriendManager>.Instance.AddFriendItem(FriendManager.FriendListType.Friend_List, MySimpleInfo);
			} else {
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_FriendRequest_Success"), OnClick_Exit, Localization.Get("Confirm"));

				ISingletonDontDestroy<FriendManager>.Instance.AddFriendItem(FriendManager.FriendListType.Friend_Request_List, MySimpleInfo);
			}
		}

		// The friend page is reset after the lists change so that it shows the new entry.
		ISingletonDontDestroy<FriendManager>.Instance.FriendPageReset();
		ISingletonDontDestroy<Main>.Instance.HideWait();
		return true;
	}

	/// <summary>
	/// During a raid in BattleInGame, this shows the cannot-move notice. The dialog type follows
	/// the page: OneButton from a friend page, ConfirmButton elsewhere.
	/// </summary>
	public void OnClick_VisitFriend()
	{
		// 난입 배틀 중 : 배틀중에 친구 방문하기 누르면 리스트 페이지에서는 Exit, 요청에서는 친구목록으로
		if (StageManager.Mode == SceneMode.BattleInGame && StageManager.BattleType == ClientGameDefine.BattleType.Raid) {
			if (_CallFriendPage) {
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.OneButton, Localization.Get("Notice"), Localization.Get("msg_cantmove_friend_lobby"), OnClick_Exit, Localization.Get("Confirm"));
			} else {
				ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_cantmove_friend_lobby"), OnClick_Exit, Localization.Get("Confirm"));
			}
		}

		if (_CallFriendPage) {
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.OneButton, Localization.Get("Notice"), Localization.Get("친구 방문하기"), OnClick_Exit, Localization.Get("Confirm"));
		} else {
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("친구 방문하기"), OnClick_Exit, Localization.Get("Confirm"));
		}
	}

	/// <summary>
	/// Closing is done only by deactivation, so the created hero slot and fields survive until the
	/// next fill. This method is passed as the close callback for most dialogs here.
	/// </summary>
	public void OnClick_Exit()
	{
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Called by FriendManager after RegisterHiveMgr. An empty or null URL keeps the default
	/// picture; otherwise the default is hidden and the image is downloaded.
	/// </summary>
	void UserInfoCallback(string uid, string nickName, string profileImageURL, bool isFaceBook)
	{
		if (string.IsNullOrEmpty(profileImageURL)) {
			DefaultPictureObject.SetActive(true);
		} else {
			DefaultPictureObject.SetActive(false);
			StartCoroutine(ProfileImageSet(profileImageURL));
		}
	}

	/// <summary>
	/// Unity stops this coroutine if the GameObject is deactivated before the download ends.
	/// </summary>
	IEnumerator ProfileImageSet(string profileImageURL)
	{
		WWW www = new WWW(profileImageURL);
		yield return www;

		// On error, the texture is left unchanged while the default picture stays hidden.
		if (www.error == null && www.isDone == true) {
			UserHivePicture.mainTexture = www.texture;
		}
	}

	/// <summary>
	/// The loaded object and id are ignored. The sprite is rebuilt from LeaguetTier and TierLevel
	/// as they stand when loading finishes.
	/// </summary>
	bool AtlasLoadDone(UnityEngine.Object obj, int tdbId)
	{
		ArenaManager.GetTierSprite(LeaguetTier, TierLevel, PvPTier);

		return true;
	}
}
