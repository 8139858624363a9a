/// <summary>
/// Team colors, with None as 0 before Blue and Red.
/// </summary>
public enum TeamColor
{
	None,
	Blue,
	Red
}
