using System.Xml.Serialization;

using UnityEngine;

namespace EN_MESSAGE_FLAG
{
	/**
	   @brief 게임에서 메시지에 대한 result
	*/
	public enum FLAG : int
	{
		/// <summary>
		/// Result codes have no explicit values, so each code's number is its position: error is 0
		/// and success is 1. A zeroed result therefore reads as an error. New codes must go at the
		/// end, or every later code shifts between client and server.
		/// </summary>
		MSG_ERROR,
		MSG_OK,
		MSG_USER_OVERPOPULATION,
		MSG_NOT_FIND,

		MSG_NICK_NAME_NONE,
		MSG_NICK_NAME_ALREADY,
		MSG_NICK_NAME_WRONG,

		MSG_DB_LOAD_WRONG,
		MSG_PLAYER_SAME_CONNECT,

		MSG_AUTH_NOT_FIND,

		MSG_SERVICE_STOP,

		MSG_CLIENT_FACTOR_WRONG,

		MSG_DECK_HERO_SAME,

		MSG_INVALID_HERO_ITEM_SLOT,
		MSG_HERO_LEVEL_MAX,

		MSG_GOLD_MAX,
		MSG_GARNET_MAX,
		MSG_FREE_GARNET_MAX,
		MSG_CRYSTAL_MAX,
		MSG_FRIENDSHIP_POINT_MAX,
		MSG_ARENA_COIN_MAX,
		MSG_MANDOLIN_MAX,


		MSG_CHANNEL_ALL_FULL,
		MSG_CHANNEL_NOT_FIND,
		MSG_CHANNEL_FULL,
		MSG_CHANNEL_JOIN_SAME,
		MSG_CHANNEL_NOT_JOIN,
		MSG_CHANNEL_PLAYER_NOT_FIND,
		MSG_HERO_NOT_FIND,

		MSG_PROTOCOL_VERSION_WRONG,

		MSG_MANDOLIN_SHORTAGE,
		MSG_MAIL_FULL,
		MSG_HERO_INVENTORY_FULL,
		MSG_ALREADY_IN_USE,
		MSG_ITEM_NOT_FIND,
		MSG_ITEM_NOT_EQUIPED,
		MSG_ADVENTURE_NOT_OPEN,
		MSG_DECK_EMPTY,
		MSG_ITEM_INVENTORY_FULL,
		MSG_MATERIAL_INVENTORY_FULL,
		MSG_NOT_RECEIVED,
		MSG_EXPIRED,
		MSG_INVALID_ITEM_TYPE,
		MSG_GOLD_SHORTAGE,
		MSG_GARNET_SHORTAGE,
		MSG_FREE_GARNET_SHORTAGE,
		MSG_CRYSTAL_SHORTAGE,
		MSG_FRIENDSHIP_POINT_SHORTAGE,
		MSG_ARENA_COIN_SHORTAGE,
		MSG_MATERIAL_SHORTAGE,

		MSG_HERO_ENCHANT_BIGHIT,

		MSG_STORE_IMPOSSIBLE_BUY,
		MSG_STORE_NO_THIS_ITEM,
		MSG_STORE_MAX_INVEN_EXPANSION,

		MSG_INVALID_FEED_ITEM_COUNT,

		MSG_ITEM_MAX_LEVEL,
		MSG_INVALID_ITEM_LEVEL,
		MSG_INVALID_ITEM_GRADE,
		MSG_INVALID_FEED_ITEM_INFO,

		// 업적
		MSG_ACHIEVEMENT_ALREADY_COMPLETED,
		/// <summary>
		/// These four achievement results follow the feed-item checks in order. Inserting a code
		/// among them renumbers every result after it.
		/// </summary>
		MSG_ACHIEVEMENT_SHOTAGE_PROGRESS,
		MSG_ACHIEVEMENT_DAY_CHANGED,
		MSG_ACHIEVEMENT_NO_DATA,

		MSG_NICK_NAME_DUPLICATION,	// 닉네임 중복
		MSG_ROOM_NOT_FIND,			// 방을 찾을 수 없다

		// 배틀 튜토리얼
		MSG_MOVE_TILE_WRONG,			// 이동 타일이 잘못되었다.
		MSG_MOVE_HAVE_NOT,				// 잔여 이동횟수가 없다.
		MSG_ACTION_WRONG,				// 잘못된 ACTION 입니다.
		MSG_ACTION_TILE_WRONG,			// 스킬을 사용할 수 있는 타일위치가 아니다

