/// <summary>
/// None and OpenningScene_1st both equal 0; later states count up from there to End at 6.
/// </summary>
public enum ScenarioState
{
	None = 0,
	OpenningScene_1st = 0,
	Battle_1st,
	EndingScene_1st,
	OpenningScene_2nd,
	Battle_2nd,
	EndingScene_2nd,
	End
}
