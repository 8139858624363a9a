/// <summary>
/// Hero-pick phases of a raid, from None through selection and reset to Complete.
/// </summary>
public enum RaidPickPhase
{
	None,
	SelectHero,
	Selecting,
	PreReady,
	ResetHero,
	Complete
}
