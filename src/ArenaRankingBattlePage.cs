/*
 * Arena ranking-battle page that shows the player's tier icon, tier, tier level, rank, score, best
 * score and win/loss record, and starts matchmaking. On enable it loads the PVP atlas if it is not
 * yet loaded. It then does one of three things: restarts matching when ArenaManager has a restart
 * reserved, requests season info when not in client-only mode, or refreshes directly in
 * client-only mode. Buttons open the store and the reward, hero statistics and ranking popups,
 * request the season reward and start matching. In client-only mode, matching is a one-second
 * dialog followed by the hero select page.
 */
using UnityEngine;
using System.Collections;
using System;

public class ArenaRankingBattlePage : RevertiblePage
{
	public ArenaFavoriteHeroPopup favoriteHeroPopup;
	public ArenaTierRewardPopup tierRewardPopup;
	public ArenaRankingPopup rankingPopup;

	public UILabel tierLabel;
	public UILabel tierLevelLabel;
	public UILabel rankingLabel;
	public UILabel scoreLabel;
	public UILabel topScoreLabel;
	public UILabel leftTimeLabel;
	public UILabel winLoseLabel;
	public UISprite leagueIcon;
	public UIProgressBar timeProgressBar;

	/// <summary>
	/// Static reference set in Awake to the most recently awoken page.
	/// </summary>
	public static ArenaRankingBattlePage Instance = null;
	public HelpPopupManager HelpManager;

	private void Start()
	{
		ArenaManager.IsReserveRestart = false;
	}

	protected override void Awake()
	{
		base.Awake();
		Instance = this;
	}

	protected override void OnEnable()
	{
		// The load takes a callback, and the callback sets the tier icon once the atlas object
		// arrives.
		if (AtlasManager.Instance.GetAtlas(TypeATLAS.ATLAS.USER_PVP_DATA) == null)
		{
			AtlasManager.Instance.LoadAtlas(TypeATLAS.ATLAS.USER_PVP_DATA, ABLoadingType.Atlas, LoadAtlasCallBack);
		}

		base.OnEnable();

		// A reserved restart skips the season info request and goes straight to matching.
		// OnClickStartMatchingButton clears the flag.
		if (ArenaManager.IsReserveRestart)
		{
			OnClickStartMatchingButton();
		}
		else if (ClientGlobalDefine.clientOnly == false)
		{
			ArenaManager.SendSeasonInfoReq();
		}
		else
		{
			RefreshAll();
		}
	}

	public bool LoadAtlasCallBack(UnityEngine.Object obj, int tdbId)
	{
		// Unity's overloaded equality treats a destroyed page as null, so a callback that arrives
		// after destruction does nothing and returns false.
		if (this == null)
			return false;

		if (obj == null)
			return false;

		ArenaManager.GetTierSprite(ArenaManager.LeagueTier, ArenaManager.TierLevel, leagueIcon);

		return true;
	}

	public override void ResourceMenuShow()
	{
		if (ResourceMenu.Instance != null)
		{
			ResourceMenu.Instance.SetDisplayType(this, ResourceMenu.GoodsGroup.Arena);
		}
	}

	private float GetWinsRate(int _win, int _total)
	{
		return ((float)_win / (float)_total) * 100f;
	}

	public override void RefreshAll()
	{
		base.RefreshAll();

		DisplayMyInfo();
	}

	private void DisplayMyInfo()
	{
		ArenaManager.GetTierSprite(ArenaManager.LeagueTier, ArenaManager.TierLevel, leagueIcon);

		// A score of zero is shown as a dash, and so is a best score of zero.
		if (ArenaManager.Score == 0)
			scoreLabel.text = "-";
		else
			scoreLabel.text = ArenaManager.Score.ToString();

		if (ArenaManager.TopScore == 0)
			topScoreLabel.text = "-";
		else
			topScoreLabel.text = ArenaManager.TopScore.ToString();

		tierLabel.text = ArenaManager.GetTierString(ArenaManager.LeagueTier);
		tierLevelLabel.text = ArenaManager.TierLevel.ToString();
		rankingLabel.text = ArenaManager.LeagueRank.ToString();

		var wins = ArenaManager.Win;
		var loses = ArenaManager.Lose;
		var total = wins + loses;

		winLoseLabel.text = string.Format(Localization.Get("BattleRecord"), wins.ToString(), loses.ToString());

		if (total != 0)
		{
			var percentage = GetWinsRate(wins, total);
		}
		else
		{
		}
	}

	public void OnClickStore()
	{
		StorePageManager.Instance.OpenStore(TypeSTORETAB.STORE_TAB.ARENA);
	}

	public void OnClickRewardList()
	{
		if (tierRewardPopup != null)
		{
			tierRewardPopup.gameObject.SetActive(true);
		}
	}

	public void OnClickHeroStastics()
	{
		if (favoriteHeroPopup != null)
		{
			favoriteHeroPopup.gameObject.SetActive(true);
		}
	}

	public void OnClickRanking()
	{
		if (rankingPopup != null)
		{
			rankingPopup.gameObject.SetActive(true);
		}
	}

	public void OnClickReceiveReward()
	{
		ArenaManager.SendSeasonRewardReq();
	}

	/// <summary>
	/// Clearing the flag first keeps the next enable from starting matching again.
	/// </summary>
	public void OnClickStartMatchingButton()
	{
		ArenaManager.IsReserveRestart = false;

		if (ClientGlobalDefine.clientOnly)
		{
			StartCoroutine(TestMatching());
		}
		else
		{
			ArenaManager.SendMatchingReq();
		}
	}

	/// <summary>
	/// Switches to the hero select page and closes the matching dialog.
	/// </summary>
	private void GoToHeroSelectPage()
	{
		UIPageManager.SetPage("ArenaHeroSelectPage");

		Main.Instance.HidePopupDialog();
	}

	/// <summary>
	/// Cancel handler of the client-only matching dialog; it hides the wait indicator.
	/// </summary>
	private void OnClickCloseButton()
	{
		Main.Instance.HideWait();
	}

	/// <summary>
	/// Client-only matching shows a cancellable notice, waits one second, then sets IsFirstSelect
	/// and moves to hero select.
	/// </summary>
	private IEnumerator TestMatching()
	{
		Main.Instance.PopupDialogDefault(
			PopupDialog.Type.CancelButton,
			Localization.Get("Notice"),
			Localization.Get("msg_FindingMatchingUser"),
			OnClickCloseButton,
			Localization.Get("Cancel"));

		yield return new WaitForSeconds(1f);

		ArenaManager.IsFirstSelect = true;
		GoToHeroSelectPage();
	}

	public void OnTouchHelpButton()
	{
		HelpManager.InitDescTab(TypeHELP.HELP.GUIDE_ARENA_RANK);
	}
}
