/// <summary>
/// Turn data: action count and limit, with arrays of character ids and action speeds.
/// </summary>
public struct NetworkBattleTurn
{
	public byte byActionCount;

	public byte byActionMax;

	public int[] nCharacterId;

	public ushort[] wActionSpeed;
}
