/*
 * Toggles battle auto mode and stores the choice in PlayerPrefs under "AutoBattle" as 1 or 0. It
 * swaps the on and off images and shows a toggle effect. fxRender remembers whether the effect was
 * last requested, so CheckRenderButtonFX can hide it temporarily and restore it later.
 */
using UnityEngine;

public class UIAutoModeButton : MonoBehaviour
{
	public GameObject onImage;
	public GameObject offImage;
	public GameObject fxToggleOn;
	private bool fxRender = false;

	/// <summary>
	/// Shared by every instance and set only in Init.
	/// </summary>
	static bool currentAutoState = false;
	public static bool CurrentAutoState{get{return currentAutoState;}}

	public void ShowToggleFX(bool _show)
	{
		if (fxToggleOn) {
			fxToggleOn.SetActive (_show);
			fxRender = _show;
		}
	}

	public void CheckRenderButtonFX(bool _show)
	{
		if (fxToggleOn) {
			if (_show) {
				// Showing again restores the effect only if it was on before it was hidden.
				if (fxRender) {
					fxToggleOn.SetActive (true);
				}
			} else {
				fxToggleOn.SetActive (false);
			}
		}
	}

	public void ChangeToggleImage(bool _enableState)
	{
		if (onImage && offImage) {
			ShowToggleFX (_enableState);
            onImage.SetActive(_enableState);
            offImage.SetActive(!_enableState);
        }
	}

    public void OnClickChangeButtonState()
	{
		// Clicks outside the Battle phase change nothing.
		if(BattleController.Phase != BattlePhase.Battle){
			return;
		}

		BattleController.autoMode = !BattleController.autoMode;
        PlayerPrefs.SetInt("AutoBattle", (BattleController.autoMode ? 1 : 0));

        BattleUI.Instance.UIClickCheck();
        ChangeToggleImage(BattleController.autoMode);
		// When auto control is already running, or when the turn is not on, only the setting
		// changes.
		if (BattleController.onAuto)
			return;

		if (BattleController.TurnState != BattleTurnState.TurnOn)
			return;

		// If the player's own unit is waiting for input and not acting, CheckAutoMode is called so
		// the new setting takes over the current turn at once.
		if (BattleController.CurrentActiveUnit && BattleController.CurrentActiveUnit.myUnit && !BattleController.CurrentActiveUnit.IsAction)
		{
			BattleController.CheckAutoMode();
		}
	}

	public void Init()
	{
		currentAutoState = false;
		// The prefab reference is replaced by its instantiated clone, which is parented here at z
		// 1 and scale 38.
		fxToggleOn = SafeInstantiater.Instance.SafeInstantiate(fxToggleOn,SafeInstantiater.InstantiateType.Effect) as GameObject;
		if(fxToggleOn)
		{
			fxToggleOn.transform.SetParent(this.transform);
			fxToggleOn.transform.localPosition = new Vector3(0,0,1);
			fxToggleOn.transform.localScale = new Vector3(38.0f, 38.0f, 1.0f);
		}
		// GetInt returns 0 when the key has never been saved, so auto mode starts off.
		int value = PlayerPrefs.GetInt("AutoBattle");
		BattleController.autoMode = value == 0 ? false : true;

		currentAutoState = BattleController.autoMode;
		ChangeToggleImage(BattleController.autoMode);
	}

	void Start()
	{
			Init();
	}

	public bool GetEffectObject(Object obj, string abName)
	{
		return true;
	}
}
