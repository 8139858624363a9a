/*
 * Opens the arena info screen on one of three toggle tabs. A caller stores the wanted tab with
 * ReserveTabPage before the page is enabled. OnEnable then turns every toggle off, turns on the
 * reserved one (my info when None is reserved) and clears the reservation, so a later plain
 * re-open falls back to my info.
 */
using UnityEngine;

public enum ArenaInfoTab
{
	None,
	MyInfo,
	Ranking,
	ArenaRecord,
}

public class ArenaInfoPage : RevertiblePage
{
	public UIToggle myInfoTabPage;
	public UIToggle rankingTabPage;
	public UIToggle areanaRecordTabPage;

	private ArenaInfoTab reservedTabPage;

	protected override void OnEnable()
	{
		base.OnEnable();
		SetTab();
	}

	public override void ResourceMenuShow()
	{
		if (ResourceMenu.Instance != null)
		{
			ResourceMenu.Instance.SetDisplayType(this, ResourceMenu.GoodsGroup.Arena);
		}
	}

	public void ReserveTabPage(ArenaInfoTab _tab)
	{
		reservedTabPage = _tab;
	}
	
	private void SetTab()
	{
		myInfoTabPage.Set(false);
		rankingTabPage.Set(false);
		areanaRecordTabPage.Set(false);

		if (reservedTabPage == ArenaInfoTab.MyInfo || reservedTabPage == ArenaInfoTab.None)
		{
			myInfoTabPage.Set(true);
		}
		else if (reservedTabPage == ArenaInfoTab.Ranking)
		{
			rankingTabPage.Set(true);
		}
		else if (reservedTabPage == ArenaInfoTab.ArenaRecord)
		{
			areanaRecordTabPage.Set(true);
		}

		reservedTabPage = ArenaInfoTab.None;
	}
}
