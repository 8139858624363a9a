/*
 * Decodes an equip refusal as a 4-byte int reason, readable through GetHeroEquipmentSticking.
 */
using UnityEngine;

class RPPacketHeroEquipmentStickingNak:Packet
{
    /// <summary>
    /// Numbered 0 to 6 in declaration order, from None through NotLevel. The reason arrives as a
    /// plain int, so values outside this range pass through unchanged.
    /// </summary>
    public enum EHeroEquipmentStickingNak
    {
        eHeroEquipmentStickingNak_None,		// 이유를 알 수 없음
        eHeroEquipmentStickingNak_NotItem,	// 아이템 없음
        eHeroEquipmentStickingNak_NotItemCount,	// 아이템 부족
        eHeroEquipmentStickingNak_NotHeroID,	// 히어로 없음
        eHeroEquipmentStickingNak_Error,		// 장착실패
        eHeroEquipmentStickingNak_NotHeroState,		// State 문제
        eHeroEquipmentStickingNak_NotLevel,		// Level 제한
    }

    public RPPacketHeroEquipmentStickingNak():base(8)
	{
	}

    int m_iHeroEquipmentStickingNak;

    public void Set(int iHeroEquipmentSticking)
    {
        m_iHeroEquipmentStickingNak = iHeroEquipmentSticking;
    }

    public int GetHeroEquipmentSticking()
    {
        return m_iHeroEquipmentStickingNak;
    }

    public override bool ReadData(InputStream inputStream)
    {
        // Reads four bytes, matching the int field and, with the header, the 8 passed to the base.
        if (!inputStream.ReadInt(ref m_iHeroEquipmentStickingNak))
            return false;

        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
    }
}
