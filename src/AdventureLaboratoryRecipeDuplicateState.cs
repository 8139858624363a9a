using UnityEngine;

//! 연구실 레시피 중복 상태체크
public class AdventureLaboratoryRecipeDuplicateState
{
	public enum ADVENTURE_LABORATORY_RECIPE_DUPLICATE_STATE
	{
		NONE				 = 0,	// 초기값	

		DUPLICATED			=	1,	// 중복된
		GET_RECIPE			=   2,	// 레시피 얻기	
		// 이 앞에 값을 넣기
        MAX
    }
}
