/*
 * Shows the result of a skill enchant. SetInfo reads the hero's ServerStat, puts the enchanted
 * skill in the first of four slots with the other three after it, and starts loading effect
 * prefabs from asset bundles. Timing runs in stages through Invoke: after delayTime, DelayEffect
 * loads up to two more effects, and one second later EffectDelayClick clears the loading flag and
 * turns the touch block off. While loading is true, Hide returns at once, so neither closing nor
 * the callback can happen until that sequence ends. Spawned effects are kept in listLoadGameObject
 * and destroyed at the next SetInfo, and OnDisable hides the LDR display that SetInfo turned on.
 */
using UnityEngine;
using System.Collections.Generic;
   
public class HeroSkillEnchantResultPopup : LobbyPopup
{
    public GameObject skillPrefab_;
    public Transform[] SkillPos;
    public UILabel[] labelLevel;

    private HeroSkillSlot[] skillSlots_;

    private System.Action _callBack;

    public Transform effectTrans;
    public Transform effectTrans2;
    public string _effectUIName = string.Empty;
    public string _effectAssetBundleName = string.Empty;
    public string _effectUIName2 = string.Empty;
    public string _effectAssetBundleName2 = string.Empty;
	
	/// <summary>
	/// Set by SetInfo and cleared by EffectDelayClick. Hide, and RefreshAll through it, does
	/// nothing while it is true.
	/// </summary>
	bool loading = false;
	
	/// <summary>
	/// Seconds between SetInfo and DelayEffect.
	/// </summary>
	public float delayTime = 0.5f;
	public string _effectUIName3 = string.Empty;
	public string _effectUIName4 = string.Empty;
	
	/// <summary>
	/// Every effect instance from the three load callbacks, destroyed at the start of the next
	/// SetInfo so effects from earlier results don't stay on screen.
	/// </summary>
	List<GameObject> listLoadGameObject = new List<GameObject>();

    public void SetInfo(long heroUniqueKey, int slotIndex, System.Action callBack = null)
    {
        gameObject.SetActive(true);
		
		loading = true;

        ServerStat stat = ISingletonDontDestroy<AcquiredUnitList>.Instance.GetHeroServerStat(heroUniqueKey);
        _callBack = callBack;
		
		
		foreach(GameObject temp in listLoadGameObject)
		{
			DestroyImmediate(temp);
		}
		LobbyPage.Instance.ldrController.SetVisible(true, LDRController.LDRType.SkillEnchant);
		
        int i = 0;
        GameObject skillObj;
		List<int> tempList = new List<int>();
		
		
        // The enchanted slotIndex always goes to position 0 and label 0. The other indices are
        // collected in ascending order and fill positions 1 to 3. For example, slotIndex 2 gives
        // positions showing slots 2, 0, 1, 3.
        if (skillSlots_ == null)
        {
            skillSlots_ = new HeroSkillSlot[4];

            for (i = 0; i < 4; i++)
            {
                skillObj = ClientGameDefine.CreateDynamicObject(skillPrefab_, SkillPos[i],
                    SafeInstantiater.InstantiateType.None);

                skillSlots_[i] = skillObj.gameObject.GetComponent<HeroSkillSlot>();
                skillSlots_[i].ShowLevel(false);

                if (i == slotIndex)
                {
                    skillSlots_[0].Display(heroUniqueKey, slotIndex, true, false);

                    int SkillLV = stat.SkillLevelBySlotNumber(slotIndex);
                    int SkillMaxLV = stat.SkillMaxLevelBySlotNumber(slotIndex);

                    labelLevel[0].text = SkillLV.ToString() + "/" + SkillMaxLV;
                }
                else
                {
					tempList.Add(i);
                }
            }

            for (i = 0; i < tempList.Count; i++)
            {
                skillSlots_[i + 1].Display(heroUniqueKey, tempList[i], true, false);
                skillSlots_[i + 1].ShowLevel(false);

                int SkillLV = stat.SkillLevelBySlotNumber(tempList[i]);
                int SkillMaxLV = stat.SkillMaxLevelBySlotNumber(tempList[i]);

                labelLevel[i + 1].text = SkillLV.ToString() + "/" + SkillMaxLV;
            }
        }
        else
        {
            // Reused slots are filled by the same rule as newly created ones.
            for (i = 0; i < 4; i++)
            {
                for (i = 0; i < 4; i++)
                {

                    skillSlots_[i].ShowLevel(false);

                    if (i == slotIndex)
                    {
                        skillSlots_[0].Display(heroUniqueKey, slotIndex, true, false);

                        int SkillLV = stat.SkillLevelBySlotNumber(slotIndex);
                        int SkillMaxLV = stat.SkillMaxLevelBySlotNumber(slotIndex);

                        labelLevel[0].text = SkillLV.ToString() + "/" + SkillMaxLV;
                    }
                    else
                    {
						tempList.Add(i);
                    }
                }

                for (i = 0; i < tempList.Count; i++)
                {
                    skillSlots_[i + 1].Display(heroUniqueKey, tempList[i], true, false);
                    skillSlots_[i + 1].ShowLevel(false);

                    int SkillLV = stat.SkillLevelBySlotNumber(tempList[i]);
                    int SkillMaxLV = stat.SkillMaxLevelBySlotNumber(tempList[i]);

                    labelLevel[i + 1].text = SkillLV.ToString() + "/" + SkillMaxLV;
                }
            }
        }
		
		
		// The first effect is always requested and is parented under effectTrans. The second loads
		// only when _effectUIName2 is set and goes under effectTrans2.
		StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(
			_effectAssetBundleName, _effectUIName, LoadPromotionEffect, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));

