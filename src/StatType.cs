/// <summary>
/// Unit stat kinds: battle power, move range, attack range and action speed.
/// </summary>
public enum StatType
{
	BattlePower,
	MoveRange,
	AttackRange,
	ActionSpeed
}
