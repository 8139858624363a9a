/*
 * Shows the player's own arena standing and up to five favourite heroes. Each enable copies tier,
 * score, rank, top percentage and win/loss counts from ArenaManager into labels. It then fills a
 * five-slot scroll list from the hero pick array, hiding each slot first and showing it again only
 * when that slot holds a hero.
 */
using UnityEngine;

public class ArenaMyInfoTabPage : BaseTabPage
{
	public UILabel tierLabel;
	public UILabel gradeLabel;
	public UILabel scoreLabel;
	public UILabel winLoseLabel;
	public UILabel percentageLabel;
	public UISprite leagueIcon;

	private DynamicScrollViewList dynamicScrollList;

	private void Awake()
	{
		dynamicScrollList = GetComponentInChildren<DynamicScrollViewList>();
	}

	private void OnEnable()
	{
		RefreshAll();
	}

	public override void RefreshAll()
	{
		base.RefreshAll();

		DisplayMyInfo();
		DisplayFavoriteHero();
	}

	private void DisplayMyInfo()
	{
		ArenaManager.GetTierSprite(ArenaManager.LeagueTier, ArenaManager.TierLevel, leagueIcon);

		scoreLabel.text = ArenaManager.Score.ToString();
		tierLabel.text = ArenaManager.GetTierString(ArenaManager.LeagueTier);
		var myRank = ArenaManager.LeagueRank.ToString();
		// F0 rounds to a whole number, so a top percentage of 12.6 shows as 13.
		var topPercentage = string.Format("{0:F0}", ArenaManager.GetTopPercent());
		gradeLabel.text = string.Format(Localization.Get("ArenaRanking"), myRank, topPercentage);

		var win = ArenaManager.Win;
		var lose = ArenaManager.Lose;
		var battleCount = win + lose;

		winLoseLabel.text = string.Format(Localization.Get("BattleRecord"), win.ToString(), lose.ToString());

		// With no games played the rate shows 100% and no division is done. For example, 7 wins
		// out of 10 games gives 70%.
		if (battleCount != 0)
		{
			var awinRate = GetWinsRate(win, battleCount);
			percentageLabel.text = string.Format("{0:F0}%", awinRate);
		}
		else
		{
			percentageLabel.text = "100%";
		}
	}

	private void DisplayFavoriteHero()
	{
		// The loop reads items[i] for every pick entry, so the pick array must be no longer than
		// the slot list.
		if (dynamicScrollList.items.Count == 0 && dynamicScrollList.itemCount != 5)
			dynamicScrollList.InitScrollList(5, 5);

		var heroPickInfoList = ArenaManager.GetHeroPickInfoList();
		for (int i = 0; i < heroPickInfoList.Length; ++i)
		{
			dynamicScrollList.items[i].SetActive(false);

			var favoriteHeroSlot = dynamicScrollList.items[i].GetComponent<ArenaFavoriteHeroSlot>();
			if (favoriteHeroSlot == null)
				continue;

			// A hero id of zero marks an empty pick, and its slot stays hidden.
			if (heroPickInfoList[i].m_iHeroID == 0)
				continue;

			int heroID = heroPickInfoList[i].m_iHeroID;
			int victoryCount = (int)heroPickInfoList[i].m_dwVictoryCount;
			// Defeats are total minus victories. For example, 10 games with 6 victories gives 4
			// defeats and a 60% rate.
			int defeatCount = (int)(heroPickInfoList[i].m_dwTotalCount - heroPickInfoList[i].m_dwVictoryCount);
			var victoryRate = GetWinsRate((int)heroPickInfoList[i].m_dwVictoryCount, (int)heroPickInfoList[i].m_dwTotalCount);
			var pickRate = heroPickInfoList[i].m_fPickRate;

			// A hero with no recorded games shows 100%, the same as the overall rate does.
			if (heroPickInfoList[i].m_dwTotalCount != 0)
			{
				favoriteHeroSlot.Set(i + 1, heroID, victoryCount, defeatCount, victoryRate);
			}
			else
			{
                favoriteHeroSlot.Set(i + 1, heroID, victoryCount, defeatCount, 100f);
			}

			dynamicScrollList.items[i].SetActive(true);
		}
	}

	private float GetWinsRate(int _win, int _total)
	{
		// Gives a percentage from 0 to 100 whenever _win is no greater than _total.
		return (((float)_win / (float)_total)) * 100f;
	}
}
