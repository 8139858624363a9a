/*
 * Four battle enums: attribute check results, map tile terrain, damage result kinds and height
 * comparison.
 */
namespace BattleCoreDll
{
	public enum PublicCore_AttributeCheckFlag
	{
		NONE,
		STRENGTH,
		WEAKNESS
	}

	public enum PublicCore_AttributeMapTile
	{
		NONE,
		/// <summary>
		/// NORMAL shares value 0 with NONE, so the two compare equal.
		/// </summary>
		NORMAL = NONE,
		WATER,
		FOREST,
		SNOW,
		DESERT,
		STONE
	}

	public enum PublicCore_DamageFlag
	{
		PHYDAMAGE,
		MAGDAMAGE,
		TRUEDAMAGE,
		HEAL,
		EVADE,
		BLOCK,
		CRITICAL
	}

	public enum PublicCore_HeightCheckFlag
	{
		NONE,
		UP,
		DOWN
	}
}
