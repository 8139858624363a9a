using System.Xml.Serialization;

using UnityEngine;

namespace Client_Header
{
	/// <summary>
	/// Wire codes shared by the client and the servers, so both sides must build from the same copy
	/// of this enum. Most members take their value implicitly from the one before. Inserting,
	/// removing or reordering a member shifts every later implicit value and breaks compatibility
	/// with the other side. New codes belong just before CLIENT_PROTOCOL_END, and only while that
	/// stays below the first explicit internal value.
	/// </summary>
	public enum CLIENT_PROTOCOL : int
	{
		/// <summary>
		/// Zero is the value of default(CLIENT_PROTOCOL), so an uninitialised protocol field reads
		/// as a close request.
		/// </summary>
		S2C_CLOSE = 0,  //          연결을 끊는다.

		/// <summary>
		/// Requests (C2S) and their replies (S2C) are numbered as pairs: an odd request value
		/// followed by the even reply value, e.g. login 1/2 and nickname 3/4.
		/// </summary>
		C2S_LOGIN = 1,  //          로그인							글로발 DB 에 객체 생성
		S2C_LOGIN = 2,

		C2S_NICK_NAME_CREATE = 3,   //  닉네임 생성					글로발 DB 에 객체 생성
		S2C_NICK_NAME_CREATE = 4,

		C2S_PLATFORM_ACCOUNT_EXCHANGE = 5,  // 플랫폼 교차 계정생성
		S2C_PLATFORM_ACCOUNT_EXCHANGE = 6,

		/// <summary>
		/// Each reserved request has an explicit odd value, and its reply takes the next value
		/// implicitly, e.g. 7/8 through 15/16. This keeps 7 to 16 occupied so that player info
		/// stays fixed at 17.
		/// </summary>
		C2S_RESERVED1 = 7, S2C_RESERVED1,
		C2S_RESERVED2 = 9, S2C_RESERVED2,
		C2S_RESERVED3 = 11, S2C_RESERVED3,
		C2S_RESERVED4 = 13, S2C_RESERVED4,
		C2S_RESERVED5 = 15, S2C_RESERVED5,

		C2S_PLAYER_INFO = 17,					// 플레이어 정보				넘어왔을 때 소유권 갱신				
		S2C_PLAYER_INFO = 18,
		C2S_HERO_INFO = 19,						// 영웅 정보					넘어왔을 때 소유권 갱신
		S2C_HERO_INFO = 20,

		C2S_ITEM_INFO = 21,						// 아이템 정보					넘어왔을 때 소유권 갱신
		S2C_ITEM_INFO = 22,

		C2S_MATERIAL_INFO = 23,					// 재료 정보					넘어왔을 때 소유권 갱신
		S2C_MATERIAL_INFO = 24,

		C2S_MAIL_INFO = 25,						// 메일 정보 요청				넘어왔을 때 소유권 할당
		S2C_MAIL_INFO = 26,						//								game server 객체 복사

		C2S_DECK_INFO = 27,						// 덱 정보						넘어왔을 때 소유권 갱신
		S2C_DECK_INFO = 28,

		C2S_DECK_SET = 29,						// 덱 구성						넘어왔을 때 소유권 갱신
		S2C_DECK_SET = 30,

		C2S_HERO_SELL = 31,						// 영웅 판매  				넘어왔을 때 소유권 갱신
		S2C_HERO_SELL = 32,

		C2S_ITEM_SELL = 33,						// 아이템 판매   				넘어왔을 때 소유권 갱신
		S2C_ITEM_SELL = 34,

		C2S_MATERIAL_SELL = 35,					// 재료 판매    				넘어왔을 때 소유권 갱신
		S2C_MATERIAL_SELL = 36,
									            
		/// <summary>
		/// The pairing flips here. This lone reply takes 37, so from channel join onward requests
		/// carry even values and replies odd ones (38/39, 40/41).
		/// </summary>
		S2C_CHANNEL_EXIT = 37,					// channel 영역또는 game 영역에서 나가기  game server 객체 복사

		C2S_CHANNEL_JOIN = 38,					// channel 입장					넘어왔을 때 소유권 갱신
		S2C_CHANNEL_JOIN = 39,
		C2S_CHAT = 40,							// 채팅 요청					넘어왔을 때 소유권 갱신
		S2C_CHAT = 41,
		/// <summary>
		/// A reply with no matching request, so chat keeps the pattern of three consecutive values,
		/// 40 to 42.
		/// </summary>
		S2C_CHAT_ITEM = 42,						// 채팅 요청					넘어왔을 때 소유권 갱신

		C2S_HERO_ENCHANT = 43,					// 영웅 인챈트  				넘어왔을 때 소유권 갱신
		S2C_HERO_ENCHANT = 44,					

