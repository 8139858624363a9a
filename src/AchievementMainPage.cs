/*
 * Lobby page that opens the achievement page on a chosen tab, or activates an attendance object.
 * Each achievement button activates the page it is given, sets its AchievementManager's tab state
 * and then calls CallAchievementPage.
 */
using UnityEngine;

public class AchievementMainPage : RevertiblePage
{
	// The lobby's button opens this page through OnOpenPage, which BasePage leaves empty.
	public override void OnOpenPage(Texture blurTexture)
	{
		gameObject.SetActive(true);
	}

    public void OnClickAchievementButton(GameObject openPage)
    {
        AchievementPage achievementPage = openPage.GetComponent<AchievementPage>();
        if (achievementPage == null)
            return;
        achievementPage.gameObject.SetActive(true);
        achievementPage.gameObject.GetComponent<AchievementManager>()._MyPageState = TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.ACHIEVEMENT_TAP_1;

        achievementPage.gameObject.GetComponent<AchievementManager>().CallAchievementPage();
    }

	/// <summary>
	/// The default handler runs first, so CallAchievementPage is called twice: once for tab 1, then
	/// again for tab 5.
	/// </summary>
	public void OnClickAchievement_MissionButton(GameObject openPage)
	{
		OnClickAchievementButton(openPage);
		AchievementPage achievementPage = openPage.GetComponent<AchievementPage>();
		if (achievementPage == null)
			return;
		achievementPage.gameObject.SetActive(true);
		achievementPage.gameObject.GetComponent<AchievementManager>()._MyPageState = TypeACHIEVEMENTTAP.ACHIEVEMENT_TAP.ACHIEVEMENT_TAP_5;

		achievementPage.gameObject.GetComponent<AchievementManager>().CallAchievementPage();
	}

	/// <summary>
	/// Only activates the given object.
	/// </summary>
	public void OnClickAttendButton(GameObject openPage)
	{
		openPage.SetActive(true);
	}
}
