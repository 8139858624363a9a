namespace Hero_Skill
{
    /// <summary>
    /// A hero's skills by kind. The skill slot index of a hero is cast straight to this flag
    /// (ClientGameDefine.GetSkillType), so the order follows the slots. MAX marks the basic
    /// attack, which has no slot of its own.
    /// </summary>
    public enum FLAG : int
	{
		ACTIVE01 = 0,
		PASSIVE01,
		ACTIVE02,
		PASSIVE02,
		MAX,
	};
}
