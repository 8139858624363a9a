/*
 * Holds the data shapes for battle results and the editable setup of a simulated hero.
 * NetworkSkillInfo, NetworkBattleDamage, NetworkParameterUpdate, NetworkBattleBuff and
 * NetworkBattleCC are plain containers filled field by field. The buff and CC classes add setters
 * that keep recv and isAttacker in step, and resolve a display name from a skill table chosen by
 * byFxAttr. BattleSimulatorCharacter is a ScriptableObject asset that stores a hero id, rank,
 * level, four skill indices and seven equipment slots, each with three random stat rolls.
 */
using UnityEngine;

/// <summary>
/// A struct, so the setters below change only the copy they are called on; a value read from a List
/// or held as a local copy must be stored back for the change to stick.
/// </summary>
public struct NetworkSkillInfo
{
    public ushort wSkillIndex;
    public byte byUseCount;
    public byte byCoolTurn;

    public void SetInfo(ushort _wSkillIndex, byte _byUseCount, byte _byCoolTurn)
    {
        wSkillIndex = _wSkillIndex;
        byUseCount = _byUseCount;
        byCoolTurn = _byCoolTurn;
    }

    public void SetUseCount(byte _useCount)
    {
        byUseCount = _useCount;
    }

    public void SetCoolTurn(byte _coolTurn)
    {
        byCoolTurn = _coolTurn;
    }
}

public class NetworkBattleDamage
{
    public byte byFxType;
    public ushort wFxIndex;
    public byte byDamageResultType;
    public byte byCriticalIs;
    public uint nHp;
    public int nDamage;
    public int nHeal;
    public int nDot;
    public uint nShield;
    public uint nShieldMax;
    public ushort wBeginTile;
    public ushort wEndTile;

    public int oneShotHitValue;
    public SKillHitProcess hitProcess;
}

public class NetworkParameterUpdate
{
    public byte byParameterType;
    public int nAdd;
    public int nResult;

    public SKillHitProcess hitProcess;
}

public class NetworkBattleBuff
{
    public ushort wFxIndex;
    public byte byBuffType;
    public ushort wRate;
    public ushort wFix;
    public byte byFxAttr;
    public byte byContinueTurn;

    public bool isAttacker;

    public bool recv;
    public string fxName;

    /// <summary>
    /// Marking an effect as received forces isAttacker to false, while passing false leaves
    /// isAttacker as it was, so right after SetRecv(true) the two flags cannot both be true.
    /// </summary>
    public void SetRecv(bool _recv)
    {
        this.recv = _recv;
        if (_recv == true)
            this.isAttacker = false;
    }

    public void SetContinueTurn(byte _continueTurn)
    {
        byContinueTurn = _continueTurn;
    }

    /// <summary>
    /// Looks up the display name by wFxIndex in the table matching byFxAttr: FX_ATTR_BUFF reads
    /// Skill_Buff and FX_ATTR_MONSTER_BUFF reads Skill_Buff_Monster. Any other attribute value
    /// leaves fxName untouched, which is null if it was never set.
    /// </summary>
    public void SetFxName()
    {
        EN_SERVER_COMMON.__FX_ATTR__ byNewFxAttr = (EN_SERVER_COMMON.__FX_ATTR__)this.byFxAttr;

        if (byNewFxAttr == EN_SERVER_COMMON.__FX_ATTR__.FX_ATTR_BUFF)
        {
            this.fxName = ClientTableDataBaseDefine.Skill_Buff.GetStringColumn(wFxIndex, FieldBuff.FIELD.NAME);
        }
        else if (byNewFxAttr == EN_SERVER_COMMON.__FX_ATTR__.FX_ATTR_MONSTER_BUFF)
        {
            this.fxName = ClientTableDataBaseDefine.Skill_Buff_Monster.GetStringColumn(wFxIndex, FieldBuffMonster.FIELD.NAME);
        }
    }
}
public class NetworkBattleCC
{
    public ushort wFxIndex;
    public byte byFxAttr;
    public byte byCCType;
    public ushort wValue1;
    public ushort wValue2;
    public ushort wValue3;
    public ushort wValue4;
    public byte byContinueTurn;

    public bool isAttacker;
    public bool recv;
    public string fxName;

    /// <summary>
    /// Same rule as the buff version: receiving clears isAttacker, and false keeps it.
    /// </summary>
    public void SetRecv(bool _recv)
    {
        this.recv = _recv;
        if (_recv == true)
            this.isAttacker = false;
    }

