/*
 * Unit kinds, where MAX is 3, the count of the kinds before it.
 */
namespace BattleCoreDll.HeroData
{
	public enum UnitType
	{
		Hero,
		Monster,
		Boss,
		MAX
	}
}
