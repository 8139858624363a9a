/*
 * Lobby popup whose enable and disable overrides do nothing.
 */
using UnityEngine;

public class AchievementSelectPopup : LobbyPopup {
	
	protected override void OnEnable() {
	}

	protected override void OnDisable() {	
	}
}
