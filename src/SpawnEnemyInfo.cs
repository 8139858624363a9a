/// <summary>
/// Enemy spawn entry: enemy id, group number, spawn level and spawn slot.
/// </summary>
public struct SpawnEnemyInfo
{
	public int id;

	public int groupNumber;

	public int spawnLevel;

	public int spawnSlot;
}
