/// <summary>
/// Four sides for a touch mark: left, top, right and bottom.
/// </summary>
public enum TouchMarkDirection
{
	Left,
	Top,
	Right,
	Bottom
}
