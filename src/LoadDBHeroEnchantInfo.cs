/*
 * Hero enchant record laid out for marshalling: byte-packed, Unicode charset, with four ushort
 * arrays of seven inline entries each.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct LoadDBHeroEnchantInfo
{
	public ushort HeroID;

	public ushort SlotTabNumber;

	/// <summary>
	/// Each of these arrays must hold exactly 7 elements to marshal.
	/// </summary>
	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
	public ushort[] SlotEquip;

	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
	public ushort[] EnchantExp;

	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
	public ushort[] EnchantLevel;

	[MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
	public ushort[] MaxEnchantLevel;
}
