/*---------------------------------------------------------
 * @file     ProfessionSkill.cs
 * @brief    전문기술 클래스
 * @date     2016. 3. 
 * @version  
 * ----------------------------------------------------------
 */

using UnityEngine;

/// <summary>
/// Holds one profession skill: its database UID and the experience it has gained so far.
/// </summary>
public class ProfessionSkill
{
	public int		uniqueID = 0;	// 스킬 DB UID
	public ushort	exp	= 0;		// 스킬 경험치
}
