namespace _CM_QRY_INVITE_FRIEND_BATTLE_FLAG
{
	/// <summary>
	/// Kind of a battle invitation between friends (ArenaManager.SendInviteFriend and its reply).
	/// Values can't be told from the code; this order is the one client and stand-in server share.
	/// </summary>
	public enum FLAG
	{
		REQUEST_PVP,
		REQUEST_RAID,
		ACCEPT_RAID,
		CANCEL
	}
}
