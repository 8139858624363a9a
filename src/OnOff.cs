/// <summary>
/// A two-state switch where On is 0 and Off is 1.
/// </summary>
public enum OnOff
{
	On,
	Off
}
