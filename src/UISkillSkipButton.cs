/*
 * Toggle for faster skill camera playback, saved in PlayerPrefs under "OnSkillSkipSpeed" as 1 or
 * 0. Start caches the Toggle and hides the button. OnShowButton(true) restores the saved state,
 * syncs the on/off images and applies the speed to the current active unit's camera animation
 * controller. OnClick applies and saves the toggle's state.
 */
using UnityEngine;

public class UISkillSkipButton : MonoBehaviour 
{
	private UnityEngine.UI.Toggle uiToggle;
	
	public GameObject onImage;
	public GameObject offImage;
	
	void Start()
	{
		uiToggle = this.GetComponent<UnityEngine.UI.Toggle>();
		
		this.gameObject.SetActive(false);
	}
	
	public void OnShowButton(bool show)
	{
		if(show)
		{
			// If Start has not cached the toggle yet, showing returns early and the button stays
			// inactive.
			if( !uiToggle )
				return;
			
			// A missing key reads as 0, so the default is off.
			int _isOn = PlayerPrefs.GetInt("OnSkillSkipSpeed");
			
			if(_isOn != 0)
			{
				uiToggle.isOn = true;
			}
			else
			{
				uiToggle.isOn = false;
			}
			
			if(onImage && offImage)
			{
				onImage.SetActive(uiToggle.isOn);
				offImage.SetActive(!uiToggle.isOn);
			}
			
			BattleController.CurrentActiveUnit.model.GetCameraAnimationController().ChangeTimeScaleSpeed(uiToggle.isOn);
		}
		
		this.gameObject.SetActive(show);
	}
	
	public void OnClick()
	{
		BattleUI.Instance.UIClickCheck(); // 클릭 간격 확인
		// Applies the toggle's current state to the active unit's camera, then mirrors it in the
		// images and in PlayerPrefs.
		BattleController.CurrentActiveUnit.model.GetCameraAnimationController().ChangeTimeScaleSpeed(uiToggle.isOn);
		
		if(onImage && offImage)
		{
			onImage.SetActive(uiToggle.isOn);
			offImage.SetActive(!uiToggle.isOn);
		}

		if(uiToggle.isOn)
		{
			PlayerPrefs.SetInt("OnSkillSkipSpeed", 1);
		}
		else
		{
			PlayerPrefs.SetInt("OnSkillSkipSpeed", 0);
		}
	}
}