		C2S_ADVENTURE_START = 45,			   // 모험 출항					넘어왔을 때 소유권 갱신
		S2C_ADVENTURE_START = 46,           	

		C2S_LOBBY_ENTER = 47,					// 로비 입장					넘어왔을 때 소유권 갱신
		S2C_LOBBY_ENTER = 48,							 

		C2S_MAIL_UPDATE_INFO = 49,					// 메일 정보 갱신				넘어왔을 때 소유권 갱신
		S2C_MAIL_UPDATE_INFO = 50,				// 메일 정보 갱신				넘어왔을 때 소유권 갱신

		/// <summary>
		/// The last explicit value in the client range is 50. From here every value is counted on
		/// from it, e.g. this member is 51 and the single-mail request and reply are 52/53.
		/// </summary>
		S2C_MAIL_NEW_INSERT,					// 신규 메일 정보				넘어왔을 때 소유권 갱신		

		C2S_MAIL_SINGLE_RECEIPT,				// 메일 1개 수령				넘어왔을 때 소유권 갱신
		S2C_MAIL_SINGLE_RECEIPT,				// 메일 단건 수령 완료 통보			객체 생성
							
		C2S_MAIL_MULTI_RECEIPT,					// 메일 전체 수령				넘어왔을 때 소유권 갱신
		S2C_MAIL_MULTI_RECEIPT,					// 메일 일괄 수령 완료 통보			객체 생성
	
		C2S_STORE_ENTER,						// Store 진입 요청							넘어왔을 때 소유권 갱신
		S2C_STORE_ENTER,						// Store 진입 응답							game server 객체 복사

		C2S_STORE_ITEM_BUY,						// Store 상품구입 요청						넘어왔을 때 소유권 갱신
		S2C_STORE_ITEM_BUY,						// Store 상품구입 응답						game server 객체 복사

		C2S_STORE_INFO,							// Store 정보 요청						넘어왔을 때 소유권 갱신
		S2C_STORE_INFO,							// Store 정보 응답						game server 객체 복사

		C2S_ITEM_ENCHANT_LV_UP,					// 장비 인챈트 요청							넘어왔을 때 소유권 갱신
		S2C_ITEM_ENCHANT_LV_UP,					// 장비 인챈트 응답							game server 객체 복사
		
		C2S_ITEM_MAX_ENCHANT_LV_UP,				// 장비 최대 인챈트로 업                   넘어왔을 때 소유권 갱신
		S2C_ITEM_MAX_ENCHANT_LV_UP,				// 장비 최대 인챈트로 업 응답              game server 객체 복사

		C2S_ITEM_RANKUP,						// 장비 등급 업격								넘어왔을 때 소유권 갱신
		S2C_ITEM_RANKUP,						// 장비 등급 업격								game server 객체 복사

		C2S_HERO_SLOT_OPEN,						// 영웅 슬롯 늘리기								넘어왔을 때 소유권 갱신
		S2C_HERO_SLOT_OPEN,						// 영웅 슬롯 늘리기								game server 객체 복사

		C2S_HERO_TRANSCEND,						// 영웅 초월								넘어왔을 때 소유권 갱신
		S2C_HERO_TRANSCEND,						// 영웅 초월								game server 객체 복사

		C2S_HERO_EVOLVE,						// 영웅 진화								넘어왔을 때 소유권 갱신
		S2C_HERO_EVOLVE,						// 영웅 진화								game server 객체 복사

		C2S_HERO_EQUIP,							// 영웅 장비							넘어왔을 때 소유권 갱신
		S2C_HERO_EQUIP,							// 영웅 장비							game server 객체 복사

		C2S_HERO_UNEQUIP,						// 영웅 장비 해제						넘어왔을 때 소유권 갱신
		S2C_HERO_UNEQUIP,						// 영웅 장비 해제						game server 객체 복사

		C2S_HERO_SKILLUP,						// 영웅스킬 인챈트 요청							넘어왔을 때 소유권 갱신
		S2C_HERO_SKILLUP,						// 영웅스킬 인챈트 응답							game server 객체 복사

		/// <summary>
		/// Server pushes with no request start here at 80 to 82. After them the battle-start pair
		/// is 83/84, so the request/reply parity is no longer regular.
		/// </summary>
		S2C_BATTLE_HERO_INFO,					// 배틀 영웅 정보						
		S2C_BATTLE_MONSTER_INFO,				// 배틀 몬스터 정보						
		S2C_BATTLE_BOX_INFO,

		C2S_BATTLE_START,						// 배틀 시작 로딩 완료 요청
		S2C_BATTLE_START,						// 배틀 시작 로딩 완료 응답

		C2S_BATTLE_TURN,						// 턴 변경 요청
		S2C_BATTLE_TURN,						// 턴 변경 응답

