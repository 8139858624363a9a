/*
 * A popup page that passes every lifecycle call to LobbyPopup. The one change is that RefreshAll
 * deactivates the page's GameObject after the base refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreLawPopupPage : LobbyPopup
{
	protected override void OnDisable()
	{
		base.OnDisable();
	}

	public override void Hide()
	{
		base.Hide();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
	}

	public override void RefreshAll()
	{
		base.RefreshAll();
		base.gameObject.SetActive(false);
	}

	public override void OnOpen()
	{
		base.OnOpen();
	}

	public override void Show()
	{
		base.Show();
	}

	public override void OnClose()
	{
		base.OnClose();
	}
}
