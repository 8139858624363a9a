/*
 * Plays a staged animation in which slotCount material cards fly into the enchanted main
 * equipment, then calls back. SetData fills the main and material slots and sets slotCount.
 * EffectStart rewinds the card roots and fades in the background. Step1 raises the cards, and
 * Step2 loads one card effect per slot, then chains to Step3 and Step4 through Invoke delays.
 * StartMove flies the cards one after another along named paths, each arrival calling HitEffect;
 * the arrival that brings count up to slotCount schedules EffectEnd, which runs the stored
 * callback.
 */
using UnityEngine;
using System.Collections;

public class UI_EquipmentEnchantEffect : MonoBehaviour {
    public GameObject[] materialSlotRoot;
    
    public MainEquipmentSlot mainEquipMainSlot;
    public EquipmentSlot equipMainSlot;
    
    public MainEquipmentSlot[] mainEquipMaterialSlot;
    public EquipmentSlot[] equipMainSlotMaterialSlot;

    public GameObject hitTransform;
    public GameObject[] EmptySlot;
    /// <summary>
    /// Asset names in the effect/ui.abd bundle: cardEffect is loaded once per card in Step2,
    /// sHitEffect on each arrival except the last, and bHitEffect on the last arrival.
    /// </summary>
    public string cardEffect;
    public string sHitEffect;
    public string bHitEffect;
	/// <summary>
	/// Step2 waits cardVisibleDelayTime before Step3, Step3 waits cardMoveStartTime before Step4,
	/// and StartMove waits nextCardTime before each card, so these delays add up before the first
	/// card leaves.
	/// </summary>
	public float cardVisibleDelayTime;
	public float cardMoveStartTime;
	public float cardMoveTime;
	public float nextCardTime;
	public float bigEffectLastCardStartTime;
	public float delayPopupTime = 1f;
	public iTween.EaseType easeType;
	/// <summary>
	/// Path names are looked up through iTweenPath by slot index, so there must be at least
	/// slotCount entries.
	/// </summary>
	public string[] pathName;
    public GameObject backgorundBlack;
    /// <summary>
    /// Bounds every per-slot loop here; SetData sets it only when the material list is non-empty,
    /// otherwise it keeps its previous value.
    /// </summary>
    public int slotCount;

    private System.Action callBack;
	/// <summary>
	/// Every effect object spawned by the two load callbacks, destroyed at the start of the next
	/// EffectStart.
	/// </summary>
	private System.Collections.Generic.List<GameObject> cardEffects = new System.Collections.Generic.List<GameObject>();
    /// <summary>
    /// Index of the card root that the next loaded card effect is parented to; reset in Step2 and
    /// advanced by each successful load.
    /// </summary>
    private int effectNumber;

    /// <summary>
    /// Arrived cards so far; reset in StartMove and compared with slotCount in HitEffect.
    /// </summary>
    private int count;

    private GameObject hitEffect;



