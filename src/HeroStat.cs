/*
 * Holds one hero's stat block as twenty-nine unsigned 16-bit fields, each limited to 0 through
 * 65535. Set copies another block into this one field by field. Nothing in the struct checks or
 * derives a value, so each number keeps whatever meaning the caller gives it.
 */
using UnityEngine;

/// <summary>
/// Being a value type, a HeroStat that is assigned to a variable or passed by value is copied
/// whole, so a change made through one copy never reaches another.
/// </summary>
public struct HeroStat
{
    public ushort m_sStrength;
    public ushort m_sDexterity;
    public ushort m_sConstitution;
    public ushort m_sIntelligence;
    public ushort m_sWisdom;
    public ushort m_sPhysicalAttack;
    public ushort m_sMagicAttack;
    public ushort m_sPhysicalDefence;
    public ushort m_sMagicDefence;
    public ushort m_sMaxHP;
    public ushort m_sCritical;
    public ushort m_sCriticalDmgUp;
    public ushort m_sActionSpeed;
    public ushort m_sPhysicalResist;
    public ushort m_sMagicResist;
    public ushort m_sDodge;
    public ushort m_sVamp;
    public ushort m_sBlock;
    public ushort m_sBlockDmgDown;
    public ushort m_sCounter;
    public ushort m_sPhysicalPenetrate;
    public ushort m_sMagicPenetrate;
    public ushort m_sPhysicalPenetration;
    public ushort m_sMagicPenetration;
    public ushort m_sHpregenStage;
    public ushort m_sHpregenTurn;
    public ushort m_sJump;
    public ushort m_sAttackRange;
    public ushort m_sMoveRange;

    /// <summary>
    /// Overwrites every field of this instance with the matching field of acHeroStat, which itself
    /// arrives as a copy. If Set is called on a struct taken from a property or another copy, the
    /// change lands on that temporary and the stored original keeps its old values. A field added
    /// to the struct must also be added here, or Set leaves it holding its previous value.
    /// </summary>
    public void Set(HeroStat acHeroStat)
    {
        m_sStrength               = acHeroStat.m_sStrength;
        m_sDexterity              = acHeroStat.m_sDexterity;
        m_sConstitution           = acHeroStat.m_sConstitution;
        m_sIntelligence           = acHeroStat.m_sIntelligence;
        m_sWisdom                 = acHeroStat.m_sWisdom;
        m_sPhysicalAttack         = acHeroStat.m_sPhysicalAttack;
        m_sMagicAttack            = acHeroStat.m_sMagicAttack;
        m_sPhysicalDefence        = acHeroStat.m_sPhysicalDefence;
        m_sMagicDefence           = acHeroStat.m_sMagicDefence;
        m_sMaxHP                  = acHeroStat.m_sMaxHP;
        m_sCritical               = acHeroStat.m_sCritical;
        m_sCriticalDmgUp          = acHeroStat.m_sCriticalDmgUp;
        m_sActionSpeed            = acHeroStat.m_sActionSpeed;
        m_sPhysicalResist         = acHeroStat.m_sPhysicalResist;
        m_sMagicResist            = acHeroStat.m_sMagicResist;
        m_sDodge                  = acHeroStat.m_sDodge;
        m_sVamp                   = acHeroStat.m_sVamp;
        m_sBlock                  = acHeroStat.m_sBlock;
        m_sBlockDmgDown           = acHeroStat.m_sBlockDmgDown;
        m_sCounter                = acHeroStat.m_sCounter;
        m_sPhysicalPenetrate      = acHeroStat.m_sPhysicalPenetrate;
        m_sMagicPenetrate         = acHeroStat.m_sMagicPenetrate;
        m_sPhysicalPenetration    = acHeroStat.m_sPhysicalPenetration;
        m_sMagicPenetration       = acHeroStat.m_sMagicPenetration;
        m_sHpregenStage           = acHeroStat.m_sHpregenStage;
        m_sHpregenTurn            = acHeroStat.m_sHpregenTurn;
        m_sJump                   = acHeroStat.m_sJump;
        m_sAttackRange            = acHeroStat.m_sAttackRange;
        m_sMoveRange              = acHeroStat.m_sMoveRange;
    }
}
