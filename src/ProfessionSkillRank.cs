/*
 * Holds the labels and sprites for one skill rank row.
 */
using UnityEngine;

public class ProfessionSkillRank : MonoBehaviour
{
	public UILabel nameLabel;
	public UISprite rankSprite;
	public UISprite expGaugeSprite;
}
