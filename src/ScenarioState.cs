/// <summary>
/// Order follows play order, with End last for range checks.
/// </summary>
public enum ScenarioState
{
	OpenningScene_1st,
	Battle_1st,
	EndingScene_1st,
	OpenningScene_2nd,
	Battle_2nd,
	EndingScene_2nd,
	End
}
