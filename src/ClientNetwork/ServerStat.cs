/// <summary>
/// The client's record of one hero as the server reports it: AcquiredUnitList builds one from each
/// hero record of the hero list and insert-hero packets and keeps it by uniqueKey. Heroes the
/// player does not own get one from Init or InitClientDataOnly. What the record does not carry
/// (skill levels, attribute, max level) is looked up in the tables.
/// </summary>
public class ServerStat
{
	public enum _MAX
	{
		MAX_SKILL_SLOT = 4,
		/// <summary>
		/// Regular equipment slots; equipmentUniqueKey holds the weapon right after them.
		/// </summary>
		MAX_EQUIPMENT_SLOT = 6,
	}

	public long uniqueKey;
	/// <summary>
	/// Hero table id.
	/// </summary>
	public int uniqueID;
	public int starRank;
	public int maxStarRank;
	public int level;
	public uint experience;
	public byte transcendence;
	public byte currentItemSlotCount;
	/// <summary>
	/// Skill table ids, one per skill slot.
	/// </summary>
	public ushort[] skillIndex = new ushort[(int)_MAX.MAX_SKILL_SLOT];
	/// <summary>
	/// Item keys of the six equipment slots, then the weapon at index MAX_EQUIPMENT_SLOT; 0 is empty.
	/// </summary>
	public long[] equipmentUniqueKey = new long[(int)_MAX.MAX_EQUIPMENT_SLOT + 1];

	/// <summary>
	/// Level cap of the hero's star rank.
	/// </summary>
	public int maxLevel
	{
		get { return ClientTableDataBaseDefine.Hero_MaxLevel.GetintColumn(starRank, FieldHeroMaxlevel.FIELD.MAXLEVEL); }
	}

	/// <summary>
	/// A blank level-1, one-star hero under the given key, with no skills, items or experience.
	/// </summary>
	public void Init(long uniqueKey)
	{
		this.uniqueKey = uniqueKey;
		uniqueID = 0;
		starRank = 1;
		maxStarRank = 1;
		level = 1;
		experience = 0;
		transcendence = 0;
		currentItemSlotCount = 0;
		System.Array.Clear(skillIndex, 0, skillIndex.Length);
		System.Array.Clear(equipmentUniqueKey, 0, equipmentUniqueKey.Length);
	}

	/// <summary>
	/// A hero that exists only on the client: the given hero, level and star rank, with the skills
	/// the hero table gives it.
	/// </summary>
	public void InitClientDataOnly(long uniqueKey, int heroID, int level, int starRank)
	{
		Init(uniqueKey);
		uniqueID = heroID;
		this.level = level;
		this.starRank = starRank;
		maxStarRank = starRank;
		for (int i = 0; i < skillIndex.Length; ++i)
			skillIndex[i] = (ushort)ClientTableDataBaseDefine.Hero.GetSkillWithSkillIndex(heroID, i);
	}

	/// <summary>
	/// The hero's attribute (a TypeATTRIBUTE.ATTRIBUTE value) from the hero table.
	/// </summary>
	public int GetAttributeType()
	{
		return ClientTableDataBaseDefine.Hero.GetintColumn(uniqueID, FieldHero.FIELD.ATTRIBUTE);
	}

	/// <summary>
	/// A hero table column of this hero.
	/// </summary>
	public int GetValueByRecod(FieldHero.FIELD field)
	{
		return ClientTableDataBaseDefine.Hero.GetintColumn(uniqueID, field);
	}

	/// <summary>
	/// Battle power, move range or attack range of an owned hero, as the hero info screens compute
	/// them; 0 for ActionSpeed, which that computation does not give.
	/// </summary>
	public int GetStat(StatType type)
	{
		int attackPower = 0;
		int moveRange = 0;
		int attackRange = 0;
		if (!ClientGameDefine.GetHeroRepresentStat(uniqueKey, ref attackPower, ref moveRange, ref attackRange, true))
			return 0;

		switch (type)
		{
			case StatType.BattlePower:	return attackPower;
			case StatType.MoveRange:	return moveRange;
			case StatType.AttackRange:	return attackRange;
		}
		return 0;
	}

	/// <summary>
	/// Level of the skill in the slot, 0 when the slot has no skill.
	/// </summary>
	public int SkillLevelBySlotNumber(int slot)
	{
		uint skill = skillIndex[slot];
		TypeATTRIBUTE.ATTRIBUTE attribute = (TypeATTRIBUTE.ATTRIBUTE)GetAttributeType();
		if (!ClientTableDataBaseDefine.Skill.Check(skill, attribute))
			return 0;
		return ClientTableDataBaseDefine.Skill.GetIntColumn(skill, attribute, TypeSKILL.SKILL.LEVEL);
	}

	public int SkillMaxLevelBySlotNumber(int slot)
	{
		return ClientGameDefine.GetHeroSkillMaxLevel(skillIndex[slot], (TypeATTRIBUTE.ATTRIBUTE)GetAttributeType());
	}
}
