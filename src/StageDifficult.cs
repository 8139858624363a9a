/// <summary>
/// Stage difficulty levels starting at 1: Normal 1, Elite 2, Myth 3.
/// </summary>
public enum StageDifficult
{
	Normal = 1,
	Elite,
	Myth
}
