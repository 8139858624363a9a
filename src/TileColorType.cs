/// <summary>
/// Tile marker kinds; NoEnable aliases NoEnableMarker at 0, so DestMarker is 1 and later values
/// follow.
/// </summary>
public enum TileColorType
{
	NoEnableMarker,
	NoEnable = NoEnableMarker,
	DestMarker,
	TargetMarker,
	MoveRange,
	MoveRangeTeam,
	MoveRangeAll,
	AddAttackRangeTeam,
	AddAttackRangeEnemy,
	AddAttackRangeAll,
	AttackRangeDirection,
	BuffRangeDirection,
	AllSkillRangeDirection
}
