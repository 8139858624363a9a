using UnityEngine;
using ClientNetwork;
using System;

#region client dungeon data

/// <summary>
/// 데미지 정보
/// </summary>
[System.Serializable]
public class NetworkDamage
{
	public int value;
	public BattleCoreDll.PublicCore_DamageFlag fontType;

	/// <summary>
	/// Kept separately from value for the damage of a one-shot hit.
	/// </summary>
	public int oneShotHitDamage;
}

/// <summary>
/// 이펙트 타입별 적용 정보
/// </summary>
[System.Serializable]
public class NetApplyFxInfo
{
	public int skillId;
	public int skillfxId;
	public float skillValue01;
	public float skillValue02;

	public int skillfxStack;
	public int skillfxRemainTurn;

	// 이펙트 적용 폰트를 출력할지 여부
	public bool showEffectFont = false;

}
#endregion
