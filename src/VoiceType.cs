/// <summary>
/// Voice line kinds for attack, two skills, damage, death and others.
/// </summary>
public enum VoiceType
{
	Attack_1,
	Skill_1,
	Skill_2,
	Damage,
	Die,
	Etc
}
