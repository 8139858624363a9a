namespace _CM_QRY_BATTLE_ACTION_FLAG
{
	/// <summary>
	/// The player's battle action (BattleController). Values can't be told from the code; this
	/// order is the one client and stand-in server share.
	/// </summary>
	public enum FLAG
	{
		MOVE,
		MOVE_CANCEL,
		SKILL,
		NEXTTURN,
		TURN_END
	}
}
