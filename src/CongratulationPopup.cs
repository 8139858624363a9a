/*
 * A popup that shows a caller-supplied text and plays an effect loaded from the effect/ui.abd
 * bundle. Open sets the label, activates the popup and starts PlayCongratulationEffect, which
 * destroys any earlier effect instance and begins an asynchronous load. The completion callback
 * parents the loaded object under the popup, resets its scale, moves it to the UI_Popup layer and
 * plays a UI sound.
 */
using UnityEngine;

public class CongratulationPopup : LobbyPopup
{
    public UILabel openLabel;

    public string congratulationEffectName;
    GameObject congratulationEffect;

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    public void Open(string _openText)
    {
        openLabel.text = _openText;

        gameObject.SetActive(true);

        PlayCongratulationEffect();
    }

    void PlayCongratulationEffect()
    {
        // Destroying the previous instance keeps one effect alive when Open is called again before
        // the last one is gone.
        if (congratulationEffect != null)
        {
            Destroy(congratulationEffect);
            congratulationEffect = null;
        }

        StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine("effect/ui.abd", congratulationEffectName, OnLoadCompleteCongratulationEffect, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));
    }

    bool OnLoadCompleteCongratulationEffect(Object obj, string abName)
    {
        if (obj == null)
        {
            // On a failed load the bundle is unloaded and false is returned, so no effect is
            // stored and no sound plays.
            AssetBundleManager.UnloadAssetBundle(abName, false);
            return false;
        }

        GameObject trapObject = (GameObject)obj;
        congratulationEffect = trapObject;
        congratulationEffect.transform.SetParent(gameObject.transform);
        congratulationEffect.transform.localScale = new Vector3(1, 1, 1);
        congratulationEffect.layer = LayerMask.NameToLayer("UI_Popup");

        // audio
        SoundManager.Instance.PlayOneShotByAB("sound/ui.abd", "UI_Congratulation", SoundManager.SoundType.UI);

        return true;
    }
}
