/*
 * Two buttons that each replay a fixed story cinematic, by storing its name and the Replay type in
 * StageManager and then showing the cinematic loading screen.
 */
using UnityEngine;

public class CinematicPage : RevertiblePage
{
	public void OnClickTest1()
	{
		StageManager.CinematicName = "Story_001";
		StageManager.CinematicType = CinematicType.Replay;
		ISingletonWithPrefab<LoadingScreen>.Instance.Show(LoadingType.Cinematic, true);
	}

	public void OnClickTest2()
	{
		StageManager.CinematicName = "Story_009";
		StageManager.CinematicType = CinematicType.Replay;
		ISingletonWithPrefab<LoadingScreen>.Instance.Show(LoadingType.Cinematic, true);
	}
}
