/// <summary>
/// Scene modes from None to Max, where Max equals 6, the number of entries before it.
/// </summary>
public enum SceneMode
{
	None,
	LobbyInGame,
	LobbyTest,
	BattleInGame,
	Cinematic,
	SkillTest,
	Max
}
