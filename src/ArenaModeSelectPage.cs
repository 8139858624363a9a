using UnityEngine;

/// <summary>
/// Mode select page. Opening it empties both arena decks.
/// </summary>
public class ArenaModeSelectPage : RevertiblePage
{
	protected override void OnEnable()
	{
		base.OnEnable();

		// Clears the player's arena deck and the opponent's arena deck, so that no old selection
		// carries over.
		UnitDeckManager.ClearDeck(EN_SERVER_COMMON.__DECK__.DECK_ARENA_PLAYER);
		UnitDeckManager.ClearDeck(EN_SERVER_COMMON.__DECK__.DECK_ARENAOTHER_PLAYER);
	}

	public override void ResourceMenuShow()
	{
		if (ResourceMenu.Instance != null)
		{
			ResourceMenu.Instance.SetDisplayType(this, ResourceMenu.GoodsGroup.Arena);
		}
	}

	/// <summary>
	/// Opens my info and asks for the season info (190), as the ranking battle page does; the tab shows
	/// it when it comes.
	/// </summary>
	public void OnClickMyInfo()
	{
		OpenInfoPage(ArenaInfoTab.MyInfo);
		if (ClientGlobalDefine.clientOnly == false)
			ArenaManager.SendSeasonInfoReq();
	}

	/// <summary>
	/// Opens the battle history and asks for the records (198), as the ranking popup's record tab does;
	/// the tab shows them when they come.
	/// </summary>
	public void OnClickBattleHistory()
	{
		OpenInfoPage(ArenaInfoTab.ArenaRecord);
		if (ClientGlobalDefine.clientOnly == false)
			ArenaManager.SendRecordInfoReq();
	}

	/// <summary>
	/// Opens the info page on the given tab; the tab is reserved before the page is enabled.
	/// </summary>
	private void OpenInfoPage(ArenaInfoTab _tab)
	{
		GameObject page = UIPageManager.GetPage("ArenaInfoPage", "UI_Page");
		if (page == null)
			return;

		page.GetComponent<ArenaInfoPage>().ReserveTabPage(_tab);
		UIPageManager.SetPage("ArenaInfoPage");
	}
}
