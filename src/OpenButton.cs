/*
 * Activates a target window on click unless that window is unassigned or already active in the
 * hierarchy. Before activating it, the button can set changeBlur on a DetailSelectPopup, and
 * afterwards it can register the window with LobbyPage as a previous page popup.
 */
using UnityEngine;

public class OpenButton : MonoBehaviour {

	public Transform ownerWindowPrefab;
	public bool prePopupSave = false;
	public DetailSelectPopup clearBlurPopup;
	
	void OnClick()
	{
		if(ownerWindowPrefab == null)
			return;

		if(ownerWindowPrefab.gameObject.activeInHierarchy == true)
			return;
		if (clearBlurPopup != null) {
			clearBlurPopup.changeBlur = true;
				
		}

		ownerWindowPrefab.gameObject.SetActive(true);
		if(prePopupSave == true) {
			LobbyPage.Instance.AddPrePagePopupWindow(ownerWindowPrefab.gameObject);
		}
	}
}
