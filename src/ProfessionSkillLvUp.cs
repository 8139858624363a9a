/*---------------------------------------------------------
 * @file     ProfessionSkillLvUp.cs
 * @brief    전문기술 레벨업 
 * @date     2016. 3. 
 * @version  
 * ----------------------------------------------------------
 */

using UnityEngine;

/// <summary>
/// Flags a profession skill level-up that is waiting to be acted on.
/// </summary>
public class ProfessionSkillLvUp
{
	public bool		isReserve	= false;	// 전문기술 레벨업 예약 체크
}