		/// <summary>
		/// A request with no reply of its own, so the move pair that follows is 88/89.
		/// </summary>
		C2S_BATTLE_AUTO,						// 자동

		C2S_BATTLE_MOVE,						// 배틀 이동									넘어왔을 때 소유권 갱신
		S2C_BATTLE_MOVE,						// 배틀 이동									game server 객체 복사

		C2S_BATTLE_MOVE_CANCEL,					// 배틀 이동 취소									넘어왔을 때 소유권 갱신
		S2C_BATTLE_MOVE_CANCEL,					// 배틀 이동 취소									game server 객체 복사


		/// <summary>
		/// The action request (92) is answered by the separate push codes that follow, starting
		/// with skill at 93. Its own S2C_BATTLE_ACTION reply sits further down at 108, after all
		/// the effect pushes.
		/// </summary>
		C2S_BATTLE_ACTION,						// 배틀 액션									넘어왔을 때 소유권 갱신
		S2C_BATTLE_SKILL,						// 배틀 스킬									game server 객체 복사

		S2C_BATTLE_DAMAGE,						// 배틀 데미지									game server 객체 복사
		S2C_BATTLE_DOT_DAMAGE,					//												game server 객체 복사

		S2C_BATTLE_HEAL,						// 배틀 힐										game server 객체 복사

		S2C_BATTLE_BUFF_INSERT,					// 버프 갱신									game server 객체 복사
		S2C_BATTLE_BUFF_DELETE,					// 버프 갱신									game server 객체 복사

		S2C_BATTLE_CC_INSERT,					// CC 삽입										game server 객체 복사
		S2C_BATTLE_CC_DELETE,					// CC 삭제										game server 객체 복사
		S2C_BATTLE_CC_UPDATE,					// CC 변경										game server 객체 복사

		S2C_BATTLE_PARAMETER_UPDATE,			// 파라메타 변경								game server 객체 복사

		S2C_BATTLE_REVIVAL,						// 배틀 부활									game server 객체 복사

		S2C_BATTLE_SHIELD,						// 배틀 보호막									game server 객체 복사

		S2C_BATTLE_PUSH,						// 배틀 밀쳐냄									game server 객체 복사
		S2C_BATTLE_PULL,						// 배틀 끌어옴									game server 객체 복사

		S2C_BATTLE_DIE_REWARD,

		S2C_BATTLE_ACTION,						// 배틀 액션								game server 객체 복사

		S2C_BATTLE_END,							// 배틀 종료								game server 객체 복사

		S2C_BATTLE_RESULT,						// 배틀 결과 보상 								game server 객체 복사

		C2S_BATTLE_CONTINUE,					// 배틀 계속								넘어왔을 때 소유권 갱신
		S2C_BATTLE_CONTINUE,					// 배틀 계속								game server 객체 복사


		C2S_CURRENCY_INFO,						// 재화 정보						넘어왔을 때 소유권 갱신
		S2C_CURRENCY_INFO,						// 재화 정보						game server 객체 복사

		/// <summary>
		/// Per-object pushes the client receives without a request: hero and item insert/delete
		/// take 115 to 118, and material and each currency take 119 to 126.
		/// </summary>
		S2C_INSERT_HERO,			// 영웅 신규 추가				game server 객체 복사
		S2C_DELETE_HERO,			// 영웅 제거					game server 객체 복사

		S2C_INSERT_ITEM,			// 아이템 신규 추가				game server 객체 복사			
		S2C_DELETE_ITEM,			// 아이템 삭제					game server 객체 복사

		S2C_UPDATE_MATERIAL,		// 재료 정보 갱신				game server 객체 복사
	
		S2C_UPDATE_GOLD,			// 재화 갱신					game server 객체 복사
		S2C_UPDATE_GARNET,			// 재화 갱신					game server 객체 복사
		S2C_UPDATE_FREE_GARNET,		// 재화 갱신					game server 객체 복사
		S2C_UPDATE_CRYSTAL,			// 재화 갱신					game server 객체 복사
		S2C_UPDATE_FRIENDSHIP_POINT,// 재화 갱신					game server 객체 복사
		S2C_UPDATE_ARENA_COIN,		// 재화 갱신					game server 객체 복사
		S2C_UPDATE_MANDOLIN,		// 재화 갱신					game server 객체 복사

		/// <summary>
		/// Counted on from 50, this request is 127 and its reply 128.
		/// </summary>
		C2S_LOAD_INFO_DONE,			// 로딩 정보 요청 - 최초의 출력요청은 maxhp로 하고 이후 출력 요청은 currenthp로 출력
		S2C_LOAD_INFO_DONE,			// 로딩 정보 용답

