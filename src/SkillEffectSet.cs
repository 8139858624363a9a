using UnityEngine;

[System.Serializable]
public class SkillEffectSet {
	/// <summary>
	/// 그밖에 스킬에 따라 추가적으로 필요한 이펙트
	/// </summary>
	[Tooltip("그밖에 스킬에 따라 추가적으로 필요한 이펙트")]
	public UnitEffect[] additionalEffects;
	/// <summary>
	/// 스킬 발동시 나오는 이펙트(평타는 검광으로 사용)
	/// </summary>
	[Tooltip("스킬 발동시 나오는 이펙트(평타는 검광으로 사용)")]
	public UnitEffect[] startEffect;
	/// <summary>
	/// 발사 동작시 나오는 이펙트
	/// </summary>
	[Tooltip("발사 동작시 나오는 이펙트")]
	public UnitEffect[] shotEffect;
	/// <summary>
	/// 명중시 나오는 이펙트
	/// </summary>
	[Tooltip("명중시 나오는 이펙트")]
	public UnitEffect[] hitEffect;
	/// <summary>
	/// 발사체 이펙트
	/// </summary>
	[Tooltip("발사체 이펙트")]
	public UnitEffect[] projectileEffect;
}
