/*
 * Loads Unity asset bundles from a local folder, with their dependencies and reference counts, and
 * hands the loaded assets, textures or scenes to caller callbacks. All bundle state is static and
 * shared: LoadAssetBundleInternal queues a URL and registers a placeholder entry, the
 * DownloadAssetBundle coroutine started in Start fetches queued URLs one at a time with WWW, and
 * Update advances each pending load operation until it reports completion. Initialize must run
 * first so the base URL and manifest are in place; until the manifest is set, bundles load without
 * variant remapping or dependency loading. Each successful asset or level load adds a (tag, name)
 * entry to an unload list, and the UnloadAssetBundleList family later releases bundles by tag
 * through UnloadAssetBundle2.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AssetBundleManager : ISingletonDontDestroy<AssetBundleManager>
{
    /// <summary>
    /// Suffix added to the platform folder name to form the manifest bundle's file name in
    /// Initialize.
    /// </summary>
    const string extension = ".abd";

    /// <summary>
    /// Variant suffixes in order of preference; RemapVariantName prefers the variant with the
    /// lowest index here.
    /// </summary>
    static string[] m_Variants = new string[0];
    /// <summary>
    /// One entry per bundle name, created as a placeholder before the download starts, so a
    /// repeated request for the same name only raises its reference count.
    /// </summary>
    static Dictionary<string, LoadedAssetBundle> m_LoadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();
    static Dictionary<string, WWW> m_DownloadingWWWs = new Dictionary<string, WWW>();
    /// <summary>
    /// Download errors by bundle name; an entry here makes GetLoadedAssetBundle return null for
    /// that bundle.
    /// </summary>
    static Dictionary<string, string> m_DownloadingErrors = new Dictionary<string, string>();
    /// <summary>
    /// Operations that Update advances each frame until their Update returns false.
    /// </summary>
    static List<AssetBundleLoadOperation> m_InProgressOperations = new List<AssetBundleLoadOperation>();
    /// <summary>
    /// Dependency names (already remapped) recorded by LoadDependencies the first time a bundle is
    /// requested; unloading uses the same list.
    /// </summary>
    static Dictionary<string, string[]> m_Dependencies = new Dictionary<string, string[]>();
    static string m_BaseDownloadingURL = string.Empty;
    static AssetBundleManifest m_AssetBundleManifest = null;
    /// <summary>
    /// URLs waiting for DownloadAssetBundle; an item leaves this queue as soon as its download
    /// starts.
    /// </summary>
    static Queue<LoadingQueueItem> m_LoadingQueue = new Queue<LoadingQueueItem>();
    /// <summary>
    /// Set to the requested name at the start of LoadDependencies and used in the invalid-hash
    /// error message.
    /// </summary>
    static string preName = string.Empty;

    public struct LoadingQueueItem
    {
        public string url;
        public string assetBundleName;
    }

    /// <summary>
    /// Instance wrapper over the shared static shutdown flag that every loader checks before
    /// calling back.
    /// </summary>
    public bool ShuttingDown
    {
        get { return ISingletonDontDestroy<AssetBundleManager>.isShuttingDown; }
        set { ISingletonDontDestroy<AssetBundleManager>.isShuttingDown = value; }
    }

    /// <summary>
    /// One entry in the unload list: the loading tag a bundle was registered under and the bundle
    /// name.
    /// </summary>
    struct UnloadABItem
    {
        ABLoadingType abTag_;
        string abName_;

        public ABLoadingType abTag { get { return abTag_; } set { abTag_ = value; } }
        public string abName { get { return abName_; } set { abName_ = value; } }
    }

    /// <summary>
    /// The same bundle name can appear many times, once per successful load, and each entry
    /// releases one reference when it is processed.
    /// </summary>
    List<UnloadABItem> m_lstUnloadAssetBundle = new List<UnloadABItem>();

    /// <summary>
    /// Called after an asset or level load completes, so that a later UnloadAssetBundleList call
    /// for the same tag can release the bundle.
    /// </summary>
    void AddDataInUnloadAssetBundleList(ABLoadingType abTag, string abName)
    {
        UnloadABItem tempUnloadABItem;
        tempUnloadABItem = new UnloadABItem();
        tempUnloadABItem.abTag = abTag;
        tempUnloadABItem.abName = abName;
        m_lstUnloadAssetBundle.Add(tempUnloadABItem);
    }
    /// <summary>
    /// Unload에 실패했던 AssetBundle에 대한 처리
    /// </summary>
    /// <param name="abTag"></param>
    /// <param name="forceUnlaod"></param>
    public void UnloadAssetBundleInList(ABLoadingType abTag, string abName, bool forceUnload = false)
    {
        int i;

        // Walks backwards so RemoveAt does not shift entries that have not been visited yet; every
        // entry matching both tag and name is released and removed, not only the first.
        for (i = m_lstUnloadAssetBundle.Count - 1; i > -1; i--)
        {
            if (m_lstUnloadAssetBundle[i].abTag == abTag)
            {
                if (m_lstUnloadAssetBundle[i].abName == abName)
                {
                    UnloadAssetBundle2(m_lstUnloadAssetBundle[i].abName, forceUnload);
                    m_lstUnloadAssetBundle.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// Releases every listed bundle with the given tag, one UnloadAssetBundle2 call per list entry.
    /// </summary>
    public void UnloadAssetBundleList(ABLoadingType abTag, bool forceUnload = false)
    {
        int i;

        if (forceUnload == false)
        {
            for (i = m_lstUnloadAssetBundle.Count - 1; i > -1; i--)
            {
                if (m_lstUnloadAssetBundle[i].abTag == abTag)
                {
                    UnloadAssetBundle2(m_lstUnloadAssetBundle[i].abName, forceUnload);
                    m_lstUnloadAssetBundle.RemoveAt(i);
                }
            }
        }
        else
        {
            // Forced path: entries whose bundle is no longer registered, failed to download or
            // lacks a dependency are only dropped from the list.
            for (i = m_lstUnloadAssetBundle.Count - 1; i > -1; i--)
            {
                if (m_lstUnloadAssetBundle[i].abTag == abTag)
                {
                    string ab_error = string.Empty;
                    LoadedAssetBundle loadedAssetBundle = GetLoadedAssetBundle(m_lstUnloadAssetBundle[i].abName, out ab_error);

                    if (loadedAssetBundle == null)
                    {
                        m_lstUnloadAssetBundle.RemoveAt(i);
                    }
                    else
                    {
                        // Repeats the release once per current reference; with forceUnload true
                        // the first call already unloads and removes the bundle, so the later
                        // passes find no entry in GetLoadedAssetBundle and return early.
                        for (int j = 0; j < loadedAssetBundle.m_ReferencedCount; j++)
                        {
                            UnloadAssetBundle2(m_lstUnloadAssetBundle[i].abName, forceUnload);
                        }
                        m_lstUnloadAssetBundle.RemoveAt(i);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Processes every list entry regardless of tag.
    /// </summary>
    public void UnloadAssetBundleListAll(bool forceUnload = false)
    {
        int i;

        if (forceUnload == false)
        {
            for (i = m_lstUnloadAssetBundle.Count - 1; i > -1; i--)
            {
                UnloadAssetBundle2(m_lstUnloadAssetBundle[i].abName, forceUnload);
                m_lstUnloadAssetBundle.RemoveAt(i);
            }
        }
        else
        {
            // Unlike the tag-based forced overloads, this makes one forced UnloadAssetBundle2 call
            // per registered entry.
            for (i = m_lstUnloadAssetBundle.Count - 1; i > -1; i--)
            {
                string ab_error = string.Empty;
                LoadedAssetBundle loadedAssetBundle = GetLoadedAssetBundle(m_lstUnloadAssetBundle[i].abName, out ab_error);

                if (loadedAssetBundle == null)
                {
                    m_lstUnloadAssetBundle.RemoveAt(i);
                }
                else
                {
                    UnloadAssetBundle2(m_lstUnloadAssetBundle[i].abName, forceUnload);
                    m_lstUnloadAssetBundle.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// Same as the tag overload, but entries whose name is in filterNames stay in the list and stay
    /// loaded; filterNames must not be null.
    /// </summary>
    public void UnloadAssetBundleList(ABLoadingType abTag, List<string> filterNames, bool forceUnload = false)
    {
        int i;

        if (forceUnload == false)
        {
            for (i = m_lstUnloadAssetBundle.Count - 1; i > -1; i--)
            {
                if (m_lstUnloadAssetBundle[i].abTag == abTag)
                {
                    if (filterNames.Contains(m_lstUnloadAssetBundle[i].abName))
                        continue;

                    UnloadAssetBundle2(m_lstUnloadAssetBundle[i].abName, forceUnload);
                    m_lstUnloadAssetBundle.RemoveAt(i);
                }
            }
        }
        else
        {
            for (i = m_lstUnloadAssetBundle.Count - 1; i > -1; i--)
            {
                if (m_lstUnloadAssetBundle[i].abTag == abTag)
                {
                    if (filterNames.Contains(m_lstUnloadAssetBundle[i].abName))
                        continue;

                    string ab_error = string.Empty;
                    LoadedAssetBundle loadedAssetBundle = GetLoadedAssetBundle(m_lstUnloadAssetBundle[i].abName, out ab_error);

                    if (loadedAssetBundle == null)
                    {
                        m_lstUnloadAssetBundle.RemoveAt(i);
                    }
                    else
                    {
                        for (int j = 0; j < loadedAssetBundle.m_ReferencedCount; j++)
                        {
                            UnloadAssetBundle2(m_lstUnloadAssetBundle[i].abName, forceUnload);
                        }
                        m_lstUnloadAssetBundle.RemoveAt(i);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Releases every entry regardless of tag; OnDestroy calls it with forceUnload true.
    /// </summary>
    public void UnloadAssetBundleList(bool forceUnload = false)
    {
        int i;

        if (forceUnload == false)
        {
            for (i = m_lstUnloadAssetBundle.Count - 1; i > -1; i--)
            {
                UnloadAssetBundle2(m_lstUnloadAssetBundle[i].abName, forceUnload);
                m_lstUnloadAssetBundle.RemoveAt(i);
            }
        }
        else
        {
            for (i = m_lstUnloadAssetBundle.Count - 1; i > -1; i--)
            {
                string ab_error = string.Empty;
                LoadedAssetBundle loadedAssetBundle = GetLoadedAssetBundle(m_lstUnloadAssetBundle[i].abName, out ab_error);
                
                if (loadedAssetBundle == null)
                {
                    m_lstUnloadAssetBundle.RemoveAt(i);
                }
                else
                {
                    for (int j = 0; j < loadedAssetBundle.m_ReferencedCount; j++)
                    {
                        UnloadAssetBundle2(m_lstUnloadAssetBundle[i].abName, forceUnload);
                    }
                    m_lstUnloadAssetBundle.RemoveAt(i);
                }
            }
        }
    }

    /// <summary>
    /// Sets the base URL to the download folder as a file URL, loads the manifest bundle named
    /// after the platform folder plus the extension, waits for it, then calls func with a null
    /// object and an empty name.
    /// </summary>
    public IEnumerator Initialize(ABFunction func)
    {
        var platformFolderForAssetBundles = ClientUtilityDefine.GetPlatformFolderForAssetBundles();

        // 받은 AssetBudnle을 불러오는 장소로 파일경로 변경
        var dataPath = "file:///" + ClientGlobalDefine.GetAssetBundlePathToDownloading() + "/";

        AssetBundleManager.BaseDownloadingURL = dataPath;
        // The manifest is loaded with the manifest flag, so its name is neither remapped nor
        // checked for dependencies.
        AssetBundleLoadManifestOperation request = AssetBundleManager.LoadManifest(platformFolderForAssetBundles + AssetBundleManager.extension);
        if (request != null)
        {
            yield return StartCoroutine(request);
        }
        func(null, string.Empty);
    }

    /// <summary>
    /// Coroutine form of DoLoad, for callers that need to wait until the callback has run.
    /// </summary>
    public IEnumerator DoLoadCoroutine(string assetBundleName, string assetName, ABFunction func, SafeInstantiater.InstantiateType createType, bool autoInstantiate = true, ABLoadingType abTag = ABLoadingType.None)
    {
        yield return StartCoroutine(InnerLoad(assetBundleName, assetName, func, createType, autoInstantiate, abTag));
    }

    /// <summary>
    /// Starts the load without waiting; the caller gets control back at once.
    /// </summary>
    public void DoLoadByPlayMaker(string assetBundleName, string assetName, ABFunction func, SafeInstantiater.InstantiateType createType, bool autoInstantiate = true, ABLoadingType abTag = ABLoadingType.None)
    {
        StartCoroutine(DoLoadCoroutine(assetBundleName, assetName, func, createType, autoInstantiate, abTag));
    }

    /// <summary>
    /// Fire-and-forget load; func is called only if the asset loads and the manager is not shutting
    /// down.
    /// </summary>
    public void DoLoad(string assetBundleName, string assetName, ABFunction func, SafeInstantiater.InstantiateType createType, bool autoInstantiate = true, ABLoadingType abTag = ABLoadingType.None)
    {
        StartCoroutine(InnerLoad(assetBundleName, assetName, func, createType, autoInstantiate, abTag));
    }

    /// <summary>
    /// DoLoad 함수와의 차이점은 TDB 돌리면서 몬스터 스포너, 몬스터 등을 만들어 낼 때 함수 하나하나를 실행시키는 데에 드는 렉을 최소화하기위해 아예 Coroutine 함수 레벨에서 tdb의 num을 받아서 마지막에 스포너 생성해주는 코드 참조
    /// </summary>
    /// <param name="assetBundleName"></param>
    /// <param name="assetName"></param>
    /// <param name="func"></param>
    /// <param name="tdbID"></param>
    /// <param name="createType"></param>
    /// <param name="autoInstantiate"></param>
    /// <param name="abTag"></param>
    /// <returns></returns>
    public IEnumerator DoLoadCoroutine(string assetBundleName, string assetName, ABFunctionTDBID func, int tdbID, SafeInstantiater.InstantiateType createType, bool autoInstantiate = true, ABLoadingType abTag = ABLoadingType.None)
    {
        // A null request means shutdown or an invalid bundle hash; the callback is then never
        // called.
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(UnityEngine.Object));
        if (request == null)
        {
            yield break;
        }

        yield return StartCoroutine(request);

        UnityEngine.Object prefab = request.GetAsset<UnityEngine.Object>();

        // The unload list entry is added only for a non-null asset; if the asset is missing,
        // nothing is registered for release.
        if (prefab != null)
        {
            if (abTag != ABLoadingType.None)
            {
                AddDataInUnloadAssetBundleList(abTag, assetBundleName);
            }
            else
            {
                // An untagged load is registered under the current global loading type, so it is
                // released together with that type's bundles.
                AddDataInUnloadAssetBundleList(Main.CurrentABType, assetBundleName);
            }
            if (autoInstantiate == true)
            {
                if (!isShuttingDown)
                {
                    func(ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(prefab, createType), tdbID);
                }
            }
            else
            {
                if (!isShuttingDown)
                {
                    func(prefab, tdbID);
                }
            }
        }
    }

    /// <summary>
    /// Variant that serves several callbacks from one load; with autoInstantiate they all receive
    /// the same single instance.
    /// </summary>
    public IEnumerator DoLoadCoroutine(string assetBundleName, string assetName, List<ABFunctionTDBID> funcList, int tdbID, SafeInstantiater.InstantiateType createType, bool autoInstantiate = true, ABLoadingType abTag = ABLoadingType.None)
    {
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(UnityEngine.Object));
        if (request == null)
        {
            yield break;
        }

        yield return StartCoroutine(request);

        UnityEngine.Object prefab = request.GetAsset<UnityEngine.Object>();
        // The count is taken once, after the load has finished, so callbacks added to funcList
        // after that are not called.
        int funcCount = funcList.Count;
        int count = 0;

        if (prefab != null)
        {
            if (abTag != ABLoadingType.None)
            {
                AddDataInUnloadAssetBundleList(abTag, assetBundleName);
            }
            else
            {
                AddDataInUnloadAssetBundleList(Main.CurrentABType, assetBundleName);
            }
            if (autoInstantiate == true)
            {
                // Instantiated before the loop and even if the shutdown flag is set, since only
                // the callback calls are guarded.
                UnityEngine.Object go = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(prefab, createType);
                for (count = 0; count < funcCount; ++count)
                {
                    if (!isShuttingDown)
                    {
                        funcList[count](go, tdbID);
                    }
                }
            }
            else
            {
                for (count = 0; count < funcCount; ++count)
                {
                    if (!isShuttingDown)
                    {
                        funcList[count](prefab, tdbID);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loads a GameObject and passes the four extra values through to func unchanged.
    /// </summary>
    public IEnumerator DoLoadScenarioBattle(string assetBundleName, string assetName, ABFunctionScenarioBattle func, int param1, TypeMONSTERTYPE.MONSTER_TYPE param2, ClientGameDefine.ObjectType param3, int param4, SafeInstantiater.InstantiateType createType, bool autoInstantiate = true)
    {
        yield return StartCoroutine(InnerLoadScenarioBattle(assetBundleName, assetName, func, param1, param2, param3, param4, createType, autoInstantiate));
    }

    /// <summary>
    /// Fire-and-forget level load for callers that cannot wait on a coroutine.
    /// </summary>
    public void DoLoadLevelByPlayMaker(string assetBundleName, string assetName, ABFunction func, bool _additive = false)
    {
        StartCoroutine(DoLoadLevel(assetBundleName, assetName, func, _additive));
    }

    /// <summary>
    /// Wraps a single callback in a list so both overloads share InnerLoadLevel; a null func is
    /// passed as a null list.
    /// </summary>
    public IEnumerator DoLoadLevel(string assetBundleName, string assetName, ABFunction func, bool _additive = false)
    {
        if (func == null)
        {
            yield return StartCoroutine(InnerLoadLevel(assetBundleName, assetName, null, _additive));
        }
        else
        {
            List<ABFunction> abList = new List<ABFunction>();
            abList.Add(func);
            yield return StartCoroutine(InnerLoadLevel(assetBundleName, assetName, abList, _additive));
        }
    }

    public IEnumerator DoLoadLevel(string assetBundleName, string assetName, List<ABFunction> funcs, bool _additive = false)
    {
        yield return StartCoroutine(InnerLoadLevel(assetBundleName, assetName, funcs, _additive));
    }

    public IEnumerator DoLoadCinematicUnit(string assetBundleName, string assetName, ABFunctionCinematicUnit func, HutongGames.PlayMaker.Actions.CinematicUnitSpawn _spawnInfo, SafeInstantiater.InstantiateType createType)
    {
        yield return StartCoroutine(InnerLoadCinematicUnit(assetBundleName, assetName, func, _spawnInfo, createType));
    }

    public IEnumerator DoLoadCoroutineTexture(string assetBundleName, string assetName, UITexture tex, ABFunctionUITexture func = null, SafeInstantiater.InstantiateType createType = SafeInstantiater.InstantiateType.UI, bool autoInstantiate = true, ABLoadingType abTag = ABLoadingType.None)
    {
        yield return StartCoroutine(InnerLoadTexture(assetBundleName, assetName, tex, func, createType, autoInstantiate, abTag));
    }

    /// <summary>
    /// Shared body of DoLoad and DoLoadCoroutine: waits for the asset operation, registers the
    /// bundle under abTag (or the current type), then passes either a fresh instance or the loaded
    /// asset itself to func with the bundle name.
    /// </summary>
    public IEnumerator InnerLoad(string assetBundleName, string assetName, ABFunction func, SafeInstantiater.InstantiateType createTyp, bool autoInstantiate, ABLoadingType abTag)
    {
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(UnityEngine.Object));
        if (request == null)
        {
                yield break;
        }

        
        yield return StartCoroutine(request);

        UnityEngine.Object prefab = request.GetAsset<UnityEngine.Object>();

        if (prefab != null)
        {
            if (abTag != ABLoadingType.None)
            {
                AddDataInUnloadAssetBundleList(abTag, assetBundleName);
            }
            else
            {
                AddDataInUnloadAssetBundleList(Main.CurrentABType, assetBundleName);
            }
            if (autoInstantiate == true)
            {
                if (!isShuttingDown)
                {
                    func(ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(prefab, createTyp), assetBundleName);
                }
            }
            else
            {
                if (!isShuttingDown)
                {
                    func(prefab, assetBundleName);
                }
            }
        }
    }
    
    public IEnumerator InnerLoadScenarioBattle(string assetBundleName, string assetName, ABFunctionScenarioBattle func, int param1, TypeMONSTERTYPE.MONSTER_TYPE param2, ClientGameDefine.ObjectType param3, int param4, SafeInstantiater.InstantiateType createTyp, bool autoInstantiate)
    {
        // Requests the asset as GameObject, so an asset of another type yields a null prefab and
        // no callback.
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject));
        if (request == null)
        {
            yield break;
        }

        yield return StartCoroutine(request);

        GameObject prefab = request.GetAsset<GameObject>();

        if (prefab != null)
        {
            // Always registered under the current global loading type; this path takes no tag.
            AddDataInUnloadAssetBundleList(Main.CurrentABType, assetBundleName);
            if (autoInstantiate == true)
            {
                if (!isShuttingDown)
                {
                    func(ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(prefab, createTyp), param1, param2, param3, param4);
                }
            }
            else
            {
                if (!isShuttingDown)
                {
                    func(prefab, param1, param2, param3, param4);
                }
            }
        }
    }

    /// <summary>
    /// The level operation in progress, readable from outside for progress; a second level load
    /// overwrites it and the first to finish sets it back to null.
    /// </summary>
    public AssetBundleLoadLevelOperation sceneRequest = null;
    IEnumerator InnerLoadLevel(string assetBundleName, string levelName, List<ABFunction> func, bool isAdditive)
    {
        int listCount = 0;
        // LoadLevelAsync has no shutdown check and ignores the dependency result, so the only null
        // case here is a failed cast.
        sceneRequest = AssetBundleManager.LoadLevelAsync(assetBundleName, levelName, isAdditive) as AssetBundleLoadLevelOperation;
        if (sceneRequest == null)
                yield break;

        yield return StartCoroutine(sceneRequest);
        // Registered for release whatever the level load produced, since no result is checked.
        AddDataInUnloadAssetBundleList(Main.CurrentABType, assetBundleName);
        if (func != null)
        {
            listCount = 0;
            for (listCount = 0; listCount < func.Count; ++listCount)
            {
                if (!isShuttingDown)
                {
                    // Level callbacks get a null object; the bundle name identifies which load
                    // finished.
                    func[listCount](null, assetBundleName);
                }
            }
        }
        else
        {
            UnloadAssetBundle(assetBundleName);
        }

        sceneRequest = null;
    }

    IEnumerator InnerLoadCinematicUnit(string assetBundleName, string assetName, ABFunctionCinematicUnit func, HutongGames.PlayMaker.Actions.CinematicUnitSpawn _spawnInfo, SafeInstantiater.InstantiateType createType)
    {
        // Unlike the other loaders, the prefab is always passed uninstantiated, together with the
        // spawn info.
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(GameObject));
        if (request == null)
            yield break;

        yield return StartCoroutine(request);

        GameObject prefab = request.GetAsset<GameObject>();

        if (prefab != null)
        {
            AddDataInUnloadAssetBundleList(Main.CurrentABType, assetBundleName);
            if (!isShuttingDown)
            {
                func(prefab, assetBundleName, _spawnInfo);
            }
        }
    }

    /// <summary>
    /// Loads a texture and either assigns it to tex directly or hands it to func along with tex.
    /// </summary>
    public IEnumerator InnerLoadTexture(string assetBundleName, string assetName, UITexture tex, ABFunctionUITexture func, SafeInstantiater.InstantiateType createTyp, bool autoInstantiate, ABLoadingType abTag)
    {
        AssetBundleLoadAssetOperation request = AssetBundleManager.LoadAssetAsync(assetBundleName, assetName, typeof(UnityEngine.Object));
        if(request == null)
            yield break;

        // The nested coroutine is started without being awaited, so this loop polls IsDone every
        // frame instead.
        StartCoroutine(request);


        // Waits until the whole operation is done before reading the asset, as the other loaders
        // do.
        while (!request.IsDone())
            yield return null;

        UnityEngine.Object prefab = request.GetAsset<UnityEngine.Object>();
        if (prefab != null)
        {
            if (abTag != ABLoadingType.None)
            {
                AddDataInUnloadAssetBundleList(abTag, assetBundleName);
            }
            else
            {
                AddDataInUnloadAssetBundleList(Main.CurrentABType, assetBundleName);
            }
            if (autoInstantiate == true)
            {
                // With no callback the result is cast to Texture2D and assigned to tex even during
                // shutdown; the cast throws if the asset is not a Texture2D, and tex must not be
                // null.
                if (func == null)
                {
                    Texture2D tex2D = (Texture2D)ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(prefab, createTyp);
                    tex.mainTexture = tex2D;
                }
                else
                {
                    if (!isShuttingDown)
                    {
                        func(ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(prefab, createTyp), assetBundleName, tex);
                    }
                }
            }
            else
            {
                if (func == null)
                {
                    Texture2D tex2D = (Texture2D)prefab;
                    tex.mainTexture = tex2D;
                }
                else
                {
                    if (!isShuttingDown)
                    {
                        func(prefab, assetBundleName, tex);
                    }
                }
            }
        }
    }

    /// <summary>
    /// True while any URL is still queued; the last download in progress has already been dequeued
    /// and is not counted.
    /// </summary>
    public bool IsLoading
    {
        get { return (0 == m_LoadingQueue.Count) ? false : true; }
    }

    /// <summary>
    /// Prefix joined directly with each bundle name to build its download URL, so it needs its
    /// trailing slash.
    /// </summary>
    public static string BaseDownloadingURL
    {
        get { return m_BaseDownloadingURL; }
        set { m_BaseDownloadingURL = value; }
    }

    /// <summary>
    /// Write-only; while it is null, variant remapping and dependency loading are skipped.
    /// </summary>
    public static AssetBundleManifest AssetBundleManifestObject
    {
        set { m_AssetBundleManifest = value; }
    }

    /// <summary>
    /// Returns the bundle's entry only when it has no recorded download error and every recorded
    /// dependency has an entry; otherwise returns null, with error set when a download error is
    /// recorded.
    /// </summary>
    public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
    {
        if (m_DownloadingErrors.TryGetValue(assetBundleName, out error))
            return null;

        LoadedAssetBundle bundle = null;
        m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle);
        // A placeholder entry added at queue time is not null, so this returns the entry even
        // while its download is still running.
        if (bundle == null)
            return null;

        // No dependencies are recorded, only the bundle itself is required.
        string[] dependencies = null;
        if (!m_Dependencies.TryGetValue(assetBundleName, out dependencies))
            return bundle;

        // Make sure all dependencies are loaded
        for (int i = 0; i < dependencies.Length; ++i)
        {
            string dependency = dependencies[i];
            if (m_DownloadingErrors.TryGetValue(assetBundleName, out error))
                return bundle;

            // Wait all the dependent assetBundles being loaded.
            LoadedAssetBundle dependentBundle;
            // A dependency that has no entry makes the whole bundle count as not ready.
            m_LoadedAssetBundles.TryGetValue(dependency, out dependentBundle);
            if (dependentBundle == null)
                return null;
        }

        return bundle;
    }

    /// <summary>
    /// Queues the manifest bundle and registers an operation that Update advances; the returned
    /// operation is what Initialize waits on.
    /// </summary>
    static AssetBundleLoadManifestOperation LoadManifest(string manifestAssetBundleName)
    {
        LoadAssetBundle(manifestAssetBundleName, true);
        var operation = new AssetBundleLoadManifestOperation(manifestAssetBundleName, "AssetBundleManifest", typeof(AssetBundleManifest));
        m_InProgressOperations.Add(operation);
        return operation;
    }

    /// <summary>
    /// Remaps variants and loads dependencies before the bundle itself; returns false only when
    /// LoadDependencies rejects the bundle, in which case the bundle itself is not queued.
    /// </summary>
    protected static bool LoadAssetBundle(string assetBundleName, bool isLoadingAssetBundleManifest = false)
    {
        if (!isLoadingAssetBundleManifest)
        {
            assetBundleName = RemapVariantName(assetBundleName);
        }

        // Load dependencies.
        if (!isLoadingAssetBundleManifest)
            if (!LoadDependencies(assetBundleName))
                return false;

        LoadAssetBundleInternal(assetBundleName, isLoadingAssetBundleManifest);

        return true;
    }
    /// <summary>
    /// Picks the preferred variant of a bundle name. For example, with m_Variants = {"hd", "sd"}
    /// and manifest bundles "ui.sd" and "ui.hd", a request for "ui.sd" compares "ui.sd" (index 1)
    /// with "ui.hd" (index 0) and returns "ui.hd".
    /// </summary>
    protected static string RemapVariantName(string assetBundleName)
    {
        if (m_AssetBundleManifest == null)
        {
            return assetBundleName;
        }

        string[] bundlesWithVariant = m_AssetBundleManifest.GetAllAssetBundlesWithVariant();

        // If the asset bundle doesn't have variant, simply return.
        if (System.Array.IndexOf(bundlesWithVariant, assetBundleName) < 0)
            return assetBundleName;

        string[] split = assetBundleName.Split('.');

        int bestFit = int.MaxValue;
        int bestFitIndex = -1;
        // Loop all the assetBundles with variant to find the best fit variant assetBundle.
        for (int i = 0; i < bundlesWithVariant.Length; i++)
        {
            string[] curSplit = bundlesWithVariant[i].Split('.');
            // Compares the part before the first dot; curSplit[1] assumes each variant bundle name
            // contains a dot.
            if (curSplit[0] != split[0])
                continue;

            int found = System.Array.IndexOf(m_Variants, curSplit[1]);

            // Variants not listed in m_Variants are ignored, and if none match, the requested name
            // is kept.
            if (found != -1 && found < bestFit)
            {
                bestFit = found;
                bestFitIndex = i;
            }
        }

        if (bestFitIndex != -1)
        {
            return bundlesWithVariant[bestFitIndex];
        }
        else
        {
            return assetBundleName;
        }
    }

    // Queues the assetBundle to be downloaded with WWW.
    protected static bool LoadAssetBundleInternal(string assetBundleName, bool isLoadingAssetBundleManifest)
    {
        // Already loaded.
        LoadedAssetBundle bundle = null;
        // An existing entry, even a placeholder still downloading, only gets its reference count
        // raised.
        m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle);
        if (bundle != null)
        {
            bundle.m_ReferencedCount++;
            return true;
        }

        if (m_DownloadingWWWs.ContainsKey(assetBundleName))
            return true;

        string url = m_BaseDownloadingURL + assetBundleName;

        LoadingQueueItem loadingItem;
        loadingItem.url = url;
        loadingItem.assetBundleName = assetBundleName;
        m_LoadingQueue.Enqueue(loadingItem);
        // Both the null WWW slot and the placeholder entry are added before the download begins,
        // so any further request for this name takes the reference-count branch above.
        m_DownloadingWWWs.Add(assetBundleName, null);
        m_LoadedAssetBundles.Add(assetBundleName, new LoadedAssetBundle(null));

        // False means "newly queued"; LoadAssetBundle ignores this value.
        return false;
    }

    /// <summary>
    /// Endless loop run from Start that downloads queued bundles one at a time, waiting a frame
    /// when the queue is empty.
    /// </summary>
    IEnumerator DownloadAssetBundle()
    {
        bool step = true;

        while (true)
        {
            if (step && m_LoadingQueue.Count > 0)
            {
                LoadingQueueItem item = m_LoadingQueue.Dequeue();
                WWW download = new WWW(item.url);
                // Replaces the null slot added at queue time with the live request.
                m_DownloadingWWWs[item.assetBundleName] = download;

                step = false;
                yield return download;
                step = true;

                if (download != null)
                {
                    // On failure the error is recorded, but the placeholder in
                    // m_LoadedAssetBundles stays, so GetLoadedAssetBundle reports the error
                    // instead of a bundle.
                    if (download.error != null)
                    {
                        m_DownloadingErrors[item.assetBundleName] = download.error;
                        m_DownloadingWWWs.Remove(item.assetBundleName);
                        download.Dispose();
                    }
                    else if (download.isDone)
                    {
                        // Fills the placeholder entry in place, so earlier reference-count
                        // increments on it are kept.
                        m_LoadedAssetBundles[item.assetBundleName].m_AssetBundle = download.assetBundle;
                        m_DownloadingWWWs.Remove(item.assetBundleName);
                        download.Dispose();
                    }
                }
            }
            else
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Hides any child named "(singleton) LoadingScreen" under the persistent root and then logs
    /// out through Main; LoadDependencies calls it when a bundle hash is invalid.
    /// </summary>
    public static void WrongAssetBundleLoadPopupOK()
    {
        var ui_root = ClientGameDefine.GetRoot(ClientGameDefine.RootType.DontDestroySingleton);
        if (ui_root)
        {
            int ui_nChild = ui_root.childCount;

            for (int i = 0; i < ui_nChild; ++i)
            {
                var go = ui_root.GetChild(i);
                if (go.name != "(singleton) LoadingScreen") continue;
                go.gameObject.SetActive(false);
            }
        }

        ISingletonDontDestroy<Main>.Instance.Logout();
    }

    // Load dependencies.
    protected static bool LoadDependencies(string assetBundleName)
    {
        preName = assetBundleName;

        if (m_AssetBundleManifest == null)
        {
            return true;
        }

        // Get dependecies from the AssetBundleManifest object..
        string[] dependencies = m_AssetBundleManifest.GetAllDependencies(assetBundleName);
        var temp_Hash = m_AssetBundleManifest.GetAssetBundleHash(assetBundleName);

        // An invalid hash means the name is not in the manifest: the shutdown flag stops every
        // later LoadAssetAsync and callback, the error message goes to CleanScene and Bugsnag, and
        // false makes LoadAssetAsync return null.
        if (temp_Hash.isValid == false)
        {
            isShuttingDown = true;

            WrongAssetBundleLoadPopupOK();

            string errorMessage = string.Format("{0} : {1}","Error", string.Format("Wrong AssetBundle : {0}, Pre AssetBundle : {1}", assetBundleName, preName));
            CleanScene.assetbundleErrMsg = errorMessage;

            Bugsnag.Notify(new InvalidOperationException(errorMessage));
            return false;
        }


        // Dependencies are remapped to the preferred variants before they are recorded, so loading
        // and unloading use the same names.
        for (int i = 0; i < dependencies.Length; i++)
            dependencies[i] = RemapVariantName(dependencies[i]);

        // Record and load all dependencies.
        if (!m_Dependencies.ContainsKey(assetBundleName))
            m_Dependencies.Add(assetBundleName, dependencies);

        for (int i = 0; i < dependencies.Length; i++)
        {
            LoadAssetBundleInternal(dependencies[i], false);
        }
        return true;
    }

    public static void UnloadAssetBundle(string assetBundleName, bool forceUnload = false)
    {
    }

    /// <summary>
    /// Releases one reference to the bundle and one to each recorded dependency, mirroring the
    /// increments made when it was loaded.
    /// </summary>
    public static void UnloadAssetBundle2(string assetBundleName, bool forceUnload = false)
    {
        UnloadAssetBundleInternal(assetBundleName, forceUnload);
        UnloadDependencies(assetBundleName, forceUnload);
    }

    protected static void UnloadDependencies(string assetBundleName, bool forceUnload = false)
    {
        string[] dependencies = null;
        // A bundle loaded while the manifest was null has no recorded dependencies, so only the
        // bundle itself is released.
        if (!m_Dependencies.TryGetValue(assetBundleName, out dependencies)) 
            return;

        foreach (var dependency in dependencies)
        {
            UnloadAssetBundleInternal(dependency, forceUnload);
        }
    }

    /// <summary>
    /// Without force the reference count drops by one and the bundle is unloaded and removed only
    /// at zero; with force it is unloaded and removed at once, whatever the count. Bundles that
    /// GetLoadedAssetBundle rejects are left untouched.
    /// </summary>
    protected static void UnloadAssetBundleInternal(string assetBundleName, bool forceUnload = false)
    {
        string error;
        LoadedAssetBundle bundle = GetLoadedAssetBundle(assetBundleName, out error);
        if (bundle == null)
            return;

        if (forceUnload == true)
        {
            // Unload(true) also destroys objects already loaded from the bundle; m_AssetBundle
            // must be non-null here.
            bundle.m_AssetBundle.Unload(true);
            m_LoadedAssetBundles.Remove(assetBundleName);
            return;
        }

        if (--bundle.m_ReferencedCount == 0)
        {
            bundle.m_AssetBundle.Unload(true);
            m_LoadedAssetBundles.Remove(assetBundleName);
        }
    }

    /// <summary>
    /// The download loop lives on this component, so no queued bundle downloads until Start has
    /// run.
    /// </summary>
    void Start()
    {
        StartCoroutine(DownloadAssetBundle());
    }

    void Update()
    {
        // The index advances only when the operation is kept, because RemoveAt shifts the next
        // operation into slot i.
        for (var i = 0; i < m_InProgressOperations.Count;)
        {
            if (!m_InProgressOperations[i].Update())
            {
                m_InProgressOperations.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
        // Debug hotkey that dumps every registered bundle with its reference count.
        if (Input.GetKeyUp(KeyCode.Insert))
        {
            LogListup();
        }
    }

    /// <summary>
    /// Returns null during shutdown or when the bundle's hash is invalid; otherwise queues the
    /// bundle with its dependencies and returns an operation that Update advances.
    /// </summary>
    public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, System.Type type)
    {
        if (isShuttingDown)
        { 
            return null;
        }
        AssetBundleLoadAssetOperation operation = null;

        // An empty asset name is only logged with the call stack; the load still goes ahead.
        if (assetName == null || assetName.Equals(string.Empty))
        {
            string callStack = StackTraceUtility.ExtractStackTrace();
            Debug.LogError("asset Name is null or empty. assetbundlename: " + assetBundleName + "call stack" + callStack);
        }

        if (!LoadAssetBundle(assetBundleName))
        {
            return null;
        }
        operation = new AssetBundleLoadAssetOperationFull(assetBundleName, assetName, type);
        m_InProgressOperations.Add(operation);
        return operation;
    }

    /// <summary>
    /// Same queueing as LoadAssetAsync, but with no shutdown check and no check of
    /// LoadAssetBundle's result.
    /// </summary>
    public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
    {
        AssetBundleLoadOperation operation = null;
        LoadAssetBundle(assetBundleName);
        operation = new AssetBundleLoadLevelOperation(assetBundleName, levelName, isAdditive);

        m_InProgressOperations.Add(operation);
        return operation;
    }

    /// <summary>
    /// Builds one line per registered bundle, placeholders included, with its current reference
    /// count.
    /// </summary>
    public static void LogListup()
    {
        string logMsg = string.Empty;
        foreach (KeyValuePair<string, LoadedAssetBundle> ii in m_LoadedAssetBundles)
        {
            logMsg = string.Format("{0}\n{1}", logMsg, "AssetBunlde Loaded: " + ii.Key + " count: " + ii.Value.m_ReferencedCount);
        }
        Debug.Log(logMsg);
    }

    /// <summary>
    /// Force-unloads every bundle still in the unload list when the manager is destroyed.
    /// </summary>
    protected override void OnDestroy()
    {
        // 혹시 모르니 여기서 지운다.
        UnloadAssetBundleList(true);
    }
}
