//! 모험섬 대장간에서 Making type
public class AdventureMakingType
{
	public enum FLAG
	{
		/// <summary>
		/// Zero marks an invalid making type.
		/// </summary>
		ERROR_TYPE	= 0,
		SMELTING	= 1,
		MELTING		= 2,
        MAX
	}
}