		S2C_ATTENDANCE_CHECK,    	//  	출석 체크 시작

		S2C_ACHIEVEMENT_INFO,		// 업적 정보						game server 객체 복사
		S2C_ACHIEVEMENT_LIST,		// 업적 리스트					game Server 객체 복사
		C2S_ACHIEVEMENT_COMPLETE,	// 업적 완료 요청				넘어왔을 때 소유권 갱신
		S2C_ACHIEVEMENT_COMPLETE,	// 업적 완료 응답				game server 객체 복사

		C2S_ACHIEVEMENT_DAY_CHECK,	// 업적 출첵 요청				넘어왔을 때 소유권 갱신
		S2C_ACHIEVEMENT_DAY_CHECK,	// 업적 출첵 응답				game server 객체 복사	

		C2S_BATTLE_EXIT,			// 배틀 종료				넘어왔을 때 소유권 갱신
		S2C_BATTLE_EXIT,			// 배틀 종료				game server 객체 복사

		C2S_LEADER_HERO_CHANGE,		// 리더 영웅 변경 요청			넘어왔을 때 소유권 갱신
		S2C_LEADER_HERO_CHANGE,		// 리더 영웅 변경 응답			game server 객체 복사

		C2S_DAILY_DUNGEON_INFO,		// 타락한 유적에 필요한 정보 요청			넘어왔을 때 소유권 갱신
		S2C_DAILY_DUNGEON_INFO,		// 타락한 유적에 필요한 정보 응답			game server 객체 복사	

		C2S_DAILY_DUNGEON_ENTER,	// 타락한 유적 입장	요청				넘어왔을 때 소유권 갱신
		S2C_DAILY_DUNGEON_ENTER,	// 타락한 유적 입장 응답			game server 	객체 복사
		C2S_DAILY_DUNGEON_START,	// 타락한 유적 시작	요청				넘어왔을 때 소유권 갱신
		S2C_DAILY_DUNGEON_START,	// 타락한 유적 시작 응답			game server 	객체 복사

		C2S_FRIEND_COMMON_UPDATED_INFO,		// 친구 정보 변경 공통
		S2C_FRIEND_COMMON_UPDATED_INFO,		// 친구 정보 변경 공통

		C2S_FRIEND_INFO,					// 친구 정보						넘어왔을 때 소유권 갱신
		S2C_FRIEND_INFO,					// 친구 정보						game server 객체 복사

		C2S_FRIEND_DELETE,					// 친구 삭제						넘어왔을 때 소유권 갱신
		S2C_FRIEND_DELETE,					// 친구 삭제						넘어왔을 때 소유권 갱신

		C2S_FRIEND_RECEIVED_REQUEST_INFO,	// 친구 요청 받은 리스트 정보		넘어왔을 때 소유권 갱신
		S2C_FRIEND_RECEIVED_REQUEST_INFO,	// 친구 요청 받은 리스트 정보		넘어왔을 때 소유권 갱신

		C2S_FRIEND_RECEIVED_REQUEST_ACCEPT,	// 친구 요청 받은 리스트 수락		넘어왔을 때 소유권 갱신
		S2C_FRIEND_RECEIVED_REQUEST_ACCEPT,	// 친구 요청 받은 리스트 수락		넘어왔을 때 소유권 갱신

		C2S_FRIEND_RECEIVED_REQUEST_DELETE,	// 친구 요청 받은 리스트 거절		넘어왔을 때 소유권 갱신
		S2C_FRIEND_RECEIVED_REQUEST_DELETE,	// 친구 요청 받은 리스트 거절		넘어왔을 때 소유권 갱신

		C2S_FRIEND_REQUESTED_INFO,			// 친구 요청 한 리스트 정보			넘어왔을 때 소유권 갱신
		S2C_FRIEND_REQUESTED_INFO,			// 친구 요청 한 리스트 정보			넘어왔을 때 소유권 갱신

		C2S_FRIEND_REQUESTED_DELETE,		// 친구 요청 한 리스트 취소			넘어왔을 때 소유권 갱신
		S2C_FRIEND_REQUESTED_DELETE,		// 친구 요청 한 리스트 취소			넘어왔을 때 소유권 갱신

		C2S_FRIEND_RANDOM_RECOMMEND_INFO,	// 친구 추천 리스트 정보			넘어왔을 때 소유권 갱신
		S2C_FRIEND_RANDOM_RECOMMEND_INFO,	// 친구 추천 리스트 정보			넘어왔을 때 소유권 갱신

		C2S_FRIEND_USER_SEARCH_BY_NICKNAME,		// 친구 찾기 요청			넘어왔을 때 소유권 갱신
		S2C_FRIEND_USER_SEARCH_BY_NICKNAME,		// 친구 찾기 응답			넘어왔을 때 소유권 갱신

