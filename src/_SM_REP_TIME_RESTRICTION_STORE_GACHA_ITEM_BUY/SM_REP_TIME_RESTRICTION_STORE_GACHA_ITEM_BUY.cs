namespace _SM_REP_TIME_RESTRICTION_STORE_GACHA_ITEM_BUY
{
    /// <summary>
    /// Shares values 0 to 18 with the other store buy enums, so they must keep the same order.
    /// </summary>
    public enum SM_REP_TIME_RESTRICTION_STORE_GACHA_ITEM_BUY
    {
        OK,						//성공
        NOT_ACCOUNTCURRENCY,	//계약된 어카운트 커렌시가 없습니다. 없는거 사기 불가
        NOT_GOLD,				//골드 부족
        NOT_GARNET,				//가넷 부족
        NOT_STAGE_KET,			//스테이지 키가 없습니다. 없는거 사기 불가
        NOT_ADV_KET,			//원정 키가 없습니다. 없는거 사기 불가
        NOT_SCENARIO_COIN,		//시나리오 스테이지 코인 없음
        NOT_PVP_COIN,			//PVP 스테이지 코인 없음
        NOT_CURRENCY_TYPE,		//해당하는 재화 타입이 없음
        HERO_STATE_OPEN,		//전체 개방 상태
        NOT_STATE_HERO_UNLOCK,	//해금된 주 영웅 없음
        NOT_INVENTORY,			//인벤토리 없음
        NOT_ITEM_ID,			//아이템 아이디가 없음
        NOT_TIME_ITEM,			//아이템 테이블에 요청한 아이템 아이디가 없음
        NOT_INSERT_DB,			//데이터베이스 x
        NOT_ALWAYS_ITEM,		//상시 상품 아님. 즉, 제한 상품임
        NOT_RESTRICTION_ITEM,	//제한된 상품이 아닌 상품을 사려고 함
        FREE_ITEM_TIME,			//무료 아이템 시간
        NOT_FREE_ITEM_TIME,		//무료 아이템 시간이 아님
        /// <summary>
        /// Only this enum has NOT_GACHA_ITEM at 19.
        /// </summary>
        NOT_GACHA_ITEM,			//가챠 아이템이 아님.
        /// <summary>
        /// MAX is 20, the count of codes before it; keep it last.
        /// </summary>
        MAX
    }
}
