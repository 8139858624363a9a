/*
 * Shows the supplied blur texture when the page opens, and on refresh also has the
 * AchievementManager on the same object refresh.
 */
using UnityEngine;

public class AchievementPage : RevertiblePage
{
	public UITexture blurTexture_;
	
	protected override void OnEnable()
	{
		base.OnEnable();	
	}
	
	void OnDisable ()
	{
	}
	
	public override void OnOpenPage(Texture blurTexture)
	{
		blurTexture_.mainTexture = blurTexture;
		gameObject.SetActive(true);
	}
	
	public override void RefreshAll()
	{
		base.RefreshAll();
		var messages = gameObject.GetComponent<AchievementManager>();
		messages.RefreshCall();
	}
}
