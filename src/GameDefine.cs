using UnityEngine;
//! 게임 정의 상수
public class GameDefine
{
	// 최대 값 정의
	public const uint MAX_LEVEL_COMMANDER					=	50;	// 최대 군주 레벨	
	/// <summary>
	/// One million is the denominator for rate rolls, the same scale as MAX_GACAH_DROP_PROB.
	/// </summary>
	public const uint MAX_RATE								=	1000000;	// 확률 최대 값
	public const uint MAX_ACCOUNT_LEVEL						=	40;	// 유저의 최대 레벨
	public const uint MAX_HERO_LEVEL						=	40;	// 영웅의 최대 레벨		
	public const uint MAX_HERO_EVOLVE						=	6;	// 영웅의 최대 진화 순서		
	public const uint MAX_HERO_EVOLVE_ITEM_VALAUE			=	3;	//	진화에 필요한 최대 아이템 수
	
	public const uint MAX_VID_LENGTH						=	8;	// VID 인증코드 최대 길이
	public const uint MAX_SESSION_KEY_LENGTH				=	40;	// SessionKey 길이
	public const uint MAX_ACCOUNT_NAME						=	26;	// 유저이름 최대 길이 
	public const uint MAX_CHANNEL_NAME						=	26;	// 채널이름 최대 길이 
	public const uint MAX_ACCOUNT_PASSWORD					=	26;	// AccountPassWord 최대 길이 
	public const uint MAX_CHARACTER_NAME					=	26;	// 캐릭터이름 최대 길이
	public const uint MAX_CHAT_COMMENT						=	100; // 채팅내용 최대 길이
	public const uint MAX_PHONENUMBER						=	20; // Phone number 최대 길이	
	public const uint MAX_GOOGLE_REGID						=	250;  // google Reg Id 최대 길이
	public const uint MAX_APPLE_REGID						=	100; // APPLE Reg Id 최대 길이	

	public const uint MAX_REWARD_PER_BATTLE					=	10;	// 1회 싸움에서 주는 최대 보상의 개수
	public const uint MAX_STAGECLEARITEM_COUNT				=	20;	// 한 스테이지에서 얻을수 있는 아이템 최대 개수
	public const uint OPTION_ARRAY_SIZE						=	4;	// OptionType
	public const uint OPTION_ARRAY_VALUE_SIZE				=   8;  // OptionTypeValue	
	public const uint MAX_COLUMN_COUNT						=	50;		// chatting 최대 개수
	public const uint MAX_WEAR_ITEM_COUNT					=	1;	//	착용아이템 최대개수
	public const uint MAX_ENCHANT_MATERIAL_ITEM_COUNT		=	5;	// 인첸트 재료로 쓰이는 아이템 최대 개수는 5개
	public const uint MAX_EQUIPMENT_ENCHANT_VALUE			=	30; // 인첸트 최대값은 30

	// Equip 관련 아이템 개수
	public const uint MAX_BATTLE_HERO_COUNT					=	5;
	public const uint MIN_BATTLE_HERO_COUNT					=	1;
	public const uint MAX_HERO_EQUIP_SLOT_COUNT				=	6;	//	기본 슬롯 6개
	public const uint MAX_HERO_MAIN_EQUIP_SLOT_COUNT		=	1;  // 메인 슬롯 1개
	/// <summary>
	/// 6 normal slots plus 1 main slot gives 7, the length of a hero's full equipment array.
	/// </summary>
	public const uint MAX_HERO_TOTAL_EQUIP_SLOT_COUNT		=	MAX_HERO_EQUIP_SLOT_COUNT+MAX_HERO_MAIN_EQUIP_SLOT_COUNT;	//	총 7개

	// 메인 장착 아이템 관련 상수들
	public const uint MAIN_EQUIP_SLOT_START_INDEX			=	MAX_HERO_EQUIP_SLOT_COUNT;	//	장비슬롯 6번째에 메인슬롯 1개    
	public const uint MAX_MAIN_EQUIP_RANKUP_MATERIAL_ITEM_COUNT = 5;					//	아이템 MAX 등급 달성을 위해 스톤이 5개 필요한 것은 예전 하드 코딩 데이터
	public const uint MAIN_EQUIP_RANKUP_REQUIRE_ENCHANT_LEVEL   = 30;					//	MAIN_EQUIP_RANKUP_REQUIRE_ENCHANT_LEVEL 30%까지 강화를 해야 랭크가 올라간다.
	
