/// <summary>
/// Unit list tabs: all, attack, defence, support, friend heroes and skill setting.
/// </summary>
public enum UnitListCategory
{
	AllShowTab,
	AttackType,
	DefenceType,
	SupportType,
	FriendHero,
	SkillSetting
}
