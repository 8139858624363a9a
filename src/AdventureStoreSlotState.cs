//! 모험섬 상점 슬롯 상태
public class AdventureStoreSlotState
{
	public enum ADVENTURE_STORE_SLOT_STATE
	{
        // 비어있는 슬롯
		EMPTY				= 0			,	

        // 잠긴 슬롯
		LOCK				= 1			,	

        // 매진 슬롯
        SOLD_OUT            = 2         ,

        // 해제된 슬롯
        UNLOCK              = 3         ,		

        /// <summary>
        /// Implicitly 4, one past the last slot state.
        /// </summary>
        MAX
    }
}
