//! 로그 정의
public class LogDefine
{
}

///-----------------------------------------------------------
///-----------------------------------------------------------
///-----------------------------------------------------------
///  신규 Define 는 여기 아래로... Name은 접미사는 Define으로..
///-----------------------------------------------------------
///-----------------------------------------------------------
///-----------------------------------------------------------
public class InitValueDefine
{
	// MainHero
	public  const uint MAIN_HERO_ID = 1;
	/// <summary>
	/// Star ranks run 1 to 4, each constant holding its own rank number.
	/// </summary>
	public  const uint HERO_STAR_RANK1 = 1;
	public  const uint HERO_STAR_RANK2 = 2;
	public  const uint HERO_STAR_RANK3 = 3;
	public  const uint HERO_STAR_RANK4 = 4;
	public	const uint HERO_LEVEL = 1;
	public	const uint HERO_EXPERIENCE = 0;
	public	const uint HERO_ATTRIBUTE_TYPE = 1;

	public const uint ITEM_COMBINE_RESULT_ITEM_VALUE = 1;

	public const uint DAILY_DUNGEON_CLEAR_INIT_VALUE = 0;

	public const uint ABYSS_RUINSS_STAGE_FLOOR = 1;


	public const uint WEEK_COUNT			= 7;

	/// <summary>
	/// Draw counts: 1 for a single draw, 10 for ten draws, and a bonus value of 1.
	/// </summary>
	public const uint INIT_ONCE_GACHA		= 1;
	public const uint INIT_TEN_TIMES_GACHA	= 10;
	public const uint INIT_BONUS_GACHA		= 1;

	public const uint INIT_HOUR_VALUE = 1;
	/// <summary>
	/// 24 counts a day in units of INIT_HOUR_VALUE, so one day is 24 of that hour.
	/// </summary>
	public const uint INIT_ONT_DAY_HOUR_VALUE = 24;

	public const uint INSERT_ITEM_INFO_LEN = 500;

	/// <summary>
	/// Consume item ID, value and type all start at 0.
	/// </summary>
	public const uint INIT_CONSUME_ITEM_ID = 0;
	public const uint INIT_CONSUME_VALAUE = 0;
	public const uint INIT_CONSUME_TYPE = 0;

	// 모험섬 관련 초기값
	public const uint INIT_ADVENTURE_STORE_FIRST_SLOT_INDEX			= 0;
	/// <summary>
	/// Store and laboratory slot indexes are zero-based, starting at 0.
	/// </summary>
	public const uint INIT_ADVENTURE_LABORATORY_FIRST_SLOT_INDEX	= 0;
	public const uint INIT_ITEM_TIER_RANK	= 2;
	public const uint INIT_ITEM_MAX_BLACKSMITH_COUNT				= 30;

	// 슬롯 개수
	public const uint INIT_EQUIP_INVENTORY_SLOT_NUMBER				= 0;
	/// <summary>
	/// Equipment inventory starts with 0 slots while material inventory starts with 250.
	/// </summary>
	public const uint INIT_MATERIAL_INVENTORY_SLOT_NUMBER			= 250;

	// 장비 슬롯 수.
	public const uint INIT_ITEMSLOTCOUNT = 3;
}
