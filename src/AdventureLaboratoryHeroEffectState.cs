using UnityEngine;

//! 연구실 영웅 효과 상태
public class AdventureLaboratoryHeroEffectState
{
	public enum ADVENTURE_LABORATORY_HERO_EFFECT
	{
		NONE				 = 0,			
		TIME_REDUCE		 = 1,		// 시간 단축
		EXP_INCREASE	 = 2,		// 경험치 증가
		IMMEDIATELY_GARNET_REDUCE	=	3,	// 즉시 완료 가넷 감소
		LAB_COST_REDUCE  =   4,     // 연구 비용 감소
        /// <summary>
        /// Implicitly 5, one past the last effect.
        /// </summary>
        MAX
    }
}
