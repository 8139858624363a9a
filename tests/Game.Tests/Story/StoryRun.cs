// A run given its input lines from the end of its login on (a new account's tutorial comes before the lobby), or
// from its first scene on (the test-battle scene starts without a login): the login's lines are given as StartRun
// gives them, once the screen waits for them; then the lines and their waits run as in Player, with game time
// ten times as fast as real time.
public sealed partial class StartRun
{
	public static Result Script(Settings settings, string scene, params string[] lines)
	{
		settings.Scene = scene;
		settings.Script = true;
		settings.LobbyLines = lines;
		return Go(settings);
	}
}