	// 스킬들에 대한 정의
	public const uint MAX_HERO_SKILL						=	4;	// 최대 스킬개수
	public const uint MAX_SKILL_ACTIVE01					=	20;	// 액티브 스킬 1 의 최대 개수
	public const uint MAX_SKILL_ACTIVE02					=	20;	// 액티브 스킬 2 의 최대 개수
	public const uint MAX_SKILL_PASSIVE01					=	20;	// 패시브 스킬 1 의 최대 개수
	public const uint MAX_SKILL_PASSIVE02					=	20;	// 패시브 스킬 2 의 최대 개수

	// 모든 8대 스텟 만으로 구할수 있는 값 (백분율 값) - Stat으로 표시값과 실제 적용값을 구분짓기 위해 사용
	// 예) 공격력 stat이 100.5일 경우 Stat를 위한 표시 값은 1005인데 여기서  Display 나타내기 위하여 10.05로 바뀔때 사용
	public const uint RATE_STAT_UNIT						=	100000;	// 계산을 쉽기 위해 백분율 값을 사용

	// HeroStatType에 있는 타입 개수
	public const uint MAX_HERO_STAT_TYPE					= (uint)HeroStatType.HEROSTATTYPE.MAX;	

	//	스테이지 모드 관련 Define
	public const uint MAX_SCENARIOCHAPTERINFO_COUNT			=	100;	//	시나리오 에피소드 최대개수
	public const uint MAX_STAGECLEARINFO					=	200;	// { 3Star 아이템 }, 싸움에 이기면 주는 McLEARINFO 개수

	public const uint MAX_STAGE_ITEM_DROP_DICE				=	10000;	// 0~10000 10001개
	public const uint MAX_REWEARD_GROUP_ID					=	9;		// 보상 그룹ID 개수 - 이전 하드 코딩된데이터

	// PVP
	public const uint MAX_PVP_HERO_COUNT					= MAX_BATTLE_HERO_COUNT;	// 이전 하드 코딩된 데이터
	/// <summary>
	/// Follows MAX_BATTLE_HERO_COUNT, so PVP team size changes with the normal battle team size.
	/// </summary>
	public const uint PVP_BATTLE_UNIT_COUNT					= MAX_BATTLE_HERO_COUNT;	// 이전 하드 코딩된 데이터
	public const uint MAX_BATTLE_UNIT						=	20;	//	5(5x4지형)x4 == 20 이건 예전 하드 코딩 값
	public const uint MAX_BATTLE_USER						=	2 ;	//	이건 예전 하드 코딩 값
	public const uint MAX_BATTLE_PICK_HERO_TURN				=	4 ;	//	bind pick 4명 픽

	// 테스트용 이름 길이
	public const uint MAX_TEST_NAME_LEN						=	4 ;	//	이건 예전 하드 코딩 값

	// 퀘스트 관련 상수들
	public const uint MAX_QUEST_COUNT						=	256;	//	퀘스트 최대개수
	public const uint MAX_CHECK_QUEST_CREATE_CONDITION		=	3;		//  조건 개수 (3개에서 Or조건)
	public const uint MAX_CHECK_QUEST_COMPLETE_CONDITION	=	3;		//	조건 개수 (3개에서 Or조건)


	//  Account 관련 상수들
	public const uint MAX_ACCOUNT_SKILL_COUNT				=	255;	// 현재는 모든스킬이 4개로 고정되어 있지만 이후 더 많아질수 있기 때문에 여유분1 을 남겨 둔다.

	public const uint MIN_STACK_COUNT						=	   1; // 스택량 최소 값
	public const uint MAX_STACK_COUNT						=	 999; // 스택량 최대 값

	// obj tile 개수
	public const uint HERO_TILE_SIZE_TYPE = 1;
	
	//배치에 나온 reward 인덱스
	public const uint MAX_CLEARSTAGE_PICKRATE_RANK_COUNT = 10;

	//고정된 channel userCount
	public const uint MAX_CHANNEL_USER_COUNT = 500;

	//동일 채팅 반복 횟수
	public const uint MAX_CHATTING_REPEAT_COUNT = 5;
	//동일 채팅 시간
	public const uint MAX_CHATTING_LIMITED_SEC = 2;
	//채팅 밴 시간
	public const uint MAX_CHATTING_BAN_TIME = 3;

	//아이템 조합 시 재료템 최대 개수
	public const uint MAX_ITEM_COMBINE = 5;

