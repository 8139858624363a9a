/*
 * Releases the asset bundle groups of the other scenes when the loading scene wakes and forces a
 * full garbage collection. One frame later it raises ClientGameDefine.loadingSceneComplete, so
 * code waiting on that flag runs only after this cleanup and a first frame.
 */
using System;
using System.Collections;
using UnityEngine;

public class LoadingScene : MonoBehaviour
{
    void Awake()
    {
        ISingletonDontDestroy<AssetBundleManager>.Instance.UnloadAssetBundleList(ABLoadingType.Lobby, false);
        ISingletonDontDestroy<AssetBundleManager>.Instance.UnloadAssetBundleList(ABLoadingType.HeroDisplay, false);
        ISingletonDontDestroy<AssetBundleManager>.Instance.UnloadAssetBundleList(ABLoadingType.HeroOpen, false);
        ISingletonDontDestroy<AssetBundleManager>.Instance.UnloadAssetBundleList(ABLoadingType.Cinematic, false);
        ISingletonDontDestroy<AssetBundleManager>.Instance.UnloadAssetBundleList(ABLoadingType.BattleScene, false);
        ISingletonDontDestroy<AssetBundleManager>.Instance.UnloadAssetBundleList(ABLoadingType.HeroIcon, false);
        ISingletonDontDestroy<AssetBundleManager>.Instance.UnloadAssetBundleList(ABLoadingType.COMMON_EFFECT, false);
        // Collection runs after all unloads so memory released by those bundles can be reclaimed.
        // WaitForPendingFinalizers blocks until the finalizers have run.
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();

		StartCoroutine(DelayFlag());
    }

    IEnumerator DelayFlag()
    {
        // Resumes on the next frame before the flag is set.
        yield return null;

        ClientGameDefine.loadingSceneComplete = true;
    }
}