    public void SetContinueTurn(byte _continueTurn)
    {
        this.byContinueTurn = _continueTurn;
    }

    /// <summary>
    /// Picks Skill_CC for FX_ATTR_CC and Skill_CC_Monster for FX_ATTR_MONSTER_CC; any other
    /// attribute value leaves fxName unchanged.
    /// </summary>
    public void SetFxName()
    {
        EN_SERVER_COMMON.__FX_ATTR__ byNewFxAttr = (EN_SERVER_COMMON.__FX_ATTR__)this.byFxAttr;

        if (byNewFxAttr == EN_SERVER_COMMON.__FX_ATTR__.FX_ATTR_CC)
        {
            this.fxName = ClientTableDataBaseDefine.Skill_CC.GetStringColumn(wFxIndex, FieldCC.FIELD.NAME);
        }
        else if (byNewFxAttr == EN_SERVER_COMMON.__FX_ATTR__.FX_ATTR_MONSTER_CC)
        {
            this.fxName = ClientTableDataBaseDefine.Skill_CC_Monster.GetStringColumn(wFxIndex, FieldCCMonster.FIELD.NAME);
        }
    }
}

/// <summary>
/// Editable asset that describes one simulated hero; Unity serializes the public fields, so they
/// can be set in the inspector.
/// </summary>
public class BattleSimulatorCharacter : ScriptableObject
{
    public int HeroID = 0;

    /// <summary>
    /// Range limits only inspector editing; values assigned from code are not clamped by it.
    /// </summary>
    [Range(1,4)]
    public ushort StarRank = 1;

    [Range(1,255)]
    public uint Level = 1;

    /// <summary>
    /// Skill slot 1 defaults to index 1, while slots 2 to 4 default to 0.
    /// </summary>
    public ushort SkillIndex1 = 1;
    public ushort SkillIndex2 = 0;
    public ushort SkillIndex3 = 0;
    public ushort SkillIndex4 = 0;

    /// <summary>
    /// Each slot group pairs an equipment value and its level with three random stat rolls, where
    /// entry i of the type array goes with entry i of the value array.
    /// </summary>
    public ushort mainEquipSlots;
    public ushort mainEquipSlotLevel;
    public TypeUNITSTATUS.UNIT_STATUS[] mainEquipSlotRandomType = new TypeUNITSTATUS.UNIT_STATUS[3];
    public uint[] mainEquipquipSlotRandomValue = new uint[3];

    /// <summary>
    /// Slots 1 to 6 repeat the main slot's layout under numbered field names.
    /// </summary>
    public ushort equipSlots_1;
    public ushort equipSlotLevel_1;
    public TypeUNITSTATUS.UNIT_STATUS[] equipSlotRandomType_1 = new TypeUNITSTATUS.UNIT_STATUS[3];
    public uint[] equipSlotRandomValue_1 = new uint[3];

    public ushort equipSlots_2;
    public ushort equipSlotLevel_2;
    public TypeUNITSTATUS.UNIT_STATUS[] equipSlotRandomType_2 = new TypeUNITSTATUS.UNIT_STATUS[3];
    public uint[] equipSlotRandomValue_2 = new uint[3];

    public ushort equipSlots_3;
    public ushort equipSlotLevel_3;
    public TypeUNITSTATUS.UNIT_STATUS[] equipSlotRandomType_3 = new TypeUNITSTATUS.UNIT_STATUS[3];
    public uint[] equipSlotRandomValue_3 = new uint[3];

    public ushort equipSlots_4;
    public ushort equipSlotLevel_4;
    public TypeUNITSTATUS.UNIT_STATUS[] equipSlotRandomType_4 = new TypeUNITSTATUS.UNIT_STATUS[3];
    public uint[] equipSlotRandomValue_4 = new uint[3];

    public ushort equipSlots_5;
    public ushort equipSlotLevel_5;
    public TypeUNITSTATUS.UNIT_STATUS[] equipSlotRandomType_5 = new TypeUNITSTATUS.UNIT_STATUS[3];
    public uint[] equipSlotRandomValue_5 = new uint[3];

    public ushort equipSlots_6;
    public ushort equipSlotLevel_6;
    public TypeUNITSTATUS.UNIT_STATUS[] equipSlotRandomType_6 = new TypeUNITSTATUS.UNIT_STATUS[3];
    public uint[] equipSlotRandomValue_6 = new uint[3];
}
