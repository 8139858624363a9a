/*
 * Plays the same staged card animation for one material card, whose slot is picked from a number,
 * then calls back. SetData derives slotNumber and shows only that material root and its lock
 * marker. EffectStart rewinds every root and fades in the background. Step1 raises the card, and
 * Step2 loads a single card effect and chains to Step3 and Step4 through Invoke delays. StartMove
 * flies the card along its path, and its arrival runs HitEffect, which loads the big hit effect
 * and schedules EffectEnd to run the stored callback.
 */
using UnityEngine;
using System.Collections;

public class UI_FinalityEnchant : MonoBehaviour {
    public GameObject mainSlotRoot;
    public GameObject[] materialSlotRoot;
	public HeroSlot mainSlot;
    public HeroSlot[] materialSlot;
    public GameObject[] LockSlot;

    public Transform[] effectTrans;
    
    



    public string cardEffect;
	public string sHitEffect;
	public string bHitEffect;
	public float cardVisibleDelayTime;
	public float cardMoveStartTime;
	public float cardMoveTime;
	public float nextCardTime;
	public float bigEffectLastCardStartTime;
	public float delayPopupTime = 1f;
	public iTween.EaseType easeType;
	public string[] pathName;
    public GameObject backgorundBlack;
    public int slotCount;

    private System.Action callBack;
	private System.Collections.Generic.List<GameObject> cardEffects = new System.Collections.Generic.List<GameObject>();
    /// <summary>
    /// Index into materialSlotRoot, LockSlot, pathName and effectTrans for the card in play; set
    /// only by SetData.
    /// </summary>
    private int slotNumber;

    private GameObject hitEffect;




	/// <summary>
	/// Must run before EffectStart and the steps, because they all index by slotNumber.
	/// </summary>
	public void SetData(long mainHeroKey, long materialKey, int Number, System.Action funk)
	{
        callBack = funk;

        // Number is offset by 3: a Number of 5 selects slot 2, so Number must be at least 3 and
        // small enough for every slot-indexed array.
        slotNumber = Number - 3;


		mainSlot.Display(mainHeroKey);

        // Every material slot gets the same materialKey, but all roots are hidden and only the
        // selected one is shown again below.
        for (int i = 0; i < materialSlotRoot.Length; i++)
        {
            materialSlot[i].Display(materialKey);
            materialSlotRoot[i].gameObject.SetActive(false);
        }


        materialSlotRoot[slotNumber].gameObject.SetActive(true);


        for (int i = 0; i < LockSlot.Length; i++)
        {
            LockSlot[i].gameObject.SetActive(false);
        }

        // Of the lock markers, only the one at the selected slot is shown.
        LockSlot[slotNumber].gameObject.SetActive(true);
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
				tweenScale.transform.localScale = Vector3.one * tweenScale.from.x;
			}
		}

		for(int i = 0 ; i < materialSlotRoot.Length ; i++)
		{
			// Unlike the rewind loop, visibility is narrowed to the selected root alone.
			materialSlotRoot[i].gameObject.SetActive(false);	
		}
        materialSlotRoot[slotNumber].gameObject.SetActive(true);	
		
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


        TweenPosition tweenPosition = materialSlotRoot[slotNumber].GetComponent<TweenPosition>();

        if (tweenPosition != null)
        {                
			tweenPosition.tweenFactor = 0f;
            tweenPosition.PlayForward();
        }
	}
	
	public void Step2()
	{
        // Only one card effect is loaded; Step3 follows after cardVisibleDelayTime regardless of
        // when the load finishes.
        StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine("effect/ui.abd", cardEffect, new ABFunction(DoLoadSkillUpEffect)
               , SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));

		Invoke("Step3",cardVisibleDelayTime);
	}

    /// <summary>
    /// Parents the loaded effect at the origin of the selected root; a null object unloads the
    /// bundle and returns false.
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

        cardEffect.transform.parent = materialSlotRoot[slotNumber].transform;
        cardEffect.transform.localPosition = Vector3.zero;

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

    /// <summary>
    /// Launches the card at once with no nextCardTime wait; the closing yield only makes this
    /// method a coroutine.
    /// </summary>
    IEnumerator StartMove()
    {
        ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/ui.abd", "UI_Sprite_Fly", SoundManager.SoundType.Effect, this.gameObject);


        // When the path move completes, iTween calls HitEffect with the moved root.
        iTween.MoveTo(materialSlotRoot[slotNumber], iTween.Hash("path", iTweenPath.GetPath(pathName[slotNumber])
        , "time", cardMoveTime
        , "easetype", easeType
        , "oncomplete", "HitEffect"
        , "oncompletetarget", this.gameObject
        , "oncompleteparams", materialSlotRoot[slotNumber]));			

        TweenRotation tweenRotation = materialSlotRoot[slotNumber].GetComponent<TweenRotation>();

        if(tweenRotation != null)
        {
            tweenRotation.tweenFactor = 0f;
            tweenRotation.PlayForward();
        }

        TweenScale tweenScale = materialSlotRoot[slotNumber].GetComponent<TweenScale>();

        if(tweenScale != null)
        {
            tweenScale.tweenFactor = 0f;
            tweenScale.PlayForward();
        }
        yield return null;
    }

	
	/// <summary>
	/// With only one card, every arrival takes the big-hit route: hide the card, play the huge hit,
	/// load bHitEffect and schedule EffectEnd after delayPopupTime.
	/// </summary>
	public void HitEffect(GameObject targetOb)
	{
        targetOb.gameObject.SetActive(false);


        ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/ui.abd", "UI_Sprite_HugeHit", SoundManager.SoundType.Effect, this.gameObject);


        StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine("effect/ui.abd", bHitEffect, new ABFunction(DoLoadSkillHitEffect)
               , SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));

        Invoke("EffectEnd", delayPopupTime);
	}

    /// <summary>
    /// Places the hit effect at the selected slot's effect transform and plays an extra opening
    /// sound only when the load succeeded.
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

        Effect.transform.parent = effectTrans[slotNumber].transform;
        Effect.transform.localPosition = Vector3.zero;

        ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/ui.abd", "UI_contents_open", SoundManager.SoundType.Effect, this.gameObject);

        return true;
    }
	
	/// <summary>
	/// Plays the congratulation sound and runs the callback given to SetData, if any.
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
