/// <summary>
/// Voice sets the skill tool asks a unit to play (UnitBase.PlayVoice takes it as the clip index).
/// System is the unit's own voice, the first clip of each kind.
/// </summary>
public static class SoundGroups
{
	public const int System = 0;
}