	//수령 인원 초과 시 한번에 받을 수 있는 max아이템 개수 
	public const uint MAX_GET_ITEM_COUNT  = 20;

	// 일일 던젼 난위도
	public const uint MAX_DAILY_DUNGEON_STAGE_LEVEL = 3;

	// 메일함 갱신 가능 주기(초)
	public const uint MAX_LIMIT_TIME_LOAD_MAILBOX_INFO = 1;
	public const uint MAX_LIMIT_TIME_LOAD_MAILBOX_SIMPLE_INFO = 60;

	// 메일 페이지 구성 유닛 수
	public const uint MAX_MAIL_PAGE_CONSITUENT_UNITS = 30;

	// 수령보상 다중 수령 가능 아이템 타입 개수
	public const uint MAX_MULTIPLE_ENTRIES_RECEIPT_ITEM_TYPE_COUNT = 7;

	// 상한 값
	public const uint MAX_GOLD = 999999999;
	public const uint MAX_GARNET = 999999999;
	public const uint MAX_SCENARIO_COIN = 99999999;
	public const uint MAX_ADV_COIN = 99999999;
	public const uint MAX_PVP_COIN = 99999999;
	public const uint MAX_STAGE_KEY = 9999;
	public const uint MAX_ADV_KEY = 9999;

	public const uint MAX_RUINS_KEY = 5;

	public const uint MAX_PVP_HERO_RATE = 5;

	public const uint MAX_STORE_ITEM_VALUE = 100;

	// 가챠 아이템 타입 최대값
	public const uint MAX_GACHA_DROP_ITEM_TYPE_VALUE = 11;

	// 가챠 최대 확률 값
	public const uint MAX_GACAH_DROP_PROB = 1000000;

	// 가챠 최소 확률 값
	public const uint MIN_GACHA_DROP_PROB = 1;

	// 최대 출석 이동 제한 날짜
	public const uint MAX_ATTENDACE_DORMANT_ACCOUNT_TYPE_CONVERSION_DATE = 15;

	// 최대 랭킹 리스트 개수
	public const uint MAX_RANK_LIST = 100;
	public const uint MAX_TOP100RANK_PER_PAGE = 30;

	public const uint MAX_REFRESH_CYCLE_AUTO_CHARGE_STAGE_KEY = 300000;

	// 영웅 해금 상한 갯수
	public const uint MAX_HERO_UNLOCK_VALUE = 5;

	public const uint MAX_ACHIEVEMENT_COUNT = 256;
	public const uint MAX_ACHIEVEMENT_MISSION_PATTERN_COUNT = 5;
	public const uint MAX_ACHIEVEMENT_MISSION_PERIOD_TYPE = 3;

	// 모험섬 : 상점 슬롯 한도 개수
	public const uint MAX_ADVENTURE_STORE_SLOT_COUNT						= 10;
	public const uint MAX_ADVENTURE_STORE_RESET_BY_GARNET					= 3;
	public const uint MAX_ADVENTURE_STORE_SLOT_SETTING_ACCOUNT_SKILL_COUNT	= 3;

	public const uint MAX_ADVENTURE_LABORATORY_SLOT_COUNT = 4;

	public const uint MAX_ADVENTURE_LABORATORY_GARNET_CONST = 10;
	/// <summary>
	/// Given in seconds: 10 * 60 = 600, ten minutes.
	/// </summary>
	public const uint MAX_ADVENTURE_LABORATORY_GARNET_BRANCH_TIME = 10 * 60;
	public const uint MAX_ADVENTURE_LABORATORY_DUPLICATE_REWARD_ITEM_COUNT = 3;

	// 심연의 유적 : 최대 충전 개수
	public const uint MAX_ABYSS_RUINS_CHARGE_COUNT = 5;

	public const uint MAX_ABYSS_RUINS_START_NEED_KEY = 1;

	// 모험섬 : 분해 슬롯 개수
	public const uint MAX_ADVENTURE_DISASSEMBLE_ITEM_COUNT			= 10;

	public const uint MAX_ADVENTURE_BLACKSMITH_ENCHANT_MATERIAL_COUNT = 5;
	public const uint MAX_ITEM_BLACKSMITH_ENCHANT_COUNT = 50;
	public const uint MAX_BLACKSMITH_INCREASE_VALUE = 4;

	public const uint MAX_RAID_USER = 2;
	public const uint MAX_RAID_TEAM = 3;
	public const uint MAX_RAID_HERO_COUNT = 3;
	public const uint MAX_BATTLE_TEAM = 4;

