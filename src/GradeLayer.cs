/*
 * Shows a grade as a centred row of star positions, each with a particle effect loaded from asset
 * bundles. Create starts one load of the enhancement effect and one star-effect load per grade,
 * then places the stars at once with SetGrade. Each completed star load is parented at
 * starPos[starCount], which then advances, so stars fill positions in the order loads finish.
 * CreateLastStar adds one star effect at the next position and loads another enhancement effect.
 * DestoryStar hides the lobby page's ldrController and destroys the tracked effects.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GradeLayer : MonoBehaviour
{
    /// <summary>
    /// 별 추가 이펙트 파일명
    /// </summary>
    public string _effectUIName = string.Empty;
    /// <summary>
    /// 별 등급변화 이펙트 파일명
    /// </summary>
    public string _effectUIName2 = string.Empty;
    /// <summary>
    /// 별 이펙트 참조 어셋번들명
    /// </summary>
    public string _effectAssetBundleName = string.Empty;

    /// <summary>
    /// 고급강화 이펙트 파일명
    /// </summary>
    public string _effectUIName3 = string.Empty;
    /// <summary>
    /// 고급강화 이펙트 참조 어셋번들명
    /// </summary>
    public string _effectAssetBundleName3 = string.Empty;
    /// <summary>
    /// 스타 파티클 이펙트 리스트
    /// </summary>
    public System.Collections.Generic.List<GameObject> _listStarEffect = new System.Collections.Generic.List<GameObject>();

    /// <summary>
    /// 강화/진급 등급 에 따른 별의 표시 추가
    /// </summary>
    public int rank;
    int _Grade;

    public int space = 30;
    public float starPaticleSize = 50.0f;

    UISprite _sprite;

    /// <summary>
    /// 별의 위치설정을 위한 포지션
    /// </summary>
    public Transform[] starPos;

    /// <summary>
    /// 마지막 별의 애니메이션이 완료된후 딜레이 시간을 가짐
    /// </summary>
    public float lastStartDelayTime;
    /// <summary>
    /// Next free index into starPos, shared by both star load callbacks.
    /// </summary>
    int starCount = 0;

    public Transform effectTrans3;
    GameObject loadGameObject3;

    public void DestoryStar()
    {
        LobbyPage.Instance.ldrController.SetVisible(false);

        foreach (GameObject go in _listStarEffect)
        {
            // DestroyImmediate removes the effects at once, so the list cleared below holds no
            // objects still waiting to be destroyed.
            DestroyImmediate(go);
        }

        if (loadGameObject3 != null)
            DestroyImmediate(loadGameObject3);

        _listStarEffect.Clear();
    }


    public void Create(int nGrade)
    {
        _Grade = nGrade;
        // Resetting to zero makes the first star that loads land at starPos[0]; earlier effects
        // are not destroyed here, only by DestoryStar.
        starCount = 0;

        StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(_effectAssetBundleName3, _effectUIName3, LoadPromotionEffect3, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));

        // Every star uses _effectUIName2; the loads run as parallel coroutines, so their finish
        // order is not fixed.
        for (int i = 0; i < _Grade; i++)
        {
            StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(_effectAssetBundleName, _effectUIName2, LoadPromotionEffect, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));
        }

        // Positions are set right away, before any effect arrives.
        SetGrade(_Grade);
    }

    public void CreateLastStar()
    {
        StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(_effectAssetBundleName, _effectUIName2, LoadPromotionEffect2, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));
        StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(_effectAssetBundleName3, _effectUIName3, LoadPromotionEffect3, SafeInstantiater.InstantiateType.Effect, true, ABLoadingType.Lobby));
    }

    bool LoadPromotionEffect( UnityEngine.Object obj , string abName )
    {
        GameObject effect = obj as GameObject;

        if (effect != null)
        {
            effect.gameObject.SetActive(false);
            // starPos must have more entries than the number of star loads started since the last
            // Create, or this index is out of range.
            effect.transform.parent = starPos[starCount].transform;
            effect.transform.localPosition = Vector3.zero;
            effect.gameObject.SetActive(true);
            _listStarEffect.Add(effect);
        }
        // The index moves on even when the load gave no object, so a failed load leaves its
        // position empty.
        starCount++;

        return true;
    }
    bool LoadPromotionEffect2( UnityEngine.Object obj , string abName )
    {
        GameObject effect = obj as GameObject;

        if (effect != null)
        {
            effect.gameObject.SetActive(false);
            effect.transform.parent = starPos[starCount].transform;
            effect.transform.localPosition = Vector3.zero;
            effect.gameObject.SetActive(true);
            _listStarEffect.Add(effect);
        }
        starCount++;

        return true;
    }

    bool LoadPromotionEffect3( UnityEngine.Object obj , string abName )
    {
        // Only the newest enhancement effect is held, and DestoryStar destroys only that one.
        loadGameObject3 = obj as GameObject;
        loadGameObject3.transform.parent = effectTrans3.transform;
        loadGameObject3.transform.localPosition = Vector3.zero;
        
        return true;
    }

    public void SetGrade(int nGrade)
    {
        float gap = 0.0f;
        // Offset that centres the row: with size 50, space 30 and 3 stars, (150 + 60) * -0.5 + 25
        // = -80, giving x = -80, 0 and 80.
        gap = ((starPaticleSize * nGrade) + (space * (nGrade - 1))) * -0.5f + (starPaticleSize * 0.5f);

        for (int num = 0; num < nGrade; num++)
        {
            // Positions at index nGrade and above are not deactivated here, so stars from a higher
            // earlier grade stay active.
            starPos[num].gameObject.SetActive(true);
			starPos[num].transform.localPosition = new Vector3(num * (space + starPaticleSize) + gap , 0, 0);
        }
    }
}
