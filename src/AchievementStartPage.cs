/*
 * On enable, hands its popup controller and new-mark object to the popup manager singleton, once.
 */
using UnityEngine;

public class AchievementStartPage : MonoBehaviour {


	public AchievementPopupController_NGUI NGUIObject;
	public GameObject SomethingNewObject;

	void OnEnable () {

		if(ISingletonDontDestroy < AchievementPopupManager >.Instance != null) {
			// Only the first page enabled while the controller slot is empty registers;
			// SetNewObject then immediately recounts and toggles its mark.
			if(ISingletonDontDestroy < AchievementPopupManager >.Instance._AchvPopup_NGUI == null) {
				ISingletonDontDestroy < AchievementPopupManager >.Instance._AchvPopup_NGUI = NGUIObject;
				ISingletonDontDestroy < AchievementPopupManager >.Instance.SetNewObject(SomethingNewObject);
			}
		}
	}
}