		if (!string.IsNullOrEmpty(_effectUIName2))
		{
			StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(
				_effectAssetBundleName2, _effectUIName2, LoadPromotionEffect2, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));
		}


		
		
		// Invoke calls by method name, so renaming DelayEffect or EffectDelayClick needs these
		// strings changed too.
		Invoke("DelayEffect",delayTime);
    }
	
	public void DelayEffect()
	{
		// Both delayed effects are optional and load from _effectAssetBundleName. Each goes
		// through LoadSetLayerEffect, so both end up under effectTrans2 on the UI_Tutorial layer.
		if (!string.IsNullOrEmpty(_effectUIName3))
		{
			StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(
				_effectAssetBundleName, _effectUIName3, LoadSetLayerEffect, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));
		}
		
		if (!string.IsNullOrEmpty(_effectUIName4))
		{
			StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(
				_effectAssetBundleName, _effectUIName4, LoadSetLayerEffect, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));
		}

		// Input is given back one second after the delayed effects are requested; until then Hide
		// is blocked.
		Invoke("EffectDelayClick",1);
	}
	
	public void EffectDelayClick()
	{
		loading = false;
        Main.Instance.SetTouchBlock(false);
	}
	
	/// <summary>
	/// Parents the first effect under effectTrans at zero local position and unit scale, and
	/// records it for later destruction.
	/// </summary>
	private bool LoadPromotionEffect(Object obj, string abName)
    {
		GameObject effect = obj as GameObject;
	
		effect.transform.parent = effectTrans.transform;
		effect.transform.localPosition = Vector3.zero;
		effect.transform.localScale = Vector3.one;
		
		listLoadGameObject.Add(effect);
		
		return true;
    }
	/// <summary>
	/// Same as LoadPromotionEffect but under effectTrans2, and the loaded scale is kept.
	/// </summary>
	private bool LoadPromotionEffect2(Object obj, string abName)
	{
		GameObject effect = obj as GameObject;
		
		effect.transform.parent = effectTrans2.transform;
		effect.transform.localPosition = Vector3.zero;

		listLoadGameObject.Add(effect);
		
		return true;
	}
	

	
	/// <summary>
	/// GetComponentsInChildren includes the root itself, so the loop gives the whole hierarchy the
	/// UI_Tutorial layer, not only the top object. The effect is then placed under effectTrans2 and
	/// recorded.
	/// </summary>
	private bool LoadSetLayerEffect(Object obj , string abName)
	{
		GameObject effect = obj as GameObject;
		
		effect.layer = LayerMask.NameToLayer("UI_Tutorial");
		
		Transform[] trans = effect.GetComponentsInChildren<Transform>();
		for(int i=0;i<trans.Length;i++)
		{
			trans[i].gameObject.layer = LayerMask.NameToLayer("UI_Tutorial");
		}
		
		effect = obj as GameObject;
		effect.transform.parent = effectTrans2.transform;
		effect.transform.localPosition = Vector3.zero;

		listLoadGameObject.Add(effect);
		
		return true;
	}
	
    /// <summary>
    /// Blocked while loading. Otherwise the popup closes through the base Hide and then the stored
    /// callback runs.
    /// </summary>
    public override void Hide()
    {
		if(loading == true)
			return;
	
		base.Hide();
        if (_callBack != null)
        {
            _callBack();
        }
    }


    public override void RefreshAll()
    {
        Hide();
    }
	
    /// <summary>
    /// Clears the LDR display that SetInfo switched to SkillEnchant.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        LobbyPage.Instance.ldrController.SetVisible(false, LDRController.LDRType.NONE, null);
    }
}
