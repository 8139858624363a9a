/*
 * Tab page whose hero-management button opens the hero setting page.
 */
using UnityEngine;

public class ArenaRegisterJoinTabPage : BaseTabPage
{
	public void OnClickManagingHero()
	{
		UIPageManager.SetPage("HeroSettingPage");
	}
}