		C2S_FRIEND_USER_SEARCH_BY_UID,		// UID 로 친구 찾기 요청			넘어왔을 때 소유권 갱신
		S2C_FRIEND_USER_SEARCH_BY_UID,		// UID 로 친구 찾기 응답				넘어왔을 때 소유권 갱신

		C2S_FRIEND_REQUEST,					// 친구 요청			넘어왔을 때 소유권 갱신
		S2C_FRIEND_REQUEST,					// 친구 요청				넘어왔을 때 소유권 갱신

		/// <summary>
		/// Time refresh comes after the friend block at 170/171, and gacha buy follows at 172/173.
		/// </summary>
		C2S_REFRESH_SERVER_TIME,
		S2C_REFRESH_SERVER_TIME,

		C2S_GACHA_STORE_ITEM_BUY,						// 가차 상품 구매
		S2C_GACHA_STORE_ITEM_BUY,

		S2C_GACHA_STORE_INFO,							// 가차 상품 정보

		// PVP
		C2S_PVP_MACTHING,								// PVP 겜 매칭 요청
		/// <summary>
		/// The PVP matching request directly above is 175 and this reply is 176.
		/// </summary>
		S2C_PVP_MACTHING,								// PVP 겜 매칭 응답

		S2C_PVP_PICK_LOBBY_INFO,						// PVP 겜 시작잠첵

		C2S_PVP_PICK_LOBBY_LOADCOMPLETED,				// PVP 대전 영웅 보여줌
		S2C_PVP_PICK_LOBBY_LOADCOMPLETED,

		C2S_PVP_PICK,									// PVP 대전 영웅 선택
		S2C_PVP_PICK,

		C2S_PVP_PICK_COMPLETED,							// PVP 대전 영웅 선택완료
		S2C_PVP_PICK_COMPLETED,
		S2C_PVP_READY,									// PVP 대전 시작 Ready 잠시 멈춤
		S2C_PVP_INFO,
		C2S_PVP_LOADING,
		S2C_PVP_LOADING,
		S2C_PVP_TURN_TIME_OVER,							// PVP 대전 시간이 초과됨
		S2C_PVP_END,									// PVP 대전 끝남
		C2S_PVP_SEASON_INFO,
		S2C_PVP_SEASON_INFO,

		C2S_PVP_HERO_PICK_STASTICS_INFO,			// PVP 전체 영웅 픽 통계
		S2C_PVP_HERO_PICK_STASTICS_INFO,
		C2S_PVP_LEAGUE_RANK_USER_INFO,				// PVP 리그 랭킹 정보
		S2C_PVP_LEAGUE_RANK_USER_INFO,
		C2S_PVP_TOTAL_TOP_RANK_USER_INFO,			// PVP 전장 통합 상위 랭킹 정보
		S2C_PVP_TOTAL_TOP_RANK_USER_INFO,
		C2S_PVP_MATCH_HISTORY_INFO,					// PVP 최근 대전 기록 정보(20개)
		S2C_PVP_MATCH_HISTORY_INFO,
		C2S_PVP_INFO_SEASON_REWARD_RECEIVE,			// PVP 시즌 랭킹 보상 수령
		S2C_PVP_INFO_SEASON_REWARD_RECEIVE,

		C2S_BARD_SCENARIO_INFO,						// BARD 시나리오 정보 조회
		S2C_BARD_SCENARIO_INFO,
		C2S_BARD_SCENARIO_START,					// BARD 시나리오 스테이지 진입
		S2C_BARD_SCENARIO_START,
		C2S_BARD_SCENARIO_NEXT_BATTLE,				// BARD 시나리오 진입 스테이지내 다음 배틀
		S2C_BARD_SCENARIO_NEXT_BATTLE,
		C2S_BARD_SCENARIO_SCENE_REWARD,				// BARD 시나리오 진입 스테이지 보상
		S2C_BARD_SCENARIO_SCENE_REWARD,

		S2C_BARD_SCENARIO_FIRST_BATTLE_END,			// BARD 시나리오 첫 배틀 보상

		C2S_MANDOL_GET,								// MANDOL 충전시간이 넘은후 바로 충전
		S2C_MANDOL_GET,

		/// <summary>
		/// The matching-cancel pair was added after the scenario block, so it is 213/214 and not
		/// next to matching at 175/176.
		/// </summary>
		C2S_PVP_MACTHING_CANCEL,								// PVP 겜 매칭 취소 요청
		S2C_PVP_MACTHING_CANCEL,								// PVP 겜 매칭 취소 응답

		C2S_PVP_PLAY_READY,			// PVP 겜 용사 선택 후 던전에 진입해서 준비완료
		S2C_PVP_PLAY_READY,
		C2S_PVP_PICK_SWAP,			// PVP 겜 용사 선택 스왑요청
		S2C_PVP_PICK_SWAP,

