//! 공지 채팅 메세지 타입
public class ChattingUserNotice
{
	public enum FLAG
	{
        /// <summary>
        /// Zero means no notice; the types from 1 to 7 name what produced the notice.
        /// </summary>
        NONE								= 0		,	///< 없음

		TYPE_GET_ITEM_FROM_SCENARIO_REWARD	= 1,	///< 스테이지 보상에서 아이템 습득
		TYPE_GET_ITEM_FROM_GACHA			= 2,	///< 가챠에서 아이템 습득
		TYPE_GET_ITEM_FROM_ITEM_COMBINE		= 3,	///< 아이템 조합에 의한 아이템 습득
		TYPE_GET_ITEM_FROM_RAID_REWARD		= 4,	///< 레이드 보상에서 아이템 습득
		TYPE_GET_ITEM_FROM_RUINSABYSS		= 5,	///< 심연의 유적 보상에서 아이템 습득
		TYPE_GET_ITEM_FROM_ADV_LABOLABTORY	= 6,	///< 연구실 보상에서 아이템 습득
		TYPE_HERO_EVOLVE					= 7,	///< 진화

        /// <summary>
        /// Implicitly 8, one past TYPE_HERO_EVOLVE.
        /// </summary>
        MAX
	}
}