		MSG_HERO_NOT_FOUND,				// 영웅을 찾을 수 없다.
		MSG_HERO_SLOT_FULL,				// 영웅 슬록이 모자르다.
		MSG_HERO_TRANSCEND_FULL,		// 영웅 초월이  꽉 찻다
		MSG_HERO_EVOLVE_FULL,			// 영웅 진화가  꽉 찻다
		MSG_HERO_GRADE_LOW_DESC,		// 대상 용사의 등급이 더 낮음
		MSG_HERO_GRADE_LOW_SOURCE,		// 재료 용사의 등급이 더 낮음
		MSG_HERO_LEVEL_NOT_MAX,			// 레벨이 최고가 아니다.
		MSG_HERO_NOT_EQUAL,				// 일치하지 않는다
		MSG_HERO_LEADER_IS,				// 리드 용사이다.

		MSG_ITEM_UNUSABLE,				// 영구적으로 장착할 수 없는 아이템

		//친구시스템 추가
		MSG_FRIEND_DAILY_DELETE_COUNT_MAX,			//24시간 안에 삭제 할 수 있는 친구 수 최대치 도달
		MSG_FRIEND_MY_FRIEND_SLOT_FULL,				//내 친구목록 슬롯 꽉참
		MSG_FRIEND_TARGET_FRIEND_SLOT_FULL,			//상대 친구목록 슬롯 꽉참
		MSG_FRIEND_MY_REQUEST_SLOT_FULL,			//내 요청자 목록 슬롯 꽉참
		MSG_FRIEND_TARGET_RECEIVED_REQUEST_SLOT_FULL,//상대 요청자 목록 슬롯 꽉참

		MSG_ALREADY_EXISTS_FRIEND,					//이미 존재하는 친구정보
		MSG_ALREADY_EXISTS_FRIEND_RECEIVED_REQUEST,	//이미 존재 받은 신청정보
		MSG_ALREADY_EXISTS_FRIEND_REQUESTED,		//이미 존재하는 신청정보

		MSG_ALREADY_DELETED,						//이미 삭제처리가 된 상태값

		/// <summary>
		/// The remaining cooldown time travels with this result, not in the code itself.
		/// </summary>
		MSG_REMAIN_COOLTIME_LIMIT,					//쿨타임 시간 남음. 가능 시간 : 잔여 남은 시간

		MSG_SKILL_WRONG,							//스킬 사용 타입 오류
		MSG_STATE_WRONG,							//상태 이상 정보 불일치	
		MSG_STATE_TARGET_WRONG,						//상태 이상 만들 타겟 정보 오류

		MSG_LOSING_TICKET,							//승리시 소비할 티켓/주사위 정보 불충분.

		MSG_REMAIN_FREE_COOLTIME,					// 남은 무료 리필 시간

		// 서버 접속 관련
		MSG_COMMUNITY_SERVER_DOWN,
		MSG_TALK_SERVER_DOWN,
		MSG_SHARE_SERVER_DOWN,
		MSG_MATCH_SERVER_DOWN,
		MSG_GAME_SERVER_DOWN,
		MSG_DUNGEON_NOT_FIND,

		MSG_DIFFERNT_DAY,
		MSG_TURN_PLAYER_WRONG,
		MSG_TURN_OVER,


		/// PVP
		MSG_MATCHING_WRONG,							// 매칭을 할 수 없는 상태이다
		MSG_PICK_ORDER_WROMG,						// 용사 선택 순서가 잘못되었다

		MSG_PICK_WROMG,								// 용사 선택상태가 잘못되었다
		MSG_PICK_DUPLICATION,						// 이미 선택된 용사이다
		MSG_IMPOSSIOBLE_ENTER,						// 영웅 픽창의 잔여시간이 모자라 입장이 불가능하다

		MSG_SCENARIO_NOT_FIND,						// 시나리오 정보를 찾지 못했다.
		MSG_IMPSSIBLE_CONTINUE,						// 이어하기가 불가능하다
		MSG_ALREADY_RECEIVED,						// 이미 보상을 받았다
		MSG_SEASON_EXPIRED,							// 시즌이 끝났다


		MSG_SKILL_APPLY_WRONG,						// 스킬 적용에 문제가 발생했다.

		MSG_NOT_PUSH_CONTINUE_BUTTON,				// 턴 종료 보상창의 버튼을 누르지 않았음


		MSG_PVP_ALREADY_MATCHING,					// 이미 매칭이 되었는지 이상 이중매칭 문제 발생
		MSG_PVP_MATCHING_HERO_LACK,					// 매칭을 하는데 보유 용사의 수가 부족함
		MSG_PVP_MAINTENANCE,						// PVP 가 점검중임
		MSG_PVP_SEASON_OFF,							// 시즌 기간의 문제, 매칭을 할 수 없는 시간, 오픈 된지 24시간이 안됨

		MSG_ROOM_ALREADY,							// 이미 방이 들어간 상태, 이중 입장

		MSG_SPEED_HACK,								// 스피드 핵 발견

