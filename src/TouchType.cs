/// <summary>
/// Touch targets, numbered from 0: screen, UI element or object.
/// </summary>
public enum TouchType
{
	Screen,
	UI,
	Object
}
