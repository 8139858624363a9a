/*
 * Details of one damage hit: attacker, skill flag and amount.
 */
using UnityEngine;

public struct DamageInfo
{
	public UnitBase attacker { get; set; } // Damaged by
	public bool isSkill { get; set; }
	public float damageValue { get; set; }
}