		/// <summary>
		/// Ping is 219/220.
		/// </summary>
		C2S_PING,
		S2C_PING,

		/// <summary>
		/// Regame is 221/222, the last client pair.
		/// </summary>
		C2S_REGAME,									// 이벤트 재시작 요청
		S2C_REGAME,									// 이벤트 재시작 응답

		/// <summary>
		/// This works out to 223, one below the first explicit internal value of 224. With the
		/// current members there is no spare value. One more client code before this marker would
		/// make CLIENT_PROTOCOL_END equal SM_CMD_CONNECT_GAMESERVER, and C# accepts duplicate enum
		/// values without an error. Any loop bounded by this marker covers only the client codes.
		/// </summary>
		CLIENT_PROTOCOL_END,

		//////////////////////////////////////
		// Server 내부용                    //
		//////////////////////////////////////
		SM_CMD_CONNECT_GAMESERVER = 224,					// 게임서버 정보

		/// <summary>
		/// Server-only codes are numbered explicitly from 224 on, so they do not move when client
		/// codes are added. Request/reply pairs here are mostly even/odd, e.g. 227/228.
		/// </summary>
		SM_CMD_CONNECT_MATCHSERVER = 225,

		SM_CMD_PVP_SERVER_CONNECTED = 226,

		CM_QRY_ACCOUNT_INFO = 227,
		SM_REP_ACCOUNT_INFO = 228,

		SM_CMD_CLOSED_SERVER = 229,

		CM_QRY_HEARTBEAT = 230,
		SM_REP_HEARTBEAT = 231,

		CM_QRY_SCENARIO_STAGE_START = 232,
		SM_REP_SCENARIO_STAGE_START = 233,

		CM_QRY_SCENARIO_STAGE_CLEAR = 234,
		SM_REP_SCENARIO_STAGE_CLEAR = 235,

		CM_QRY_LOAD_CLEARSTAGE_HEROPICKRATE = 236,
		SM_REP_LOAD_CLEARSTAGE_HEROPICKRATE = 237,

		CM_QRY_HERO_OPEN = 238,
		SM_REP_HERO_OPEN = 239,

		CM_QRY_HERO_INVENTORY_ITEM_ENCHANT = 240,
		SM_REP_HERO_INVENTORY_ITEM_ENCHANT = 241,
		CM_QRY_INVENTORY_ITEM_ENCHANT = 242,
		SM_REP_INVENTORY_ITEM_ENCHANT = 243,
		CM_QRY_MAIN_EQUIP_RANKUP = 244,
		SM_REP_MAIN_EQUIP_RANKUP = 245,

		CM_QRY_SKILL_ENCHANT = 246,
		SM_REP_SKILL_ENCHANT = 247,

		CM_QRY_HERO_SLOT_TAB_INDEX = 248,
		SM_REP_HERO_SLOT_TAB_INDEX = 249,

		SM_CMD_COMMUNITY_SERVER_INFO = 250,

		SM_CMD_CONNECT_COMMUNITY = 251,
		SM_CMD_GET_ITEM = 252,

		SM_CMD_GET_HERO_DECK_INFO = 253,

		SM_CMD_ACCOUNT_SKILL_INFO = 254,

		CM_QRY_ADVENTURE_INFO = 255,
		SM_REP_ADVENTURE_INFO = 256,

		CM_QRY_REFRESH_ADVENTURE_INFO = 257,
		SM_REP_REFRESH_ADVENTURE_INFO = 258,

		CM_QRY_START_STAGE_ADVENTURE_INFO = 259,
		SM_REP_START_STAGE_ADVENTURE_INFO = 260,
		CM_QRY_COMPELTE_ADVENTRURE = 261,
		SM_REP_COMPELTE_ADVENTURE = 262,

		SM_CMD_SINGLE_INIT_BATTLE = 263,

		CM_CMD_SINGLE_END_BATTLE_LOADING = 264,

		SM_CMD_SINGLE_BATTLE_TURN_TABLE_INFO = 265,

		CM_QRY_SINGLE_BATTLE_ACTION = 266,
		SM_REP_SINGLE_BATTLE_ACTION = 267,

		CM_QRY_SINGLE_END_TURN_CHECK = 268,
		SM_REP_SINGLE_END_TURN_CHECK = 269,

		CM_QRY_ITEM_COMBINE = 270,
		SM_REP_ITEM_COMBINE = 271,

		CM_QRY_DAILY_DUNGEON_START = 272,
		SM_REP_DAILY_DUNGEON_START = 273,

		SM_REP_DAILY_DUNGEON_CLEAR = 274,

