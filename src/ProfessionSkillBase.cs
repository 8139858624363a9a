/*
 * Redraws the page through RefreshAll each time it is enabled, after the base enable step.
 */
using UnityEngine;

public class ProfessionSkillBase : RevertiblePage
{
	public UILabel rankLabel;
	public UILabel expLabel;
	public UISprite expGauge;
	
	protected override void OnEnable()
	{
		base.OnEnable();
		RefreshAll();
	}
	
	public override void RefreshAll()
	{
		base.RefreshAll();
	}
}
