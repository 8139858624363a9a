/*
 * When the page is enabled it turns on the map camera, loads or reactivates the background effect
 * from an asset bundle, and the first time it loads one effect per button. Disabling the page
 * hides the camera and the background. The background instance is kept in a field, so later
 * enables only reactivate it. Button effects are attached in load order through a shared index,
 * one per entry in buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class ScenarioPage : RevertiblePage
{
    public GameObject loadingBackground;
    public Camera uiMapCamera;
    public GameObject uiMapLayer;

    public GameObject[] buttons;
    public string buttonEffectName;
    private GameObject background;
    private List<GameObject> buttonEffectList = new List<GameObject>();
    private int buttonIndex;

    protected override void OnEnable()
    {
        base.OnEnable();

        uiMapCamera.gameObject.SetActive(true);

        StartCoroutine(LoadBG());

        // Effects are requested only while the list is empty; after that they stay on their
        // buttons across enables.
        if (buttonEffectList.Count == 0)
            StartCoroutine(LoadButtonEffect());
    }

    void OnDisable()
    {
        uiMapCamera.gameObject.SetActive(false);

        if (background != null)
            background.SetActive(false);
    }

    #region ScenarioPage BG
    public IEnumerator LoadBG()
    {
        string assetName = "Sc_Bard_BG02";
        string bundleName = "effect/ui/sc_bard_bg02.abd";

  
        // On the first load the wait indicator and loading background stay up until
        // OnLoadCompleteBG hides them.
        if (background == null)
        {
			Main.Instance.ShowWait();
            loadingBackground.SetActive(true);

            yield return StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(bundleName, assetName, OnLoadCompleteBG, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));
        }
        else
        {
            loadingBackground.SetActive(false);
            background.SetActive(true);
        }
    }
    private bool OnLoadCompleteBG(Object obj, string abName)
    {
		Main.Instance.HideWait();
        loadingBackground.SetActive(false);

        // The loaded instance is kept and parented under the map layer so it is moved with that
        // layer.
        background = obj as GameObject;
        background.transform.parent = uiMapLayer.transform;

        return true;
    }
    #endregion

    #region ScenarioPage ButtonEffect
    public IEnumerator LoadButtonEffect()
    {
        // The index restarts at 0 so each callback attaches its effect to the next button in
        // order.
        buttonIndex = 0;
        for (int i = 0; i < buttons.Length; i++)
        {
            // Each load is awaited before the next starts, so callbacks run one after another and
            // the shared index stays in step with the buttons.
            yield return StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine("effect/ui.abd", buttonEffectName, OnLoadCompleteButtonEffect, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));
        }
    }
    private bool OnLoadCompleteButtonEffect(Object obj, string abName)
    {
        // A failed load unloads the bundle and leaves buttonIndex unchanged.
        if (obj == null)
        {
            AssetBundleManager.UnloadAssetBundle(abName, false);
            return false;
        }

        if (buttonIndex >= buttons.Length)
            return false;

        GameObject effect = obj as GameObject;
        effect.transform.SetParent(buttons[buttonIndex].transform);
        effect.transform.localScale = new Vector3(1, 1, 1);
        // Each effect sits 40 units left of its button, turned 180 degrees about Y, on the UI_Page
        // layer.
        effect.transform.localPosition = new Vector3(-40, 0, 0);
        effect.transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
        effect.layer = LayerMask.NameToLayer("UI_Page");

        buttonEffectList.Add(effect);
        buttonIndex++;

        return true;
    }
    #endregion
}