		CM_QRY_MAILBOX_INFO = 275,
		SM_REP_MAILBOX_INFO = 276,

		CM_QRY_MAILBOX_RECEIVE = 277,
		SM_REP_MAILBOX_RECEIVE = 278,

		SM_CMD_MAILBOX_SEND = 279,

		CM_QRY_PVP_MATCH = 280,
		SM_REP_PVP_MATCH = 281,

		SM_REP_BATTLE_USER_SET = 282,

		SM_CMD_BATTLE_TURN_TABLE_INFO = 283,
		SM_REP_BATTLE_ACTION = 284,

		SM_REP_SEND_EMOTICON = 285,

		SM_CMD_PVP_STATICS_INFO = 286,

		CM_QRY_PVP_RANKING_INFO = 287,
		SM_REP_PVP_RANKING_INFO = 288,

		SM_CMD_CHECK_PVP_TURN_TIME = 289,


		CM_QRY_ABYSS_RUINS_STAGE_START = 290,
		SM_REP_ABYSS_RUINS_STAGE_START = 291,
		SM_REP_ABYSS_RUINS_STAGE_CLEAR = 292,

		CM_QRY_AUTO_CHARGE_KEY_INFO = 293,
		SM_REP_AUTO_CHARGE_KEY_INFO = 294,
		SM_CMD_AUTO_CHARGE_KEY_INFO = 295,

		/// <summary>
		/// In this group the server asks (SM_QRY) and the client-side node answers (CM_REP), the
		/// reverse of the usual direction.
		/// </summary>
		SM_QRY_CONTINUE_BATTLE = 296,
		CM_REP_CONTINUE_BATTLE = 297,
		SM_CMD_RESULT_COMTINUE_BATTLE = 298,


		CM_QRY_RAID_MATCH = 299,
		SM_REP_RAID_MATCH = 300,

		CM_QRY_ADVENTURE_STORE_ENTER = 301,
		SM_REP_ADVENTURE_STORE_ENTER = 302,
		SM_CMD_ADVENTURE_STORE_RESET_TIME_OVER = 303,
		CM_QRY_ADVENTURE_STORE_SLOT_BUY = 304,
		SM_REP_ADVENTURE_STORE_SLOT_BUY = 305,
		CM_QRY_ADVENTURE_STORE_SLOT_UNLOCK_BY_GARNET = 306,
		SM_REP_ADVENTURE_STORE_SLOT_UNLOCK_BY_GARNET = 307,
		CM_QRY_ADVENTURE_STORE_REFRESH_BY_GARNET = 308,
		SM_REP_ADVENTURE_STORE_REFRESH_BY_GARNET = 309,
		CM_QRY_ADVENTURE_STORE_REFRESH_TIMEOVER = 310,
		SM_REP_ADVENTURE_STORE_REFRESH_TIMEOVER = 311,


		CM_QRY_ADVENTURE_LABORATORY_START = 312,
		SM_REP_ADVENTURE_LABORATORY_START = 313,
		CM_QRY_ADVENTURE_LABORATORY_COMPLETE_IMMEDIATELY_BY_GARNET = 314,
		SM_REP_ADVENTURE_LABORATORY_COMPLETE_IMMEDIATELY_BY_GARNET = 315,
		CM_QRY_ADVENTURE_LABORATORY_COMPLETE = 316,
		SM_REP_ADVENTURE_LABORATORY_COMPLETE = 317,
		CM_QRY_ADVENTURE_LABORATORY_NEW_SLOT_OPEN = 318,
		SM_REP_ADVENTURE_LABORATORY_NEW_SLOT_OPEN = 319,
		CM_QRY_ADVENTURE_LABORATORY_ENTER = 320,
		SM_REP_ADVENTURE_LABORATORY_ENTER = 321,
		SM_CMD_ADVENTURE_LABORATORY_SLOT_INFO = 322,


		CM_QRY_CHECK_ACHIEVEMENT_DATE_CHANGE = 323,
		SM_REP_CHECK_ACHIEVEMENT_DATE_CHANGE = 324,
		CM_QRY_COMPLETE_ACHIEVEMENT = 325,
		SM_REP_COMPLETE_ACHIEVEMENT = 326,
		SM_CMD_ACHIEVEMENTLIST = 327,

		SM_REP_RAID_USER_SET = 328,
		SM_REP_RAID_PICK_HERO = 329,
		SM_REP_RAID_CHAGE_MODE = 330,
		SM_CMD_RAID_INIT_BATTLE = 331,

		CM_QRY_ADVENTURE_DISASSEMBLE = 332,
		SM_REP_ADVENTURE_DISASSEMBLE = 333,

		CM_QRY_PUBLISER_LOGIN = 334,

