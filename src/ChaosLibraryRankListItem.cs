/*
 * Fills one rank row with the rank number and character name; profileIcon is not set.
 */
using UnityEngine;

public class ChaosLibraryRankListItem : MonoBehaviour
{
	public UILabel		rankLabel;
	public UITexture	profileIcon;
	public UILabel		nameLabel;


	public void Set(int _ranking, PVPRankInfo _rankInfo)
	{
		rankLabel.text = _ranking.ToString();
		nameLabel.text = _rankInfo.szCharName;
	}
}
