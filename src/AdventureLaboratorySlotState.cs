using UnityEngine;

//! 연구실 슬롯 상태
public class AdventureLaboratorySlotState
{
	public enum ADVENTURE_LABORATORY_SLOT_STATE
	{
        // 비어있는 슬롯
        EMPTY				 = 0,

        // 잠긴 슬롯
        LOCK                 = 1,

        // 사용은 가능하나 연구가 아닌 상태
        SLOT_USABLE			 = 2,	

		// 슬롯은 사용가능하고 연구 대기 상태
        OPEN				 = 3,			

        // 슬롯은 사용가능하고 연구 진행 중
        PROGRESSING          = 4, 

        /// <summary>
        /// Research has finished.
        /// </summary>
        COMPLETE			 = 5,			

        /// <summary>
        /// Implicitly 6, one past COMPLETE.
        /// </summary>
        MAX
    }
}
