/*
 * Drives a double-speed toggle whose state is saved under the "DoubleSpeed" player pref. Start
 * spawns the toggle effect and parents it to the button, then reads the pref and makes the toggle,
 * the effect and the on/off image sets match it. OnClick copies the toggle state into
 * BattleController.doubleSpeedMode, refreshes the effect and images, saves the pref as 1 or 0, and
 * then calls UpdateDoubleSpeedMode. fxRender remembers whether the effect should be shown, so
 * CheckRenderButtonFX can hide it for a while and restore it later.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGameSpeedButton : MonoBehaviour
{
    private Toggle uiToggle;
		
    public GameObject onImage;
    public GameObject offImage;
    public GameObject[] onImages;
    public GameObject[] offImages;

    public GameObject fxToggleOn;

    /// <summary>
    /// Set only by ShowToggleFX and only when the effect exists; CheckRenderButtonFX reads it but
    /// never changes it.
    /// </summary>
    bool fxRender = false;

    public void ShowToggleFX(bool _show)
    {
        if (fxToggleOn)
        {
            fxToggleOn.SetActive(_show);
            fxRender = _show;
        }
    }

    /// <summary>
    /// Passing true turns the effect back on only if the last ShowToggleFX call left it on. Passing
    /// false always hides it.
    /// </summary>
    public void CheckRenderButtonFX(bool _show)
    {
        if (fxToggleOn)
        {
            if (_show)
            {
                if (fxRender)
                {
                    fxToggleOn.SetActive(true);
                }
            }
            else
            {
                fxToggleOn.SetActive(false);
            }
        }
    }

    public void SetToggle(bool _enable)
    {
        if( uiToggle )
        {
            uiToggle.isOn = _enable;
        }
    }

	void Start()
	{
        uiToggle = GetComponent<Toggle>();

        // GetInt returns 0 when the key has never been saved, so the first run starts at normal
        // speed.
        int doubleSpeedValue = PlayerPrefs.GetInt("DoubleSpeed");

        // The field now holds the spawned instance rather than the prefab, so every later
        // SetActive call acts on that instance.
        fxToggleOn = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(fxToggleOn, SafeInstantiater.InstantiateType.Effect) as GameObject;
        if (fxToggleOn)
        {            
                fxToggleOn.transform.SetParent(this.transform);
                fxToggleOn.transform.localPosition = new Vector3(0, 0, 1f);
                fxToggleOn.transform.localScale = new Vector3(38, 38, 1);
        }

        bool _enabled = (doubleSpeedValue != 0) ? true : false;
        // The toggle is set first because the image loops below read uiToggle.isOn rather than
        // _enabled.
        SetToggle(_enabled);
        ShowToggleFX(_enabled);
        
        if( uiToggle)
        {		
			if(onImage && offImage)
			{
	            onImage.SetActive(uiToggle.isOn);
	            offImage.SetActive(!uiToggle.isOn);
			}
			
            for(int i = 0; i < onImages.Length; ++i)
            {
                onImages[i].SetActive(uiToggle.isOn);
            }

            for(int i = 0; i < offImages.Length; ++i)
            {
                offImages[i].SetActive(!uiToggle.isOn);
            }
        }

		if (BattleUI.Instance)
			BattleUI.Instance.ignoreActionInput = false;

    }

    public bool GetEffectObject(UnityEngine.Object obj, string abName)
    {
        return true;
    }

    public void OnClick()
    {
		BattleUI.Instance.UIClickCheck();

        if ( uiToggle)
        {
            // Reads isOn on the assumption that the Toggle has already flipped its value before
            // OnClick runs. Without a Toggle, doubleSpeedMode is left unchanged.
            BattleController.doubleSpeedMode = uiToggle.isOn;
            ShowToggleFX(uiToggle.isOn);
			
			if(onImage && offImage)
			{
	            onImage.SetActive(uiToggle.isOn);
	            offImage.SetActive(!uiToggle.isOn);
			}
			
            for(int i = 0; i < onImages.Length; ++i)
            {
                onImages[i].SetActive(uiToggle.isOn);
            }

            for(int i = 0; i < offImages.Length; ++i)
            {
                offImages[i].SetActive(!uiToggle.isOn);
            }
        }

       // The pref is saved even when there is no Toggle, so it stores the current doubleSpeedMode.
       if (BattleController.doubleSpeedMode)
            PlayerPrefs.SetInt("DoubleSpeed", 1);
        else
            PlayerPrefs.SetInt("DoubleSpeed", 0);

		BattleController.UpdateDoubleSpeedMode();
    }
}