	// 대장장이 아이템의 티어 최대한도는 6
	public const uint MAX_ITEM_TIER_RANK = 6;
	public const uint MAX_ITEM_GRADE	 = 6;

	// 재화 타입 수
	public const uint MAX_CURRUNCY_TYPE_COUNT = 5;

	// (외형오브) 방사형 옵션 최대 개수
	public const uint MAX_RANDOM_OPTION_COUNT = 3;

	// (마력석 분해) 마력석 선택 개수
	public const uint MAX_MATERIAL_MELTING_SELECT_COUNT = 2;

	// 잠정 : 아이템 강화 방지 잠금 슬롯 개수
	public const uint MAX_REMODELING_LOCK_SLOT_COUNT = 2;

	// 친구 관련 정의.

	// (이미 등록된 친구 리스트) 에서 페이지 당 보여줄 친구 수
	public const uint MAX_FRIEND_LIST_PAGE_UNIT = 10;

	// (이미 등록된 친구 리스트) 의 기본 슬롯 개수.
	public const uint MAX_FRIEND_LIST_DEFAULT_SLOT = 50;

	// (이미 등록된 친구 리스트) 의 슬롯 개수
	public const uint MAX_FRIEND_LIST_SLOT = 50;

	// (이미 등록된 친구 리스트) 에서 최대 하루 삭제 가능 횟수
	public const uint MAX_FRIEND_DAILY_DELETE_COUNT = 10;

	// 요청한 친구 리스트의 슬롯 개수
	public const uint MAX_FRIEND_REQUESTED_LIST_SLOT = 10;

	// 요청 받는 친구 리스트의 슬롯 개수
	public const uint MAX_FRIEND_RECEIVED_REQUEST_LIST_SLOT = 10;

	// 랜덤 추천 친구 리스트의 슬롯 개수
	public const uint MAX_FRIEND_RANDOM_RECOMMEND_LIST_SLOT = 10;

	// 랜덤 추천 친구의 레벨 조건. 유저 본인에게서 차감한 레벨이 본 레벨보다 낮아야 한다.
	public const uint FRIEND_RANDOM_RECOMMEND_LEVEL_LOWER_LIMIT = 2;

	// 랜덤 추천 친구의 마지막 로그인 날짜 조건. (유저의 오늘 - 대상의 마지막 로그인 = Day) <= 이 값
	public const uint FRIEND_RANDOM_RECOMMEND_LAST_LOGIN_DAY_LIMIT = 14;

	// 최대 랜덤 추천 리셋 풀 사이즈
	public const uint MAX_FRIEND_RANDOM_RECOMMEND_GET_COUNT_FROM_LEVEL_POOL = 200;

	// 최대 랜덤 추천 갱신 주기 쿨타임 시간(초)
	public const uint MAX_FRIEND_RANDOM_RECOMMEND_LIST_REFRESH_LIMIT_TIME = 10;

	public const uint MAX_FRIEND_USER_SEARCH_BY_NICKNAME_REFRESH_LIMIT_TIME = 2;

	// 최대 튜토리얼 단계
	public const uint MAX_TUTORIAL_COUNT = 255;

	// 재접속 제한 시간
	public const uint RECONNECT_WAIT_TIME = 15;

	// recvInventorySendFlag 최대 전송 횟수
	public const uint MAX_INVENTORY_FLAG_SEND_COUNT = 3;
	/// <summary>
	/// The three inventory sends carry 40 + 40 + 10 = 90 entries, matching
	/// MAX_INVENTORY_FLAG_SEND_COUNT of 3.
	/// </summary>
	public const uint INVENTORY_SEND_COUNT1 = 40;
	public const uint INVENTORY_SEND_COUNT2 = 40;
	public const uint INVENTORY_SEND_COUNT3 = 10;

	// 일일 던전 입장 가능 이상 레벨
	public const uint DAILY_DUNGEON_ENTER_ACCOUNT_LEVEL = 10;

	// 최대 계정 유저
	public const uint MAX_ACCOUNT_USER = 1;

	// 영웅 초월에 사용 하는 템 개수
	public const uint MAX_PROMOTION_ITEM_COUNT = 3;

	// 초월에 추가 되는 날짜별 스탯과 마력석 조합 레벨 값
	public const uint MAX_TRANSCENDENCE_HERO_LEVEL = 5;
	public const uint ADD_TRANSCENDENCE_HERO_LEVEL = 2;
	public const uint ADD_CRAFTING_ITEM_LEVEL = 4;
}
