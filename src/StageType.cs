/// <summary>
/// Stage types numbered from 1: Normal is 1, Boss is 2.
/// </summary>
public enum StageType
{
	Normal = 1,
	Boss
}
