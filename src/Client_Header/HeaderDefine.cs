namespace Client_Header
{
    /// <summary>
    /// Shared protocol version and game limits; the client and server must agree on these values.
    /// </summary>
    public class HeaderDefine
    {
        public const short CLIENT_PROTOCOL_VERSION = 1;
    
        //..게임 접속 아이디의 최대 값
	    public const int GAME_VILL_KEY_MAX_UNICODE = 20;
    
        //..폰의 사용자가 넣은 이름의 최대값
        public const int PHONE_NAME_MAX_UNICODE   = 20;
    
        //.. 케릭터 닉네임 최대 크기
        public const int NICK_NAME_MAX_UNICODE  = 16;

        //.. 길드명 최대 크기
        public const int GUILD_NAME_MAX_UNICODE = 16;

        /// <summary>
        /// Lengths ending in _UNICODE are counts of UTF-16 characters, so each one takes two bytes
        /// on the wire.
        /// </summary>
        public const int CHAT_LEN_UNICODE       = 50;
        public const int INVENTORY_DEFAULT      = 90;
        // 만두린 쿨탐 (현재 안씀. 자동만두린으로 변경됨. )
        // Mandolin, 만두린 플레이어 기본 상태, 레벨에 따라 1개씩 자동으로 충전됨. 
        public const int MANDOLIN_MAX           = 9999; // 보유 가능한 만두린 수
        /// <summary>
        /// One mandolin every 600 seconds, since the charge rate is 0.1 per 60 seconds.
        /// </summary>
        public const int MANDOLIN_COOL_TIEM     = 600;  // 1초에 0.1개씩 충전되므로 10분(600초) 동안 1개가 충전됨. HP와는 다르게 초 단위로 계산됨. 

        #region 매직넘버들 워낙 많아 따로 정해 놓음.
        /// <summary>
        /// These caps stay below int.MaxValue (2,147,483,647), so a single add of two capped
        /// amounts still fits in an int.
        /// </summary>
        public const int GOLD_MAX                           = 999999999;    // 999,999,999
        public const int GARNET_MAX                         = 999999999;    // 999,999,999
        public const int CRYSTAL_MAX                        = 999999999;    // 999,999,999
        public const int FRIENDSHIP_POINT_MAX               = 10000;        // 10,000
        public const int ARENA_COIN_MAX                     = 10000;        // 10,000
        public const int SELL_COUNT_MAX                     = 15; // 상점 구매 제한 건수
        #endregion // 매직넘버

        //MailBox
        public const int MAILBOX_MAX_STORAGE                = 300;          // create table EMailBox_Info (low mailBoxIndex) default value 1~300
        public const int MAILBOX_PAGE_UNIT                  = 30;           // 클라이언트에서 페이지 1에 보여줄 수신함 단위
        /// <summary>
        /// 3650 days is about ten years and stands for a mail with no expiry.
        /// </summary>
        public const uint MAIL_PERIOD_DAY_INFINITY           = 3650;        // 기한이 없을시 3650으로 만든다. 10년

        #region 제작강화
        // 강화 수치 관련 데이터
        public const int ENCHANT_FEED_ITEM_COUNT_MAX        = 10; // 제작 강화시 소모 재료 아이템 최대 개수
        public const int ITEM_ENCHANT_LEVEL_DEFAULT         = 30;
        public const int ITEM_ENCHANT_LEVEL_MAX             = 50; // 강화 수치 최대
        public const int ITEM_ENCHANT_CRAFTMANSHIP_VALUE    = 4;  // Crafting, 공예 수치 [기획서에서 "강화 수명" 기능일수도 있음.]
        public const int ITEM_RANK_COUNT                    = 6;
        #endregion // 제작 강화

        #region 매직넘버
        // 이동 방향 
        // 북동남서로만 움직임 
        // 00 90 ....꺼 90씩 더해야함

        /*
            Scene Hierarchy 좌표계 방향을 생각하여 계산. 
            
                북쪽 -Z
                   ▲
                   │
            서쪽 -X ┼─▶ 동쪽 +X 
                   │
                   ▼
               남쪽 +Z

        */
        public const int DIRECTION_NORTH = 0;
        /// <summary>
        /// Headings rise in 90-degree steps clockwise from north, which faces -Z.
        /// </summary>
        public const int DIRECTION_EAST  = 90;
        public const int DIRECTION_SOUTH = 180;
        public const int DIRECTION_WEST  = 270;
        #endregion //방향

        #region 친구 리스트, AddSocial(SocialType = Friend) 

        /// <summary>
        /// Starting value only; it is replaced by the friend slot count the server sends.
        /// </summary>
        public const int FRIEND_LIST_DEFAULT_SLOT_MAX                       = 50;   // 하드 코드 아니고 서버에서 받은 친구 슬롯 최대치로 갈아끼운다.
        public const int FRIEND_REQUESTED_LIST_SLOT_MAX                     = 10;   // 내가 신청한 리스트 슬롯 최대치
        public const int FRIEND_RECEIVED_REQUEST_LIST_SLOT_MAX              = 10;   // 상대가 신청한 리스트 슬롯 최대치
        public const int FRIEND_RANDOM_RECOMMEND_LIST_SLOT_DISPLAY_MAX      = 10;   // 추천 리스트 슬롯 최대치 
        public const int FRIEND_RANDOM_RECOMMEND_LIST_REFRESH_LIMIT_TIME    = 10;   // 추전 리스트 갱신 제한 시간 10s, 국가대표미션_4.0 테이블 [추천친구보기] 
        public const int FRIEND_USER_SEARCH_COOL_TIME                       = 2;    // 친추시 쿨타임
        public const int FRIEND_DAILY_DELETE_COUNT_MAX                      = 10;   // 일일 삭제가능 횟수 최대치
        #endregion //친구 리스트

        public const int PVP_PICK_SECOND = 30;
        public const int PVP_TURN_SECOND = 30;
    }
}
