/// <summary>
/// Loading contexts, from lobby and battle scenes to replay, cinematic, arena, raid and daily
/// dungeon.
/// </summary>
public enum LoadingType
{
	Lobby,
	BattleTutorial,
	AdventureLobby,
	BattleScene,
	Retry,
	Replay,
	Cinematic,
	Arena,
	Raid,
	DailyDungeon
}
