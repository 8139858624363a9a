namespace _CM_QRY_RAID_MATCH_FLAG
{
	/// <summary>
	/// The sbyte match type of CM_QRY_RAID_MATCH (RaidManager, RaidPopup). Values can't be told
	/// from the code; this order is the one client and stand-in server share.
	/// </summary>
	public enum FLAG
	{
		MAKE_ROOM,
		RANDOM_SEARCH,
		ROOM_NUMBER_ENTER,
		STOP_SEARCH
	}
}
