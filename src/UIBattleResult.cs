/*
 * Plays the post-battle result sequences and then hands off to the end-of-battle menu.
 * UIBattleResultBase loads a win or lose background effect from an asset bundle, instantiates it
 * under the result object and keeps it in bgEffect; each subclass overrides that placement
 * callback and OnShow. The victory screens reveal clear stars on the UI effect canvas and then run
 * the reward card window; the PVE screen also waits for a tap between these two steps. Each
 * sequence ends by activating BattleUI's menuButtonsGroup, whose OnEnable lays out the menu
 * buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class UIBattleResultBardSong : UIBattleResultBase
{
    public GameObject fxResult_Star;
    /// <summary>
    /// OnShow indexes this array with the loop counter up to clearAchiveCount, so that count must
    /// not exceed its length.
    /// </summary>
    public GameObject[] clearStars = new GameObject[3];
    public UIClearRewardWindow clearRewardWindow;

    /// <summary>
    /// Read by OnShow as the number of stars to reveal, so it must be set before OnShow runs.
    /// </summary>
    public int clearAchiveCount { get; set; }

    /// <summary>
    /// Toggles only the stars; OnShow calls it with false so the row starts empty.
    /// </summary>
    public void Show(bool _enable)
    {
        for (int i = 0; i < clearStars.Length; i++)
        {
            clearStars[i].SetActive(_enable);
        }
    }

    protected override bool CallbackLoadBGEffect(UnityEngine.Object _obj, string _abName)
    {
        if (_obj == null)
            return false;
        
        // Captures the prefab's local position before instantiation, so the copy can be put back
        // at that offset once it is reparented.
        Vector3 targetPos = ((GameObject)_obj).transform.localPosition;
        System.Object effectObj = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(_obj, SafeInstantiater.InstantiateType.None);

        GameObject go = effectObj as GameObject;
        if (go)
        {
            bgEffect = go.GetComponent<BattleResultBGEffect>();
            // Sibling index 1 places the effect after the first child instead of at the front as
            // in the base class; the 30-unit lift moves a prefab at local (0,0,0) to (0,30,0).
            bgEffect.transform.SetParent(transform);
            bgEffect.transform.SetSiblingIndex(1);
            bgEffect.transform.localPosition = targetPos + (new Vector3(0f, 30f, 0f));
            bgEffect.transform.localScale = Vector3.one;
        }

        // Returns true whenever an object was delivered, even if the instantiated copy is not a
        // GameObject.
        return true;
    }

    public override IEnumerator OnShow()
    {
        this.Show(false);

        // Waits until the bundle load and CallbackLoadBGEffect have finished, so bgEffect is set
        // before the stars appear.
        yield return StartCoroutine(this.DoLoadBGEffect(true));
        
        yield return new WaitForSeconds(1f);

        // The stars share one parent, taken from the first star, and that parent is moved as a
        // group.
        Transform _starGroup = clearStars[0].transform.parent;
        _starGroup.gameObject.SetActive(true);

        // Passing true keeps the world position during the move to the effect canvas, and the
        // group then gets that canvas's layer.
        _starGroup.SetParent(BattleUI.Instance.GetLayerUIEffectCanvasTransform(),true);
        ClientGameDefine.Setlayer(_starGroup.gameObject, BattleUI.Instance.GetLayerUIEffectCanvasTransform().gameObject.layer);

        // With clearAchiveCount 2, stars 0 and 1 are activated and each gets its own effect; star
        // 2 stays hidden from the earlier Show(false).
        for (int i = 0; i < clearAchiveCount; i++)
        {
            if (i == 0)
            {
                clearStars[i].SetActive(true);
            }
            else if (i == 1)
            {
                clearStars[i].SetActive(true);
            }
            else if (i == 2)
            {
                clearStars[i].SetActive(true);
            }

            System.Object fxobj = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(fxResult_Star, SafeInstantiater.InstantiateType.Effect);
            GameObject fx = fxobj as GameObject;
            if (fx)
            {
                fx.transform.SetParent(clearStars[i].transform);
                // The first star gets a larger effect at scale 250; the others use scale 200 (180
                // + 20) at offset (34, -32).
                if (i == 0)
                {
                    fx.transform.localPosition = new Vector3(41f, -38f, 0f);
                    fx.transform.localScale = new Vector3(250f, 250f, 1f);
                }
                else
                {
                    fx.transform.localPosition = new Vector3(30f + 4f, -30f - 2f, 0f);
                    fx.transform.localScale = new Vector3(180f + 20f, 180f + 20f, 1f);
                }                
            }
        }

        // Set after the reparent, so this offset is relative to the effect canvas, not the
        // original parent.
        _starGroup.localPosition = new Vector3(0f, -52f, 0f);
        _starGroup.localScale = Vector3.one;

        yield return new WaitForSeconds(1f);

        // Not awaited: OnShow ends while the reward animation keeps running on its own.
        StartCoroutine(OnRewardItemsAnimation());
    }

    /// <summary>
    /// Shows the reward window and waits for the card sort. It then waits the number of seconds
    /// RotateCards returns before activating the menu group.
    /// </summary>
    public IEnumerator OnRewardItemsAnimation()
    {
        clearRewardWindow.gameObject.SetActive(true);
        clearRewardWindow.CreateCards();

        yield return StartCoroutine(clearRewardWindow.SortCards());
        yield return new WaitForSeconds(clearRewardWindow.RotateCards());

        if (BattleUI.Instance)
        {
            // Activating the group runs UIBattleMenubuttonsGroup.OnEnable, which lays out the
            // end-of-battle buttons.
            BattleUI.Instance.menuButtonsGroup.gameObject.SetActive(true);
        }
    }
}

public class UIBattleResultBase : MonoBehaviour
{
    /// <summary>
    /// Set by CallbackLoadBGEffect when the loaded effect is instantiated; it stays null if the
    /// load delivers nothing.
    /// </summary>
    protected BattleResultBGEffect bgEffect;

    /// <summary>
    /// Builds the bundle path from the lowercased asset name, for example "Result_WinEffect"
    /// becomes "ui/battleui/result_wineffect.abd". It then loads that asset with
    /// CallbackLoadBGEffect as the callback.
    /// </summary>
    public IEnumerator DoLoadBGEffect(bool _isVictory)
    {
        string battleUIPartName = "Result_WinEffect";
        
        if (_isVictory == false)
        {
            battleUIPartName = "Result_LoseEffect";
        }

        string battleUIPartBundleName = "ui/battleui/" + battleUIPartName.ToLower() + ".abd";

        yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(battleUIPartBundleName, battleUIPartName, new ABFunction(this.CallbackLoadBGEffect), SafeInstantiater.InstantiateType.UI, false, ABLoadingType.None));
    }

    /// <summary>
    /// The base placement makes the effect the first child, so under UGUI sibling order it draws
    /// behind the other result widgets.
    /// </summary>
    protected virtual bool CallbackLoadBGEffect(UnityEngine.Object _obj, string _abName)
    {
        if (_obj == null)
            return false;

        Vector3 targetPos = ((GameObject)_obj).transform.localPosition;
        System.Object effectObj = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(_obj, SafeInstantiater.InstantiateType.None);

        GameObject go = effectObj as GameObject;
        if (go)
        {
            bgEffect = go.GetComponent<BattleResultBGEffect>();
            bgEffect.transform.SetParent(transform);
            bgEffect.transform.SetAsFirstSibling();
            bgEffect.transform.localPosition = targetPos;
            bgEffect.transform.localScale = Vector3.one;
        }

        return true;
    }

    /// <summary>
    /// The default sequence only yields one frame; subclasses replace it.
    /// </summary>
    public virtual IEnumerator OnShow()
    {
        yield return null;
    }
}

public class UIBattleResultLose : UIBattleResultBase
{
    /// <summary>
    /// Loss sequence: the lose effect, a one-second pause, the hiding panel, a half-second pause,
    /// then the menu buttons.
    /// </summary>
    public override IEnumerator OnShow()
    {
        yield return StartCoroutine(this.DoLoadBGEffect(false)); 

        yield return new WaitForSeconds(1.0f);
        
        BattleUI.Instance.bg_HideBattlePanel.SetActive(true);
        
        yield return new WaitForSeconds(0.5f);
        
        //전투 완료 후 메뉴버튼그룹 위치 재배치
        if (BattleUI.Instance)
        {
            BattleUI.Instance.menuButtonsGroup.gameObject.SetActive(true);
        }
    }
}

public class UIBattleResultPVE : UIBattleResultBase
{
    public GameObject fxResult_Star;
    public GameObject windowBorder;
    public UIPopupResultInfoWindow infoWindow;
    
    public GameObject[] clearStars = new GameObject[3];
    public GameObject touchToScreenButton;

    public UIClearRewardWindow clearRewardWindow;

    public int clearAchiveCount { get; set; }

    /// <summary>
    /// Unlike the bard-song version, this also toggles the tap button and the info window.
    /// </summary>
    public void Show(bool _enable)
    {
        touchToScreenButton.SetActive(_enable);
        infoWindow.gameObject.SetActive(_enable);

        for (int i = 0; i < clearStars.Length; i++)
        {
            clearStars[i].SetActive(_enable);
        }
    }

    protected override bool CallbackLoadBGEffect(UnityEngine.Object _obj, string _abName)
    {
        if (_obj == null)
            return false;

        Vector3 targetPos = ((GameObject)_obj).transform.localPosition;
        System.Object effectObj = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(_obj, SafeInstantiater.InstantiateType.None);

        GameObject go = effectObj as GameObject;
        if (go)
        {
            bgEffect = go.GetComponent<BattleResultBGEffect>();
            bgEffect.transform.SetParent(transform);
            bgEffect.transform.SetSiblingIndex(1);
            bgEffect.transform.localPosition = targetPos;
            bgEffect.transform.localScale = Vector3.one;
        }

        return true;
    }

    public override IEnumerator OnShow()
    {
        this.Show(false);

        yield return StartCoroutine(this.DoLoadBGEffect(true)); 
                        
        yield return new WaitForSeconds(1f);

        windowBorder.SetActive(true);
        infoWindow.gameObject.SetActive(true);

        Transform _starGroup = clearStars[0].transform.parent;
        // The star group stays hidden while the info window fades in; the wait below uses that
        // window's tween duration, so the stars appear after the fade.
        _starGroup.gameObject.SetActive(false);

        yield return new WaitForSeconds(infoWindow.GetComponent<UGUIAlphaTween>().duration);

        _starGroup.gameObject.SetActive(true);
        _starGroup.SetParent(BattleUI.Instance.GetLayerUIEffectCanvasTransform(),true);
        // This is the same transform as _starGroup; its scale is reset after the reparent.
        clearStars[0].transform.parent.localScale = Vector3.one;
        ClientGameDefine.Setlayer(_starGroup.gameObject, BattleUI.Instance.GetLayerUIEffectCanvasTransform().gameObject.layer);

        for (int i = 0; i < clearAchiveCount; i++)
        {
            if (i == 0)
            {
                clearStars[i].SetActive(true);
            }
            else if (i == 1)
            {
                clearStars[i].SetActive(true);
            }
            else if (i == 2)
            {
                clearStars[i].SetActive(true);
            }

            System.Object fxobj = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(fxResult_Star, SafeInstantiater.InstantiateType.Effect);
            GameObject fx = fxobj as GameObject;

            if (fx)
            {
                fx.transform.SetParent(clearStars[i].transform);
                if (i == 0)
                {
                    fx.transform.localPosition = new Vector3(41f, -38f, 0f);
                    fx.transform.localScale = new Vector3(250f, 250f, 1f);
                }
                else
                {
                    fx.transform.localPosition = new Vector3(34f, -32f, 0f);
                    fx.transform.localScale = new Vector3(200f, 200f, 1f);
                }                
            }
        }

        _starGroup.localPosition = new Vector3(0f, -82f, 0f);

        yield return new WaitForSeconds(1f);

        // gauge anim start
        for (int i = 0; i < infoWindow.heroPortrait.Length; i++)
        {
            if ((infoWindow.heroPortrait[i]).showGroup.activeSelf == true)
            {
                infoWindow.heroPortrait[i].animGauge.startAnimation = true;
            }
        }

        yield return new WaitForSeconds(1f);

        // The level-up popup is shown only when BattleUI holds one, and the popup canvas is shown
        // before it.
        if (BattleUI.Instance.popupAccountLVUp)
        {
            BattleUI.Instance.layerPopupCanvas.Show(true, true);             
            BattleUI.Instance.popupAccountLVUp.gameObject.SetActive(true);
        }

        yield return new WaitForSeconds(0.1f);
        // The tap button is enabled last, so OnClickTouchToScreen can run only after the whole
        // reveal.
        touchToScreenButton.SetActive(true);
    }

    /// <summary>
    /// Relies on bgEffect set by the earlier effect load. Reverses the fade-ins of the info window
    /// and border with autoFinish set, hides the stars and the tap button, then starts the reward
    /// cards.
    /// </summary>
    public void OnClickTouchToScreen()
    {
        bgEffect.GetComponent<BattleResultBGEffect>().Hide();
        infoWindow.GetComponent<UGUIAlphaTween>().ReversePlay(true);
        infoWindow.GetComponent<UGUIAlphaTween>().autoFinish = true;
        windowBorder.GetComponent<UGUIAlphaTween>().ReversePlay(true);
        windowBorder.GetComponent<UGUIAlphaTween>().autoFinish = true;
        clearStars[0].transform.parent.gameObject.SetActive(false);
        touchToScreenButton.SetActive(false);

        StartCoroutine(OnRewardItemsAnimation());
    }

    /// <summary>
    /// Same steps as the bard-song version: create and sort the cards, wait out the rotation, then
    /// activate the menu group.
    /// </summary>
    public IEnumerator OnRewardItemsAnimation()
    {
        clearRewardWindow.gameObject.SetActive(true);
        clearRewardWindow.CreateCards();

        yield return StartCoroutine(clearRewardWindow.SortCards());

        yield return new WaitForSeconds(clearRewardWindow.RotateCards() );        
        
        
        
        if (BattleUI.Instance)
        {
            BattleUI.Instance.menuButtonsGroup.gameObject.SetActive(true); 
        }
    }
} // UIBattleResultPVE
