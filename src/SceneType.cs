/// <summary>
/// Scene types start at 1, so Login is 1, Lobby 2, Battle 3 and Max 4.
/// </summary>
public enum SceneType
{
	Login = 1,
	Lobby,
	Battle,
	Max
}
