/*
 * Waiting popup for arena matchmaking. While it is enabled, an elapsed-seconds label is rewritten
 * every 0.1 s from the time the popup opened. Disabling the popup stops the timer and sends a
 * matching cancel request.
 */
using UnityEngine;

public class ArenaMatchingPopup : LobbyPopup
{
	public UISprite matchingSprite;
	public UILabel timeLabel;
	private float startTime;

	protected override void OnEnable()
	{
		base.OnEnable();
		startTime = Time.time;
		InvokeRepeating("UpdateTime", 0f, 0.1f);

		matchingSprite.atlas = AtlasManager.Instance.GetAtlas(TypeATLAS.ATLAS.USER_PVP_DATA);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		CancelInvoke("UpdateTime");

		ArenaManager.SendMatchingCancelReq();
	}

	private void UpdateTime()
	{
		var diff = Time.time - startTime;
		// The cast to int truncates, so 2.9 s shows as 2.
		timeLabel.text = string.Format(Localization.Get("WaitTime"), ((int)diff).ToString());
	}

	public void OnClickCancel()
	{
		Hide();
		ArenaManager.SendMatchingCancelReq();
	}
}
