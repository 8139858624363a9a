/*
 * Builds the outgoing hero list request. Callers append heroes one at a time with
 * SetCharacterHeroInfo, which fills the next free slot of a fixed 100-entry table and bumps the
 * count. WriteData then serialises the header, the count and all 100 slots, and slots never filled
 * go out as zeros, so the body length never varies. The constructor's 4606 equals 4 header bytes,
 * 2 for the count and 100 records of 46 bytes.
 */
using UnityEngine;

class RPPacketCharacterHeroInfoReq:Packet
{
	public RPPacketCharacterHeroInfoReq():base(4606)
	{
		// Every slot needs its three arrays before SetCharacterHeroInfo copies into them or
		// WriteData reads them. Because of this, unfilled slots serialise as six zeros per array
		// instead of hitting a null array.
		for(ushort i = 0; i < 100; i++)
		{
			m_acCharacterHeroInfo[i].m_sSlotEquip		=	new ushort[6];
			m_acCharacterHeroInfo[i].m_sEnchantExp		=	new ushort[6];
			m_acCharacterHeroInfo[i].m_ucEnchantLevel	=	new byte[6];
		}
	}
	
	/// <summary>
	/// Wire record for the request; unlike the reply's record it has no mission or scenario fields.
	/// </summary>
	public struct CHARACTERHERO
	{
		public ushort	m_sHeroID		;
		public ushort	m_sRank			;
		public int		m_iLevel		;
		public int		m_iExperience	;
		public ushort	m_sStarRank		;
		public ushort	m_sState		;
		public ushort[]	m_sSlotEquip	;
		public ushort[]	m_sEnchantExp	;
		public byte[]	m_ucEnchantLevel;
	}
	
	    //캐릭터 정보 채우기 
	public void SetCharacterHeroInfo(ushort sHeroID
									,ushort sRank
									,int	iLevel
									,int	iExperience
									,ushort sStarRank
									,ushort	sState
									,ushort[] sSlotEquip
									,ushort[] sEnchantExp
									,byte[]	ucEnchantLevel)
	{
		// Writes into the slot at the current count, so the Nth call fills index N-1. A 101st call
		// on one instance indexes past the 100-entry array and throws IndexOutOfRangeException.
		// Each of the three input arrays needs at least six elements.
		m_acCharacterHeroInfo[m_sCharacterHeroInfoCount].m_sHeroID	  		= sHeroID;
		                                                		          	                      
		m_acCharacterHeroInfo[m_sCharacterHeroInfoCount].m_sRank	  		= sRank;
		                                                		          	                       
		m_acCharacterHeroInfo[m_sCharacterHeroInfoCount].m_iLevel	  		= iLevel;
		                                                		          	                       
		m_acCharacterHeroInfo[m_sCharacterHeroInfoCount].m_iExperience		= iExperience;
		                                                		          	                       
		m_acCharacterHeroInfo[m_sCharacterHeroInfoCount].m_sStarRank		= sStarRank;
		                                                		          	                       
		m_acCharacterHeroInfo[m_sCharacterHeroInfoCount].m_sState			= sState;

		// Copies element by element instead of storing the caller's arrays, so the caller may
		// reuse or change its arrays after the call without altering this packet.
		for(ushort Index1 = 0; Index1 < 6; Index1++ )
		{
		                                                 		          	                      
			m_acCharacterHeroInfo[m_sCharacterHeroInfoCount].m_sSlotEquip[Index1]		= sSlotEquip[Index1];
		}

		for(ushort Index2 = 0; Index2 < 6; Index2++ )
		{
		                                                 		          	                      
			m_acCharacterHeroInfo[m_sCharacterHeroInfoCount].m_sEnchantExp[Index2]		= sEnchantExp[Index2];
		}

		for(ushort Index3 = 0; Index3 < 6; Index3++ )
		{
		                                                 		          	                      
			m_acCharacterHeroInfo[m_sCharacterHeroInfoCount].m_ucEnchantLevel[Index3]		= ucEnchantLevel[Index3];
		}

		// Advancing the count last keeps it equal to the number of filled slots, which is also the
		// value WriteData sends.
		m_sCharacterHeroInfoCount++;
	}

    ushort m_sCharacterHeroInfoCount;
	/// <summary>
	/// Bound for WriteData's loop; it matches the 100-entry array and the constructor's
	/// preallocation.
	/// </summary>
	int g_iMaxCharacterHeroInfoCont = 100;
	CHARACTERHERO[] m_acCharacterHeroInfo = new CHARACTERHERO[100];

    public ushort GetCharacterHeroInfoCount()
    {
        return m_sCharacterHeroInfoCount;
    }

    /// <summary>
    /// Hands back a struct copy whose array fields share this packet's arrays, so writes through
    /// them change what WriteData sends.
    /// </summary>
    public CHARACTERHERO GetCharacterHeroInfo(ushort sCharacterHeroInfoCount)
    {
        return m_acCharacterHeroInfo[sCharacterHeroInfoCount];
    }

    public override bool ReadData(InputStream inputStream)
    {
        // Not Use this Packet
        return true;
    }

    public override void WriteData(OutputStream outputStream)
    {
        // The size and operation words come from the Packet base and are followed by the count of
        // filled slots.
        outputStream.WriteUInt16(packetSize);
        outputStream.WriteUInt16(packetOperation);
        outputStream.WriteUInt16(m_sCharacterHeroInfoCount);

        // Serialises every slot up to the maximum, not just the counted ones, as 2+2+4+4+2+2 bytes
        // followed by the three arrays.
        for(int i = 0; i < g_iMaxCharacterHeroInfoCont; i++)
        {
            outputStream.WriteUInt16(m_acCharacterHeroInfo[i].m_sHeroID);
            outputStream.WriteUInt16(m_acCharacterHeroInfo[i].m_sRank);
            outputStream.WriteInt(m_acCharacterHeroInfo[i].m_iLevel);
            outputStream.WriteInt(m_acCharacterHeroInfo[i].m_iExperience);
            outputStream.WriteUInt16(m_acCharacterHeroInfo[i].m_sStarRank);
            outputStream.WriteUInt16(m_acCharacterHeroInfo[i].m_sState);

            for(ushort j = 0; j < 6; j++)
            {
                outputStream.WriteUInt16(m_acCharacterHeroInfo[i].m_sSlotEquip[j]);
            }

            for(ushort j2 = 0; j2 < 6; j2++)
            {
                outputStream.WriteUInt16(m_acCharacterHeroInfo[i].m_sEnchantExp[j2]);
            }

            // Enchant levels are written as single bytes, giving 46 bytes per hero, as the reply
            // reads them.
            for(ushort j3 = 0; j3 < 6; j3++)
            {
                outputStream.WriteByte(m_acCharacterHeroInfo[i].m_ucEnchantLevel[j3]);
            }
        }
    }
}
