/// <summary>
/// Byte-packed stage reward record for native marshalling: stage id, gold, and two 20-slot uint
/// arrays for reward items and their counts.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
public struct StageRewardItemInfo
{
	public ushort m_usStageID;

	public uint m_ulStageGold;

	/// <summary>
	/// Both arrays must hold exactly 20 entries to marshal.
	/// </summary>
	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
	public uint[] m_ulStateRewardItem;

	[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 20)]
	public uint[] m_ulStateRewardItemCount;
}
