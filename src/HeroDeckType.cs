public class HeroDeckType
{
	public enum HERO_DECK_TYPE
	{
		/// <summary>
		/// NONE and SCENARIO_DECK are both 0, so they compare equal and a 0 value cannot tell them
		/// apart.
		/// </summary>
		NONE			= 0,
		SCENARIO_DECK	= 0,	// 시나리오 : non-user
		ARENA_PLAYER	= 1,	// pvp user(공격시)
		ARENAOTHER_PLAYER		= 2,	// pvp
		ADVENTURE_DECK	= 3,	// 모험
		ENEMY			= 4,	// non-user
		CONTENTS_MAP_DECK	= 5,	// non-user
		ABYSS_RUINS_DECK	= 6,	// non-user
		TREASURE_ROON_DECK	= 7,	// non-user
		RAID			= 8,
		MAX				= 9,
	}

}
