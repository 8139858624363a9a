// Stand-in for the Google Play game services plug-in (GooglePlayManager): there is no Google Play here,
// so the leaderboard screen is not shown; the request is only written to the log.
using UnityEngine;

public class GooglePlayManager
{
	public enum GPGBoardSortOrder
	{
		HighToLow
	}

	static GooglePlayManager instance;

	public static GooglePlayManager getInstance()
	{
		if (instance == null) instance = new GooglePlayManager();
		return instance;
	}

	public void showGooglePlayServiceBoard(GPGBoardSortOrder sortOrder, string boardId)
	{
		Debug.Log("GooglePlayManager: leaderboard " + boardId + " (" + sortOrder + ") is not shown by the stand-in");
	}
}