    /// <summary>
    /// Must run before EffectStart, because slotCount set here decides how many roots show and how
    /// many cards fly. The main item is shown in the weapon or armor slot according to its table
    /// EQUIP_TYPE; any other type leaves both main slots hidden.
    /// </summary>
    public void SetData(long mainHeroKey, System.Collections.Generic.List<long> listMaterial, System.Action funk)
    {
        callBack = funk;

        //메인슬롯
        mainEquipMainSlot.gameObject.SetActive(false);
        equipMainSlot.gameObject.SetActive(false);

        mainEquipMainSlot.Initialize();
        equipMainSlot.Initialize();


        ItemDataManager.ItemInfo itemInfo = new ItemDataManager.ItemInfo();


        // itemInfo is filled by ref and reused for every material below, so it holds whichever
        // item was looked up last.
        ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(mainHeroKey, ref itemInfo);

        TypeEQUIPTYPE.EQUIP_TYPE mainEquipType = (TypeEQUIPTYPE.EQUIP_TYPE)ClientTableDataBaseDefine.Equipment.GetintColumn(itemInfo.uniqueID, FieldEquipment.FIELD.EQUIP_TYPE);

        switch (mainEquipType)
        {
            case TypeEQUIPTYPE.EQUIP_TYPE.WEAPON:
                if (mainEquipMainSlot)
                {
                    mainEquipMainSlot.gameObject.SetActive(true);

                    mainEquipMainSlot.Display(itemInfo, false);
                }
                break;
            case TypeEQUIPTYPE.EQUIP_TYPE.ARMOR:
                if (equipMainSlot)
                {
                    equipMainSlot.gameObject.SetActive(true);

                    equipMainSlot.Display(itemInfo, false);
                }
                break;
        }





        // All empty-slot markers are hidden, and the loop below shows one again for each material.
        for (int i = 0; i < EmptySlot.Length; i++)
        {
            EmptySlot[i].gameObject.SetActive(false);
        }




        //재료슬롯
        if (listMaterial != null)
        {
            if (listMaterial.Count > 0)
            {
                // Materials index EmptySlot and both material slot arrays by position, so the list
                // must not be longer than any of them.
                slotCount = listMaterial.Count;
                
                for (int i = 0; i < (int)listMaterial.Count; i++)
                {
                    ISingletonDontDestroy<ItemDataManager>.Instance.GetItemInfo(listMaterial[i], ref itemInfo);

                    EmptySlot[i].gameObject.SetActive(true);

                    // Both kinds of material slot are hidden first, so at most the one matching
                    // the material's type ends up shown.
                    mainEquipMaterialSlot[i].gameObject.SetActive(false);
                    equipMainSlotMaterialSlot[i].gameObject.SetActive(false);


                    TypeEQUIPTYPE.EQUIP_TYPE materialEquipType = (TypeEQUIPTYPE.EQUIP_TYPE)ClientTableDataBaseDefine.Equipment.GetintColumn(itemInfo.uniqueID, FieldEquipment.FIELD.EQUIP_TYPE);

                    switch (materialEquipType)
                    {
                        case TypeEQUIPTYPE.EQUIP_TYPE.WEAPON:
                            if (mainEquipMainSlot)
                            {
                                mainEquipMaterialSlot[i].gameObject.SetActive(true);

                                mainEquipMaterialSlot[i].Display(itemInfo, false);
                            }
                            break;
                        case TypeEQUIPTYPE.EQUIP_TYPE.ARMOR:
                            if (equipMainSlot)
                            {
                                equipMainSlotMaterialSlot[i].gameObject.SetActive(true);

                                equipMainSlotMaterialSlot[i].Display(itemInfo, false);
                            }
                            break;
                    }



                }
            }
        }
    }



	public void EffectStart()
	{
		gameObject.SetActive(true);
		
		foreach(GameObject card in cardEffects)
		{
            GameObject.DestroyImmediate(card);
		}

		for(int i = 0 ; i < materialSlotRoot.Length ; i++)
		{
			// Each tween is set back to factor 0 and its transform to the start pose, so a replay
			// starts from the same place as the first run.
			TweenPosition tweenPosition = materialSlotRoot[i].GetComponent<TweenPosition>();
		
			if(tweenPosition != null)
			{
				tweenPosition.tweenFactor = 0f;
				tweenPosition.transform.localPosition = tweenPosition.from;
			}
			
			TweenRotation tweenRotation = materialSlotRoot[i].GetComponent<TweenRotation>();
			
			if(tweenRotation != null)
			{
				tweenRotation.tweenFactor = 0f;
				tweenRotation.transform.localRotation = Quaternion.identity;
			}
			
			TweenScale tweenScale = materialSlotRoot[i].GetComponent<TweenScale>();

			if(tweenScale != null)
			{
				tweenScale.tweenFactor = 0f;
				// Scale is set uniformly from the x of the from value: a from of (0.5, 0.8, 1)
				// gives (0.5, 0.5, 0.5).
				tweenScale.transform.localScale = Vector3.one * tweenScale.from.x;
			}
		}

		for(int i = 0 ; i < materialSlotRoot.Length ; i++)
		{
			// With slotCount 3 and five roots, roots 0 to 2 show and roots 3 and 4 hide.
			materialSlotRoot[i].gameObject.SetActive(i < slotCount);	
		}
		
		TweenAlpha tweenAlpha = backgorundBlack.GetComponent<TweenAlpha>();

        if (tweenAlpha != null)
        {
            tweenAlpha.tweenFactor = 0f;
            tweenAlpha.PlayForward();
        }
	}
	
	public void Step1()
	{
        ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/ui.abd", "UI_Sprite_Up", SoundManager.SoundType.Effect, this.gameObject);


  
    
        for(int i = 0 ; i < slotCount; i++)
        {
            TweenPosition tweenPosition = materialSlotRoot[i].GetComponent<TweenPosition>();

            if (tweenPosition != null)
            {                
				tweenPosition.tweenFactor = 0f;
                tweenPosition.PlayForward();
            }
        }
	}
	
