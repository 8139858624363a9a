/// <summary>
/// A battle action: acting character id, skill index, target tile and a recv flag.
/// </summary>
public struct NetworkBattleAction
{
	public bool recv;

	public int nCharacterId;

	public ushort wSkillIndex;

	public ushort wTargetTile;
}
