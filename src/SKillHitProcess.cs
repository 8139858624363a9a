/// <summary>
/// Pre and hit stages for shield, damage-over-time and parameter-update processing, after None.
/// </summary>
public enum SKillHitProcess
{
	None,
	PreProcessShield,
	HitProcessShield,
	PreProcessDotDamage,
	HitProcessDotDamage,
	PreProcessParameterUpdate,
	HitProcessParameterUpdate
}
