/// <summary>
/// Whose turn it is to select heroes: Player, OtherPlayer or Both.
/// </summary>
public enum SelectHeroTurn
{
	Player,
	OtherPlayer,
	Both
}
