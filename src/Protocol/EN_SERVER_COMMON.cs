// Shared game constants that the server writes into packets or the client uses as keys, beside
// __CHAT_TYPE__ (EN_MESSAGE_FLAG/DbProtocol.cs). Where the code does not fix a value, the order
// below is the one client and stand-in server share.
namespace EN_SERVER_COMMON
{
	/// <summary>
	/// Deck kinds; each value indexes UnitDeckManager's deck lists (nine of them). The deck info
	/// packet holds decks 0 to 4 in this order, so the arena decks the server keeps come before
	/// the opponent's.
	/// </summary>
	public enum __DECK__
	{
		DECK_TUTORIAL,
		DECK_SCENARIO,
		DECK_ADVENTURE,
		DECK_WEEKDAY_DUNGEON,
		DECK_ARENA_PLAYER,
		DECK_ARENAOTHER_PLAYER,
	}

	/// <summary>
	/// byDamageResultType of a battle damage packet.
	/// </summary>
	public enum __DAMAGE_RESUTL_TYPE__
	{
		DAMAGE_RESULT_TYPE_NORMAL,
		DAMAGE_RESULT_TYPE_DODGE,
		DAMAGE_RESULT_TYPE_BLOCK,
		DAMAGE_RESULT_TYPE_CC_MISS,
	}

	/// <summary>
	/// Why a PVP match ended (finish reason byte of S2C_PVP_END).
	/// </summary>
	public enum __PVP_RESULT__
	{
		PVP_RESULT_NONE,
		PVP_RESULT_HP_CAL,
		PVP_RESULT_GIVE_UP,
		PVP_RESULT_CLEAR,
		PVP_RESULT_LOADING_TIME_OVER,
		PVP_RESULT_TURN_TIME_OVER,
	}

	/// <summary>
	/// A unit's teamIndex in PVP (the spelling TEMA is the callers').
	/// </summary>
	public enum __PVP_TEAM__
	{
		PVP_TEMA_BLUE,
		PVP_TEMA_RED,
	}

	/// <summary>
	/// byFxAttr of the battle buff and CC packets: whose buff or CC it is.
	/// </summary>
	public enum __FX_ATTR__
	{
		FX_ATTR_BUFF,
		FX_ATTR_CC,
		FX_ATTR_MONSTER_BUFF,
		FX_ATTR_MONSTER_CC,
	}

	/// <summary>
	/// byCCType of the battle CC packets.
	/// </summary>
	public enum __SKILL_CC_TYPE__
	{
		SKILL_CC_TYPE_MOVEDOWN,
		SKILL_CC_TYPE_STUN,
		SKILL_CC_TYPE_STUN_ALL,
		SKILL_CC_TYPE_SLIENCE,
	}

	/// <summary>
	/// byParameterType of S2C_BATTLE_PARAMETER_UPDATE. UnitHealth writes each into the unit's
	/// totalStatus slot of the same number (HP, 0, goes to the max HP slot 1), and the battle core
	/// takes PARAMETER_MOVE as the stat index of the move range, slot 7; so the values are those
	/// slots. The last four change no slot and follow them.
	/// </summary>
	public enum __PARAMETER__
	{
		PARAMETER_HP				= 0,
		PARAMETER_ATTACK			= 2,
		PARAMETER_MAGIC				= 3,
		PARAMETER_DEFENCE			= 4,
		PARAMETER_JUMP				= 5,
		PARAMETER_ATTACK_RANGE		= 6,
		PARAMETER_MOVE				= 7,
		PARAMETER_ACTION_SPEED		= 8,
		PARAMETER_CRITICAL			= 9,
		PARAMETER_CRITICAL_DAMAGE	= 10,
		PARAMETER_IMMUNITY			= 11,
		PARAMETER_IMMUNITY_MAGIC	= 12,
		PARAMETER_DODGE				= 13,
		PARAMETER_BLOCK				= 14,
		PARAMETER_BLOCK_DAMAGE_DOWN	= 15,
		PARAMETER_PENETRATE			= 16,
		PARAMETER_PENETRATION		= 17,
		PARAMETER_BUFFHITRATE		= 18,
		PARAMETER_BUFFRESISTRATE	= 19,
		PARAMETER_ACTION_SPEED_NOW	= 20,
		PARAMETER_HIT_DAMAGE		= 21,
		PARAMETER_BE_HIT_DAMAGE		= 22,
		PARAMETER_FIRST_SKILL_DAMAGE	= 23,
	}

	/// <summary>
	/// Row ids of the PVP info table.
	/// </summary>
	public enum __PVP_CODE_INFO
	{
		PVP_CHAMPIONROAD_REWARD = 1,
	}
}
