using Client_Header;

/// <summary>
/// Hero requests of AcquiredUnitList; each is another name for the CLIENT_PROTOCOL request whose
/// fields it sends.
/// </summary>
public enum MSG_CS_ID : int
{
	/// <summary>
	/// Hero key, material count, material keys: feeding heroes to a hero.
	/// </summary>
	MSG_SEND_SUPPORT_ENCHANT		= (int)CLIENT_PROTOCOL.C2S_HERO_ENCHANT,
	MSG_SEND_REQ_SELL_HERO			= (int)CLIENT_PROTOCOL.C2S_HERO_SELL,
	/// <summary>
	/// The reply raises the star rank and moves the hero to its EVOLUTION_ID.
	/// </summary>
	MSG_SEND_REQ_UPGRADE_HERO		= (int)CLIENT_PROTOCOL.C2S_HERO_EVOLVE,
	MSG_SEND_REQ_TRANSCEND_HERO		= (int)CLIENT_PROTOCOL.C2S_HERO_TRANSCEND,
	/// <summary>
	/// The reply carries the hero's new item slot count.
	/// </summary>
	MSG_SEND_REQ_FINALITY_ENCHANT	= (int)CLIENT_PROTOCOL.C2S_HERO_SLOT_OPEN,
	/// <summary>
	/// The reply carries a skill slot and its new skill id.
	/// </summary>
	MSG_SEND_REQ_SKILL_ENCHANT		= (int)CLIENT_PROTOCOL.C2S_HERO_SKILLUP,
}
