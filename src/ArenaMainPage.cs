/*
 * Plays the arena background music on loop each time the page is enabled, and sets the arena goods
 * group on the resource menu when a menu instance exists.
 */
using UnityEngine;

public class ArenaMainPage : RevertiblePage
{
	protected override void OnEnable()
	{
		base.OnEnable();
		SoundManager.Instance.PlayBGM("BGM_Arena", true);
	}

	public override void ResourceMenuShow()
	{
		if (ResourceMenu.Instance != null)
		{
			ResourceMenu.Instance.SetDisplayType(this, ResourceMenu.GoodsGroup.Arena);
		}
	}
}
