/// <summary>
/// What a node of the contents map opens. The weekday nodes open that day's daily dungeon.
/// </summary>
public enum ContentsType
{
	None = 0,
	Monday,
	Tuesday,
	Wednesday,
	Thursday,
	Friday,
	Saturday,
	Sunday,
}
