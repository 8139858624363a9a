/*
 * Holds a skill button's rank and exp labels, exp gauge and lock sprite.
 */
using UnityEngine;

public class ProfessionSkillButton : RevertibleButton
{
	public UILabel rankLabel;
	public UILabel expLabel;
	public UISprite expGauge;
	
	public UISprite lockSprite;
	
	void OnEnable()
	{
	}
}
