/// <summary>
/// A battle move: character id, destination tile and a recv flag.
/// </summary>
public struct NetworkBattleMove
{
	public bool recv;

	public int nCharacterId;

	public ushort wTile;
}
