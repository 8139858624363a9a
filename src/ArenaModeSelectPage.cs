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

	public void OnClickMyInfo()
	{
	}

	public void OnClickBattleHistory()
	{
	}
}
