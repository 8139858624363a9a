namespace Hero_Skill_Slot
{
    /// <summary>
    /// The battle button a skill sits on: the basic attack button and the two active skill
    /// buttons.
    /// </summary>
    public enum FLAG : int
	{
		BASIC_ATTACK = 0,
		ACTIVE01,
		ACTIVE02,
	};
}
