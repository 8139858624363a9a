//! HeroStatType
public class HeroStatType
{
	/// <summary>
	/// Values run 0 to 28 without gaps; GameDefine.MAX_HERO_STAT_TYPE reads MAX, so adding a stat
	/// changes that constant too.
	/// </summary>
	public enum HEROSTATTYPE
	{
		Strength				=	0,
		Dexterity				=	1,
		Constitution			=	2,
		Intelligence			=	3,
		Wisdom					=	4,
		PhysicalAttack			=	5,
		MagicAttack				=	6,
		PhysicalDefence			=	7,
		MagicDefence			=	8,
		MaxHP					=	9,
		Critical				=	10,
		CriticalDmgUp			=	11,
		ActionSpeed				=	12,
		PhysicalResist			=	13,
		MagicResist				=	14,
		Dodge					=	15,
		Vamp					=	16,
		Block					=	17,
		BlockDmgDown			=	18,
		Counter					=	19,
		PhysicalPenetrate		=	20,
		MagicPenetrate			=	21,
		PhysicalPenetration		=	22,
		MagicPenetration		=	23,
		HpregenStage			=	24,
		HpregenTurn				=	25,
		Jump					=	26,
		AttackRange				=	27,
		MoveRange				=	28,
		/// <summary>
		/// Keep MAX last and equal to the number of stats above it.
		/// </summary>
		MAX						=	29,
	}
}
