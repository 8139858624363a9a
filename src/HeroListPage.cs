using UnityEngine;

/// <summary>
/// The hero inventory that the lobby's and the equipment menu's inventory buttons open: the owned
/// heroes in the hero list, sorted by the default hero order each time the page opens.
/// </summary>
public class HeroListPage : RevertiblePage
{
	public HeroScrollHandler heroHandler_;
	public HeroListSort sortButton;

	public override void OnOpenPage(Texture blurTexture)
	{
		gameObject.SetActive(true);
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		sortButton.OnSoringReSet(AcquiredUnitList.Condition.NONE, false);
		heroHandler_.Init();
	}
}