	public void Step2()
	{
        // Resets the parenting index before the loads begin; each load completes through
        // DoLoadSkillUpEffect.
        effectNumber = 0;


        for (int i = 0; i < slotCount; i++)
        {
            // Loads finish asynchronously and are parented in the order they complete, not by this
            // loop's index.
            StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine("effect/ui.abd", cardEffect, new ABFunction(DoLoadSkillUpEffect)
                , SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));
        }

		// Step3 fires after cardVisibleDelayTime whether or not all loads have finished.
		Invoke("Step3",cardVisibleDelayTime);
	}

    /// <summary>
    /// On success, parents the effect at the origin of the next card root and advances
    /// effectNumber; a null object unloads the bundle and returns false without advancing.
    /// </summary>
    private bool DoLoadSkillUpEffect(Object obj, string abName)
    {
        if (obj == null)
        {
            AssetBundleManager.UnloadAssetBundle(abName);
            return false;
        }

		cardEffects.Add(obj as GameObject);

        GameObject cardEffect = (GameObject)obj;

        cardEffect.transform.parent = materialSlotRoot[effectNumber].transform;
        cardEffect.transform.localPosition = Vector3.zero;

        effectNumber++;

        return true;
    }
	
	public void Step3()
	{
        Invoke("Step4", cardMoveStartTime);
	}
	
	public void Step4()
	{
        StartCoroutine(StartMove());
	}

    IEnumerator StartMove()
    {
        count = 0;

        for (int i = 0; i < slotCount; i++)
        {
            // The wait comes before each launch, so card i leaves (i + 1) × nextCardTime after
            // Step4: with 0.2, cards 0, 1 and 2 leave at 0.2, 0.4 and 0.6 seconds.
            yield return new WaitForSeconds(nextCardTime);

            ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/ui.abd", "UI_Sprite_Fly", SoundManager.SoundType.Effect, this.gameObject);


            // When the move completes, iTween calls HitEffect on this object and passes the moved
            // card root.
            iTween.MoveTo(materialSlotRoot[i], iTween.Hash("path", iTweenPath.GetPath(pathName[i])
            , "time", cardMoveTime
            , "easetype", easeType
            , "oncomplete", "HitEffect"
            , "oncompletetarget", this.gameObject
            , "oncompleteparams", materialSlotRoot[i]));			
    
            TweenRotation tweenRotation = materialSlotRoot[i].GetComponent<TweenRotation>();
    
            if(tweenRotation != null)
            {
                tweenRotation.tweenFactor = 0f;
                tweenRotation.PlayForward();
            }
    
            TweenScale tweenScale = materialSlotRoot[i].GetComponent<TweenScale>();
    
            if(tweenScale != null)
            {
                tweenScale.tweenFactor = 0f;
                tweenScale.PlayForward();
            }
        }
    }

	
	/// <summary>
	/// Hides the arrived card and counts it. With slotCount 0 no card flies, so EffectEnd is never
	/// scheduled.
	/// </summary>
	public void HitEffect(GameObject targetOb)
	{
        targetOb.gameObject.SetActive(false);

        count++;


        



        if (slotCount == count)
        {
            ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/ui.abd", "UI_Sprite_HugeHit", SoundManager.SoundType.Effect, this.gameObject);


            StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine("effect/ui.abd", bHitEffect, new ABFunction(DoLoadSkillHitEffect)
               , SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));

            Invoke("EffectEnd", delayPopupTime);
            return;
        }

        ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/ui.abd", "UI_Sprite_Hit", SoundManager.SoundType.Effect, this.gameObject);


        StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine("effect/ui.abd", sHitEffect, new ABFunction(DoLoadSkillHitEffect)
               , SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));
    }

    /// <summary>
    /// Shared by both hit effects: places the object at the origin of hitTransform; a null object
    /// unloads the bundle and returns false.
    /// </summary>
    private bool DoLoadSkillHitEffect(Object obj, string abName)
    {
        if (obj == null)
        {
            AssetBundleManager.UnloadAssetBundle(abName);
            return false;
        }

        cardEffects.Add(obj as GameObject);

        GameObject Effect = (GameObject)obj;

        Effect.transform.parent = hitTransform.transform;
        Effect.transform.localPosition = Vector3.zero;

        return true;
    }
	
	/// <summary>
	/// Hands control back through the callback given to SetData, if one was given.
	/// </summary>
	public void EffectEnd()
	{
        ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/ui.abd", "UI_Congratulation", SoundManager.SoundType.Effect, this.gameObject);


        if (callBack != null)
        {
            callBack();
        }
	}
}
