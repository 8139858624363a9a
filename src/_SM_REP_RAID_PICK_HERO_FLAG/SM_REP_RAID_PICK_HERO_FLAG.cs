/*
 * Hero pick outcomes numbered zero to five; PICK_HERO is zero, the default.
 */
namespace _SM_REP_RAID_PICK_HERO_FLAG
{
	public enum SM_REP_RAID_PICK_HERO_FLAG
	{
		PICK_HERO,
		UNPICK_HERO,
		POS_CHANGE_HERO,
		OPPONENT_OUT,
		PICK_ERROR,
		UNKNOWN_ERROR
	}
}
