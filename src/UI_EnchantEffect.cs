/*
 * Plays the enchant animation in which material cards fly into the main hero. SetData fills the
 * slots and records the card count. EffectStart resets the card tweens and fades in the
 * background, and Step1 to Step4 slide the cards out, attach card effects, and move the cards one
 * by one along named iTween paths. Step2 schedules Step3 after cardVisibleDelayTime, and Step3
 * schedules Step4 after cardMoveStartTime. Each arrival calls HitEffect, and the last one plays
 * the big hit and calls EffectEnd after delayPopupTime, which runs the callback from SetData.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
public class UI_EnchantEffect : MonoBehaviour 
{
	public GameObject[] materialSlotRoot;
    public float delayPopupTime = 1f;
    public HeroSlot mainSlot;
    public HeroSlot[] materialSlot;

	public GameObject hitTransform;

	public GameObject[] EmptySlot;

	public string cardEffect;
	public string sHitEffect;
	public string bHitEffect;

	public float cardVisibleDelayTime;//카드 나오는 딜레이,,
	public float cardMoveStartTime;//밀이동 시작 딜레이
	public float cardMoveTime;//이동 속도
	public float nextCardTime;//연속으로 나올

	public float bigEffectLastCardStartTime;
	public iTween.EaseType easeType;
	public string[] pathName;

	public GameObject backgorundBlack;

	/// <summary>
	/// Number of materials from the last non-empty SetData. It bounds every per-card loop and the
	/// hit count, and an empty list leaves the old value.
	/// </summary>
	public int slotCount;

	System.Action callBack;

    public float delayTimeMoveSound = 0.5f;
	
	public void SetData(long mainHeroKey, List<long> listMaterial, System.Action funk)
    {
		callBack = funk;

		if(mainSlot)
		{
            mainSlot.Display(mainHeroKey);
		}

		for (int i = 0; i < EmptySlot.Length; i++)
		{
			EmptySlot[i].gameObject.SetActive(false);
		}

		if (listMaterial != null && listMaterial.Count > 0)
		{
			slotCount = listMaterial.Count;
			
			// Assumes that EmptySlot and materialSlot hold at least as many entries as the list.
			for (int i = 0; i < listMaterial.Count; i++)
			{
				EmptySlot[i].gameObject.SetActive(true);
                materialSlot[i].Display(listMaterial[i]);
			}
		}
	}

	public void EffectStart()
	{
		gameObject.SetActive(true);

        // Removes the card and hit effects from the previous run.
        foreach(GameObject go in cardEffects)
        {
            DestroyImmediate(go);
        }

		for (int i = 0; i < materialSlotRoot.Length; i++)
		{
			TweenPosition position = materialSlotRoot[i].GetComponent<TweenPosition>();

			if (position)
			{
				position.tweenFactor = 0f;
				position.transform.localPosition = position.from;
			}

			TweenRotation rotation = materialSlotRoot[i].GetComponent<TweenRotation>();

			if (rotation)
			{
				rotation.tweenFactor = 0f;

				rotation.transform.localRotation = Quaternion.identity;
			}

			TweenScale scale = materialSlotRoot[i].GetComponent<TweenScale>();

			if (scale)
			{
				scale.tweenFactor = 0f;

				// Scale resets uniformly to the tween's starting x value.
				scale.transform.localScale = Vector3.one * scale.from.x;
			}
		}

		for (int i = 0; i < materialSlotRoot.Length; i++)
		{
			// Only the first slotCount card roots are shown; with 3 materials and 5 roots, roots 3
			// and 4 are hidden.
			materialSlotRoot[i].gameObject.SetActive(i < slotCount);
		}

		TweenAlpha tweenAlpha = backgorundBlack.GetComponent<TweenAlpha>();

		if (tweenAlpha)
		{
			tweenAlpha.tweenFactor = 0f;

			tweenAlpha.PlayForward();
		}
	}

	public void Step1()
	{
        ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/ui.abd", "UI_Sprite_Up", SoundManager.SoundType.Effect, gameObject);

		for (int i = 0; i < slotCount; i++)
		{
			TweenPosition position = materialSlotRoot[i].GetComponent<TweenPosition>();

			if (position)
			{
				position.tweenFactor = 0f;

				position.PlayForward();
			}
		}
	}

	public void Step2()
	{
		// effectNumber picks the card root for the next loaded effect, so effects are matched to
		// roots in the order their loads finish.
		effectNumber = 0;

        for (int i = 0; i < slotCount; i++)
        {
            StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine("effect/ui.abd", cardEffect
                , DoLoadSkillUpEffect, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));
        }
		Invoke("Step3", cardVisibleDelayTime);
	}
    List<GameObject> cardEffects = new List<GameObject>();
    bool DoLoadSkillUpEffect(UnityEngine.Object obj, string abName)
    {
        // A failed load unloads the bundle and does not advance effectNumber.
        if (obj == null)
        {
            AssetBundleManager.UnloadAssetBundle(abName);
            return false;
        }

        cardEffects.Add((GameObject)obj);
        GameObject target = (GameObject)obj;

        target.transform.parent = materialSlotRoot[effectNumber].transform;
        target.transform.localPosition = Vector3.zero;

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

        for (int i = 0; i < slotCount; i++ )
        {

            // The wait comes before each card, so the first card also waits nextCardTime. With 0.2
            // and 3 cards, the cards leave at 0.2, 0.4 and 0.6 seconds.
            yield return new WaitForSeconds(nextCardTime);
            ISingletonWithPrefab<SoundManager>.Instance.DelayPlayOnShotByAB("sound/ui.abd", "UI_Sprite_Fly", SoundManager.SoundType.Effect, gameObject, delayTimeMoveSound);
            // pathName[i] must name an iTweenPath. On arrival, iTween calls HitEffect on this
            // object and passes the card root.
            iTween.MoveTo(materialSlotRoot[i], iTween.Hash(  "path", iTweenPath.GetPath(pathName[i])
                                        ,"time", cardMoveTime
                                        ,"easetype", easeType
                                        ,"oncomplete","HitEffect"
                                        , "oncompletetarget", gameObject
                                        , "oncompleteparams", materialSlotRoot[i] ));

			TweenRotation tweenRotation = materialSlotRoot[i].GetComponent<TweenRotation>();

			if (tweenRotation)
			{
				tweenRotation.tweenFactor = 0f;
				tweenRotation.PlayForward();
			}

			TweenScale tweenScale = materialSlotRoot[i].GetComponent<TweenScale>();

			if (tweenScale)
			{
				tweenScale.tweenFactor = 0f;

				tweenScale.PlayForward();
			}
        }
	}
    int count = 0;
    int effectNumber = 0;
	/// <summary>
	/// Hides the arrived card and counts it. Only the card that brings count to slotCount gets the
	/// big hit, its sound and EffectEnd; earlier cards get the small hit.
	/// </summary>
	public void HitEffect(GameObject targetOb)
	{
        targetOb.gameObject.SetActive(false);

        count++;

		if (slotCount == count)
		{
			ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/ui.abd", "UI_Sprite_HugeHit", SoundManager.SoundType.Effect, gameObject);
            StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine("effect/ui.abd", bHitEffect
                , DoLoadSkillHitEffect, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));
            Invoke("EffectEnd", delayPopupTime);
		}
		else
		{
			ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/ui.abd", "UI_Sprite_Hit", SoundManager.SoundType.Effect, gameObject);
            StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine("effect/ui.abd", sHitEffect
                , DoLoadSkillHitEffect, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));
		}
	}

    /// <summary>
    /// Hit effects sit under hitTransform and join cardEffects, so the next EffectStart removes
    /// them.
    /// </summary>
    bool DoLoadSkillHitEffect(UnityEngine.Object obj, string abName)
    {
        if (obj == null)
        {
            AssetBundleManager.UnloadAssetBundle(abName);
            return false;
        }

        cardEffects.Add((GameObject)obj);
        GameObject target = (GameObject)obj;
        target.transform.parent = hitTransform.transform;
        target.transform.localPosition = Vector3.zero;
        return true;
    }

	public void EffectEnd()
	{
		ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB("sound/ui.abd", "UI_Congratulation", SoundManager.SoundType.Effect, gameObject);
		
		if(callBack != null)
			callBack();
	}
}