		CM_QRY_MAKE_NICK_NAME = 335,
		SM_REP_MAKE_NICK_NAME = 336,

		SM_CMD_RECIPE_INFO = 337,

		CM_CMD_RAID_CHAT = 338,
		SM_REP_RAID_CHAT = 339,

		CM_QRY_REFRESH_STORE = 340,
		SM_REP_REFRESH_STORE = 341,

		SM_CMD_USER_CHANNEL_NOTICE = 342,

		CM_QRY_ITEM_BLACKSMITH_ENCHANT = 343,
		SM_REP_ITEM_BLACKSMITH_ENCHANT = 344,

		SM_CMD_RAID_CHANNEL_LEAVE = 345,
		SM_CMD_PVP_CHANNEL_LEAVE = 346,

		CM_QRY_ADVENTURE_MELTING = 347,
		SM_REP_ADVENTURE_MELTING = 348,

		CM_QRY_ADVENTURE_REMODELING = 349,
		SM_REP_ADVENTURE_REMODELING = 350,


		SM_CMD_FRIEND_COMMON_UPDATED_INFO = 351,		// 친구 정보 변경 공통
		CM_QRY_FRIEND_DELETE = 352,						// 친구 삭제						넘어왔을 때 소유권 갱신
		SM_REP_FRIEND_DELETE = 353,						// 친구 삭제						넘어왔을 때 소유권 갱신

		CM_QRY_FRIEND_RECEIVED_REQUEST_LIST = 354,		// 친구 요청 받은 리스트 정보		넘어왔을 때 소유권 갱신
		SM_REP_FRIEND_RECEIVED_REQUEST_LIST = 355,		// 친구 요청 받은 리스트 정보		넘어왔을 때 소유권 갱신

		CM_QRY_FRIEND_RECEIVED_REQUEST_ACCEPT = 356,	// 친구 요청 받은 리스트 수락		넘어왔을 때 소유권 갱신
		SM_REP_FRIEND_RECEIVED_REQUEST_ACCEPT = 357,	// 친구 요청 받은 리스트 수락		넘어왔을 때 소유권 갱신

		CM_QRY_FRIEND_RECEIVED_REQUEST_DELETE = 358,	// 친구 요청 받은 리스트 거절		넘어왔을 때 소유권 갱신
		SM_REP_FRIEND_RECEIVED_REQUEST_DELETE = 359,	// 친구 요청 받은 리스트 거절		넘어왔을 때 소유권 갱신

		CM_QRY_FRIEND_REQUESTED_LIST = 360,				// 친구 요청 한 리스트 정보			넘어왔을 때 소유권 갱신
		SM_REP_FRIEND_REQUESTED_LIST = 361,				// 친구 요청 한 리스트 정보			넘어왔을 때 소유권 갱신

		CM_QRY_FRIEND_REQUESTED_DELETE = 362,			// 친구 요청 한 리스트 취소			넘어왔을 때 소유권 갱신
		SM_REP_FRIEND_REQUESTED_DELETE = 363,			// 친구 요청 한 리스트 취소			넘어왔을 때 소유권 갱신

		CM_QRY_FRIEND_USER_SEARCH_BY_NICKNAME = 364,	// 친구 찾기 요청					넘어왔을 때 소유권 갱신
		SM_REP_FRIEND_USER_SEARCH_BY_NICKNAME = 365,	// 친구 찾기 응답					넘어왔을 때 소유권 갱신

		CM_QRY_USER_SIMPLE_INFO = 366,					// 유저 간단 정보 요청				넘어왔을 때 소유권 갱신
		SM_REP_USER_SIMPLE_INFO = 367,					// 유저 간단 정보 응답				넘어왔을 때 소유권 갱신

		CM_QRY_FRIEND_REQUEST = 368,					// 친구 요청						넘어왔을 때 소유권 갱신
		SM_REP_FRIEND_REQUEST = 369,					// 정보 응답						넘어왔을 때 소유권 갱신

		SM_CMD_BATTLE_RECONNECTION = 370,

		SM_REP_INVITE_FRIEND_BATTLE = 371,

		CM_QRY_UPDATE_TUTORIAL_INFO = 372,				// 튜토리얼 정보 갱신 요청
		SM_REP_UPDATE_TUTORIAL_INFO = 373,				// 튜토리얼 정보 갱신 응답

		SM_CMD_DAILY_DUNGEON_REMAIN_RESET_TIME = 374,	// 타락한 유적 남은 오픈 시간

		/// <summary>
		/// Counted on from 374, this is 375, one past the last internal code.
		/// </summary>
		MAX,
		/// <summary>
		/// Set apart from the rest, well above MAX (375), so code that checks values against MAX
		/// treats it as out of range.
		/// </summary>
		CS_CONNECT = 45057,
	}

}
