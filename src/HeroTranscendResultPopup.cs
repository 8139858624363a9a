/*
 * Shows the result of a hero transcend. SetInfo shows the popup, destroys effect objects from
 * earlier openings, starts loading two effects, fills the hero slot and level labels, then
 * schedules DelayEffect. DelayEffect loads two more effects onto the UI_Tutorial layer, and one
 * second later EffectDelayClick clears the loading flag and lifts the touch block. While loading
 * is set, Hide does nothing, so the popup cannot close or run its callback until that delay ends.
 * The LDR controller is shown for transcend in SetInfo and hidden again in OnDisable.
 */
using UnityEngine;
using System.Collections.Generic;
public class HeroTranscendResultPopup : LobbyPopup
{
	public GameObject					heroPrefab_;
	public UISprite						heroSelectPos_;
    private HeroSlot heroSlot;
	
	public UILabel						preHeroLevelLabel;
	public UILabel						transcendHeroLevelLabel;

    System.Action _callBack;

    public Transform effectTrans;
    public Transform effectTrans2;
    private bool loading;

    public string _effectUIName = string.Empty;
    public string _effectAssetBundleName = string.Empty;

    public string _effectUIName2 = string.Empty;
    public string _effectAssetBundleName2 = string.Empty;

    public float delayTime = 0.5f;

    public string _effectUIName3 = string.Empty;
    public string _effectUIName4 = string.Empty;

    /// <summary>
    /// Every effect instance the load callbacks create, destroyed at the start of the next SetInfo.
    /// </summary>
    List<GameObject> listLoadGameObject = new List<GameObject>();

    public void SetInfo(long uniqueKey, int preLv, int transcendLV, System.Action callBack = null)
    {
        gameObject.SetActive(true);
	    
        loading = true;
		
		_callBack = callBack;

        LobbyPage.Instance.ldrController.SetVisible(true, LDRController.LDRType.Transcend);
        foreach (GameObject s in listLoadGameObject)
        {
            DestroyImmediate(s);
        }

        StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(_effectAssetBundleName,
            _effectUIName, LoadPromotionEffect, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));

        if (!string.IsNullOrEmpty(_effectUIName2))
        {
            StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(_effectAssetBundleName2,
               _effectUIName2, LoadPromotionEffect2, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));
        }

        // The hero slot is created once under heroSelectPos_ and then reused, and the placeholder
        // sprite is hidden after creation.
        if (heroSelectPos_ != null && heroSlot == null)
        {
            GameObject go = ClientGameDefine.CreateDynamicObject(heroPrefab_, heroSelectPos_.transform, SafeInstantiater.InstantiateType.None);
            heroSlot = go.GetComponent<HeroSlot>();
            heroSelectPos_.enabled = false;
        }

        heroSlot.Display(uniqueKey);

        if (preHeroLevelLabel)
            preHeroLevelLabel.text = string.Format("Lv.{0}", preLv);

        if (transcendHeroLevelLabel)
            transcendHeroLevelLabel.text = string.Format("Lv.{0}", transcendLV);

        // With the default delayTime of 0.5, DelayEffect runs half a second after SetInfo and
        // touch unlocks 1.5 seconds after it.
        Invoke("DelayEffect", delayTime);
    }
    public void DelayEffect()
    {

        if (!string.IsNullOrEmpty(_effectUIName3))
        {
            // Effects 3 and 4 load from the first effect's bundle, _effectAssetBundleName, not
            // from the second bundle.
            StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(_effectAssetBundleName,
                _effectUIName3, LoadSetLayerEffect, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));
        }

        if (!string.IsNullOrEmpty(_effectUIName4))
        {
            StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(_effectAssetBundleName,
                _effectUIName4, LoadSetLayerEffect, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));
        }
        Invoke("EffectDelayClick", 1f);

    }
    public void EffectDelayClick()
    {
        loading = false;
        ISingletonDontDestroy<Main>.Instance.SetTouchBlock(false);
    }

    /// <summary>
    /// Load callback that parents the loaded effect under effectTrans, resets its position and
    /// scale, and records it for removal on the next opening; returning true reports success.
    /// </summary>
    bool LoadPromotionEffect(Object obj, string abName)
    {
        GameObject go = obj as GameObject;

        go.transform.parent = effectTrans.transform;
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        listLoadGameObject.Add(go);
        return true;
    }

    /// <summary>
    /// Same as LoadPromotionEffect, but it parents under effectTrans2 and leaves the scale as
    /// loaded.
    /// </summary>
    bool LoadPromotionEffect2(Object obj, string abName)
    {
        GameObject go = obj as GameObject;

        go.transform.parent = effectTrans2.transform;
        go.transform.localPosition = Vector3.zero;
        listLoadGameObject.Add(go);
        return true;
    }

    /// <summary>
    /// Moves the loaded effect and every child transform to the UI_Tutorial layer before parenting
    /// it under effectTrans2.
    /// </summary>
    bool LoadSetLayerEffect(Object obj, string abName)
    {
        GameObject go = obj as GameObject;

        go.layer = LayerMask.NameToLayer("UI_Tutorial");
        Transform[] ts = go.GetComponentsInChildren<Transform>();
        for (int i = 0; i < ts.Length; i++)
        {
            ts[i].gameObject.layer = LayerMask.NameToLayer("UI_Tutorial");
        }

        go = obj as GameObject;

        go.transform.parent = effectTrans2.transform;
        go.transform.localPosition = Vector3.zero;
        listLoadGameObject.Add(go);

        return true;
    }
    /// <summary>
    /// While loading, a close request is dropped and the callback does not run. Otherwise the base
    /// hide runs first and then the callback given to SetInfo, if any.
    /// </summary>
    public override void Hide()
	{
        if (loading)
            return;

		base.Hide();
		
		if(_callBack != null)
			_callBack();
	}
	
	/// <summary>
	/// Refreshing closes the popup, so it also goes through the loading check in Hide.
	/// </summary>
	public override void RefreshAll()
	{
		Hide();
	}

    protected override void OnDisable()
    {
        base.OnDisable();
        LobbyPage.Instance.ldrController.SetVisible(false, LDRController.LDRType.NONE);
    }

}
