//! 인벤토리 타입
public class InventoryType
{
	///////////////////////////////////////////////////////////
	///////////////////      EnumType      ////////////////////
	///////////////////////////////////////////////////////////
	public enum FLAG
	{
		// 최초
		NONE					= 0,		
		EQUIP_INVEN				= 1,
		MATERIAL_INVEN			= 2,
        /// <summary>
        /// MAX is implicitly 3, one past MATERIAL_INVEN; NONE at 0 is the default value.
        /// </summary>
        MAX
	}
}
