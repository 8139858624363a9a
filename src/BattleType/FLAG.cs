/*
 * Battle mode flags with explicit values 0 to 2 for single, PVP and raid.
 */
namespace BattleType
{
	internal enum FLAG
	{
		SINGLE = 0,
		PVP = 1,
		RAID = 2
	}
}