		MSG_REGAME_BATTLE_ING,						// 이벤트로 인한 이미 재시도 중임.

		MSG_BLOCK_USER,								// 이용제한 유저로 게임 사용제한이됨.

		/// <summary>
		/// The final block reports failures from an external authentication service. These are
		/// still positional and end the list.
		/// </summary>
		MSG_HIVE_SERVER_ERROR,						// HIVE 서버 에러
		MSG_INVALID_APPPID,							// 해당 게임이 없거나 비활성화된 경우
		MSG_INVALID_API,							// 유효하지 않는 API
		MSG_INVALID_ACCOUNT,						// 계정이 유효하지 않는 경우
		MSG_INVALID_SESSION,						// 세쎤값이 만료된 경우
		MSG_HIVE_CONNECTION_ERROR,					// 서버 내부 오류
		MSG_HIVE_AUTH_ERROR,						// Hive 인증이 잘못됐음
		MSG_HIVE_DB_CONN_FAIL,						// Hive DB 연결 실패
		MSG_HIVE_DB_ERROR,							// Hive DB 로직 에러

		// Other names the handlers use: results of their own, then names for the values above.
		CM_DB_TIMEOUT, MSG_RESULT_ERR_CRITICAL, MSG_RESULT_ERR_1_NORMAL, MSG_RESULT_ERR_9_FRIEND_IS_DISABLED,
		MSG_RESULT_ERR_17_FRIEND_MY_REQUEST_FULL, MSG_RESULT_FLAG_FRIEND_ALREADY_GIVEN_REQUEST,
		_SUCCESS = MSG_OK, OK = MSG_OK, SUCCESS = MSG_OK, SUCCEED = MSG_OK, SM_RESPONSE_SUCCEED = MSG_OK,
		FLAG_OK = MSG_OK, FLAG_MESSAGE_SUCCESS = MSG_OK, ERR_NONE = MSG_OK, RESULT_NO_ERROR = MSG_OK,
		TYPE_ACHIEVEMENT_MESSAGE_SUCCESS_FLAG = MSG_OK, MSG_RESULT_FLAG_OK = MSG_OK, SERVICE_SUCCESS = MSG_OK,
		HEROCHECK_SUCCESS = MSG_OK, CM_SUCCESS_FLAG = MSG_OK,
		_NEED_CREATE_NICKNAME = MSG_NICK_NAME_NONE,


	};
}

namespace EN_COUTRY_CODE_FLAG
{
	/**
	   @brief 국가 코드 
	*/
	public enum COUTRY_CODE : int
	{
		/// <summary>
		/// The non-zero values follow the ITU mobile country codes, e.g. KR is 450 and US is 310.
		/// They are not sequential, so values cannot be used as array indexes.
		/// </summary>
		COUTRY_CODE_NONE = 0,
		NL = 204,    //네델란드
		IT = 222,    //이탈리아
		SE = 240,    //스웨덴
		TR = 286,    //터키
		CA = 302,    //캐나다(Canada
		US = 310,    //미국(United States)
		IN = 404,    //인도(India)
		KW = 419,    //쿠웨이트(Kuwait
		SA = 420,    //사우디아라비아 (Saudi Arabia)
		AE = 424,    //아랍에미리트(United Arab Emirates)
		JP = 440,    //일본(Japan)
		KR = 450,    //대한민국(Republic of Korea)
		HK = 454,    //홍콩(Hong Kong)
		MO = 455,    //마카오(Macao)
		CN = 460,    //중국(China)
		TW = 466,    //대만(Taiwan)
		AU = 505,    //호주(Australia)
		PH = 515,    //필리핀(Philippines)
		SG = 525,    //싱가포르(Singapore)
		NZ = 530,    //뉴질랜드(New Zealand)

		/// <summary>
		/// 65535 is the largest 16-bit unsigned value. It is an upper-bound marker, not a country.
		/// </summary>
		COUTRY_CODE_MAX = 65535,
	}
}

namespace EN_SERVER_COMMON
{
	/**
	   @brief 채팅 타입
	*/
	public enum __CHAT_TYPE__ : int
	{
		/// <summary>
		/// Values are explicit, so the numbering survives reordering. Zero marks a message with no
		/// chat type.
		/// </summary>
		CHAT_TYPE_NONE = 0,
		CHAT_TYPE_NORMAL = 1,			// 일반
		CHAT_TYPE_WHISPER = 2,			// 귓속말
		CHAT_TYPE_GUILD = 3,			// 길드 대화
		CHAT_TYPE_ITEM = 4,				// 하단 아이템 내역 보여주기
		CHAT_TYPE_SYSTEM = 5,			// 시스템에서
		CHAT_TYPE_NOTICE = 6,			// 공지사항
		CHAT_TYPE_CHEAT = 7,			// 치팅 사용됨
	}
}
