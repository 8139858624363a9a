using System.Runtime.InteropServices;

// The account's records as the server keeps them (one row of its database each). Those read
// from packets are parsed field by field in declaration order.

/// <summary>
/// The account's character row.
/// </summary>
public struct LoadDBChar
{
}

/// <summary>
/// The keys the account holds: the stage key count.
/// </summary>
public struct LoadDBKeyItemInfo
{
	public int m_iStageKey;
}

/// <summary>
/// One tutorial step of the account and whether it is done.
/// </summary>
public struct LoadDBTutorialInfo
{
	public ushort m_wTutorialUID;
	public byte m_byIsComplete;
}

/// <summary>
/// One adventurer quest of the account: its database id, its quest table id, when it last
/// changed and whether it is complete.
/// </summary>
public struct LoadDBQuest
{
	public long m_i64UniqueID;
	public uint m_dwQuestUID;
	public TimeRecord m_stUpdateTime;
	public byte m_byIsComplete;
}

/// <summary>
/// The account's adventure dungeon progress: the highest abyss ruins floor cleared.
/// </summary>
public struct LoadDBADventureDungeonInfo
{
	public ushort m_usAbyssRuinsStageFloor;
}

/// <summary>
/// One cleared scenario stage: its Stage_Info UID, the stars achieved and the entry and reset
/// counts of the day.
/// </summary>
public struct LoadDBScenarioStageClearInfo
{
	public int m_iStageUniqueID;
	public byte m_ucAchiveCount;
	public byte m_ucEnterCount;
	public byte m_ucResetCount;
}

/// <summary>
/// A hero's 20 stat values, indexed by TypeUNITSTATUS.UNIT_STATUS.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1)]
public struct LoadDBHeroStatInfo
{
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
	public float[] fStat;
}

/// <summary>
/// A store item bought for a period: its Store UID.
/// </summary>
public struct LoadDBStoreBuyTimeItemInfo
{
	public ushort m_usStoreUID;
}

/// <summary>
/// One laboratory research slot: its number, its state (4 researching, 5 complete), the hero
/// and skill researched and when the research ends.
/// </summary>
public class LoadAdventureLaboratoryInfo
{
	public ushort m_wSlotNumber;
	public byte m_bySlotState;
	public ushort m_wHeroID;
	public uint m_dwSkillUID;
	public TimeRecord m_trLaboratorEndTime;
}
