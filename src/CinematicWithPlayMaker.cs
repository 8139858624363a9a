/*
 * Runs a cutscene scene whose timeline is a set of PlayMaker FSMs. Start initializes Main, records
 * the main camera pose, creates the effect pool and loads the table data if needed, then scans
 * every FSM action to build the static animationList before LoadResource begins. LoadResource
 * loads UI, units, effects, animations, shaders and face images in sequence; most completion
 * callbacks advance the LoadingScreen count against the total from GetSceneLoadResouceCount. Once
 * loading completes, the coroutine shows the UI, hides the loading screen and sends
 * "OnResoruceLoadComplete" to the FSMs. Loaded assets sit in static dictionaries read through the
 * static getters, and EndCinematic disables the FSMs and chooses the next scene from
 * StageManager.CinematicType.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;


public class CinematicWithPlayMaker : MonoBehaviour
{
    /// <summary>
    /// Gives the static camera fields defined values before any instance exists; InitializeCamera
    /// overwrites both during Start.
    /// </summary>
    static CinematicWithPlayMaker()
    {
        initCameraPos = Vector3.zero;
        prevRotation = Quaternion.identity;
    }

    /// <summary>
    /// Awake runs before any Start in the scene, so other components' Start methods can already
    /// read Instance and see the Cinematic mode.
    /// </summary>
    void Awake()
    {
        Instance = this;
        StageManager.Mode = SceneMode.Cinematic;
    }

    void Start()
    {
        // Main is initialized first because everything below, including the table check, runs
        // after it.
        ISingletonDontDestroy<Main>.Instance.Init();
        InitializeCamera();
        InitializeEffectPool();

        // The two branches differ only in setting clientOnly and initializing the table data. In
        // both, ParsingAnimationList has to run before LoadResource, because both the resource
        // total and LoadAnimationList read the animationList it fills.
        if (ISingletonDontDestroy<TDB>.Instance.IsLoaded() == false)
        {
            ClientGlobalDefine.clientOnly = true;
            ISingletonDontDestroy<Main>.Instance.InitializeTDB();
            ParsingAnimationList();
            StartCoroutine(LoadResource());
            return;
        }

        ParsingAnimationList();
        StartCoroutine(LoadResource());
    }

    /// <summary>
    /// Resets per-run state each time the object is enabled. Clearing isEnd lets EndCinematic run
    /// again, autoDialog is static and would otherwise keep its old value, and timeScale is
    /// restored to normal speed.
    /// </summary>
    void OnEnable()
    {
        isEnd = false;
        autoDialog = false;
        Time.timeScale = 1.0f;
    }

    /// <summary>
    /// 캠 초기위치 저장
    /// </summary>
    void InitializeCamera()
    {
        // Looks for a child camera named exactly "Camera_ScreenEffect". If no child has that name,
        // the static sceenEffectCamera keeps whatever value it already held.
        Camera[] cams = gameObject.GetComponentsInChildren<Camera>();

        foreach (Camera cam in cams)
        {
            if (cam.name == "Camera_ScreenEffect")
            {
                sceenEffectCamera = cam;
                break;
            }
        }

        // Camera.main is null when no camera is tagged MainCamera, and then reading its transform
        // throws a NullReferenceException.
        initCameraPos = Camera.main.transform.position;
        prevRotation = Camera.main.transform.rotation;
    }

    /// <summary>
    /// 이펙트 풀 생성
    /// </summary>
    void InitializeEffectPool()
    {
        // The pool object is parented under this component's object, so Unity destroys it together
        // with that object.
        GameObject effectPool = new GameObject();
        effectPool.AddComponent<SpawnPool>();
        effectPool.name = "EffectPool";
        effectPool.transform.parent = transform;
    }

    /// <summary>
    /// Called by LoadResource only after every resource has loaded and the loading screen reports
    /// completion.
    /// </summary>
    void StartCinematic()
    {
        // 컷신 시작
        if (CinematicUI.Instance != null)
            CinematicUI.Instance.gameObject.SetActive(true);
    }

    /// <summary>
    /// The isEnd guard turns repeated calls into no-ops. The coroutine sets isEnd before its first
    /// yield, and StartCoroutine runs it synchronously up to that point, so a second call in the
    /// same frame is already blocked.
    /// </summary>
    public void EndCinematic()
    {
        if (isEnd == true) return;

        if (CinematicUI.Instance != null)
            CinematicUI.Instance.gameObject.SetActive(false);

        StartCoroutine(EndCinematicCoroutine());
    }

    IEnumerator EndCinematicCoroutine()
    {
        isEnd = true;

        // The pooled effects are destroyed and the FSMs are disabled before the next scene is
        // requested, so no cutscene action keeps firing during the transition.
        if (SpawnPool.Instance)
            SpawnPool.Instance.Destroy();

        //playmaker event stop
        AllStopPlayMakerEvent();

        // Maps the cutscene type to what follows. Openning1 goes to the battle tutorial, PreBattle
        // to the battle scene, Scenario advances ScenarioManager without a loading screen, and
        // every other type, including unlisted ones, goes to the lobby.
        if (StageManager.CinematicType == CinematicType.Openning1)
            ISingletonWithPrefab<LoadingScreen>.Instance.Show(LoadingType.BattleTutorial, true);
        else if (StageManager.CinematicType == CinematicType.Openning2)
        {
            ISingletonWithPrefab<LoadingScreen>.Instance.Show(LoadingType.Lobby, true);
        }
        else if (StageManager.CinematicType == CinematicType.PreBattle)
        {
            ISingletonWithPrefab<LoadingScreen>.Instance.Show(LoadingType.BattleScene, true);
        }
        else if (StageManager.CinematicType == CinematicType.PostBattle)
        {
            // A ReserveStageID of 0 means nothing is reserved. Otherwise the reserved stage
            // becomes the current stage and the reservation is cleared, so it is consumed only
            // once.
            if (StageManager.ReserveStageID != 0)
            {
                StageManager.StageUniqueID = StageManager.ReserveStageID;
                StageManager.ReserveStageID = 0;
            }

            ISingletonWithPrefab<LoadingScreen>.Instance.Show(LoadingType.Lobby, true);
        }
        else if (StageManager.CinematicType == CinematicType.ContentsOpen)
        {
            ISingletonWithPrefab<LoadingScreen>.Instance.Show(LoadingType.Lobby, true);
            ContentsManager.ResetEventScene();
        }
        else if (StageManager.CinematicType == CinematicType.Replay)
        {
            // The lobby is told which page to open, so a replay returns to the cinematic page.
            LobbyManager.ReservePageName = "CinematicPage";
            ISingletonWithPrefab<LoadingScreen>.Instance.Show(LoadingType.Lobby, true);
        }
        else if (StageManager.CinematicType == CinematicType.Scenario)
        {
			ISingletonDontDestroy<ScenarioManager>.Instance.DoNextState();
		}
        else
        {
            ISingletonWithPrefab<LoadingScreen>.Instance.Show(LoadingType.Lobby, true);
        }

        // The scenario text loaded by LoadCompleteLocalText is released in every branch, after the
        // next step has been requested.
        Localization.ReleaseScenarioCSV();

        yield return null;
    }

    void AllStopPlayMakerEvent()
    {
        // FindObjectsOfType returns only active objects, and GetComponent returns at most one
        // PlayMakerFSM per object, so only those FSMs are disabled.
        GameObject[] _gameObjects = (GameObject[])FindObjectsOfType(typeof(GameObject));
        PlayMakerFSM _FSM = null;

        foreach (GameObject go in _gameObjects)
        {
            _FSM = go.GetComponent<PlayMakerFSM>();

            if (_FSM == null)
                continue;

            _FSM.enabled = false;
        }
    }

    public IEnumerator TestCoroutine()
    {
        yield return null;



    }

    /// <summary>
    /// Builds the expected number of load completions: spawn actions, plus distinct effect names,
    /// plus animation entries, plus shader actions, plus one for the atlas. For example, 2 spawns,
    /// 3 effects, 5 animations and 1 shader give 12. GetSpawnUnitList also calls Initialize on each
    /// spawn action as a side effect.
    /// </summary>
    public int GetSceneLoadResouceCount()
    {
        int count = 0;

        List<CinematicUnitSpawn> unitList = GetSpawnUnitList();
        count += unitList.Count;

        Dictionary<string, string> effectList = GetEffectList();
        count += effectList.Count;

        count += GetAnimationCount();

        List<CinematicShader> shaderList = GetShaderList();
        count += shaderList.Count;

        //atlas
        count += 1;

        return count;
    }

    /// <summary>
    /// atlasLoadedCount counts the callbacks that have arrived, while atlasLoadCount ends up
    /// holding whatever LoadHeroAtlas returns.
    /// </summary>
    void LoadAtlas()
    {
        atlasLoadCount = 0;
        atlasLoadedCount = 0;

        ++atlasLoadCount;
        atlasLoadCount = ISingletonDontDestroy<AtlasManager>.Instance.LoadHeroAtlas(ABLoadingType.Cinematic, AtlasLoadCallBack);
    }
    public bool AtlasLoadCallBack(Object obj, int tdbUID)
    {
        ++atlasLoadedCount;
        return true;
    }

    /// <summary>
    /// The bundle path comes from the active scene name. A scene called "Stage01" loads asset
    /// "Stage01" from "localization/scenario/stage01.abd". This coroutine is started but not
    /// awaited, and it is not part of the resource total.
    /// </summary>
    void LoadLocalText()
    {
        string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        string assetBundleName = "localization/scenario/" + sceneName.ToLower() + ".abd";  //번들이름(시나리오 이름을 그대로 사용한다)
        StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(assetBundleName, sceneName, LoadCompleteLocalText, SafeInstantiater.InstantiateType.UI, false));
    }

    bool LoadCompleteLocalText(Object obj, string abName)
    {
        // An explicit cast of null yields null, which the check below catches, but a loaded object
        // that is not a TextAsset would throw InvalidCastException here.
        TextAsset targetText = (TextAsset)obj;

        if (targetText == null)
            return false;

		Localization.LoadScenarioCSV(targetText.bytes, false);
        return true;
    }

	/// <summary>
	/// Each step waits for the previous one through yield return StartCoroutine, so loads happen
	/// strictly in the order written.
	/// </summary>
	public IEnumerator LoadResource()
	{
		LoadLocalText();

		// The total has to be set before the first completion callback calls
		// IncreaseLoadedResourceCount.
		ISingletonWithPrefab<LoadingScreen>.Instance.TotalLoadResourceCount = GetSceneLoadResouceCount();

		if (ClientGlobalDefine.clientOnly == false)
            ISingletonWithPrefab<LoadingScreen>.Instance.TotalLoadResourceCount += 1; //atlas

		// LoadUI comes first because the face image callback needs the CinematicUI it creates.
		yield return StartCoroutine(LoadUI());

		yield return StartCoroutine(LoadSpawnUnit());
		yield return StartCoroutine(LoadEffect());
		yield return StartCoroutine(LoadAnimationList());
		yield return StartCoroutine(LoadShader());

		// CinematicUI.Instance may appear only after the loaded UI initializes itself, so this
		// polls once per frame. OnLoadCompleteUnitFaceImage dereferences it without a null check.
		while (CinematicUI.Instance == null)
		{
			yield return null;
		}

		// Face images are not included in the resource total, and their callback never advances
		// the loading count.
		yield return StartCoroutine(LoadUnitFaceImage());

		// Polls once per frame until the loading screen reports completion. Callbacks that return
		// false skip IncreaseLoadedResourceCount, so those loads never add to the loaded count.
		while (ISingletonWithPrefab<LoadingScreen>.Instance.IsComplete() == false)
		{
			yield return null;
		}

		// 컷신 시작
		StartCinematic();

		//연출 딜레이감을 주기 위해 딜레이를 준다.
		yield return new WaitForSeconds(0.1f);

		//로딩씬 끄기
		if (ISingletonWithPrefab<LoadingScreen>.Instance.IsShow())
		{
			// Hide is only called if the screen is showing, which avoids hiding a screen that was
			// never displayed.
			ISingletonWithPrefab<LoadingScreen>.Instance.Hide();
		}

		// This broadcast is the start signal for the timeline. FSM transitions waiting for this
		// exact event name, spelling included, only fire once every load above has finished.
		PlayMakerFSM _FSM = null;
		GameObject[] gameObjects = (GameObject[])FindObjectsOfType(typeof(GameObject));

		foreach (GameObject go in gameObjects)
		{
			_FSM = go.GetComponent<PlayMakerFSM>();

			if (_FSM != null)
			{
				_FSM.SendEvent("OnResoruceLoadComplete");
			}
		}
	}

	public IEnumerator LoadUI()
	{
		// The bundle name is derived from the asset name: "CinematicUI" is loaded from
		// "ui/cinematicui.abd".
		string cinematicUIName = "CinematicUI";
		string cinematicUIBundleName = "ui/" + cinematicUIName.ToLower() + ".abd";
        yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(cinematicUIBundleName, "CinematicUI", OnLoadCompleteUI, SafeInstantiater.InstantiateType.UI, true, ABLoadingType.Cinematic));
    }

	/// <summary>
	/// The loaded count goes up whatever obj holds, so a UI load never blocks completion.
	/// </summary>
	bool OnLoadCompleteUI(Object obj, string abName)
	{
		ISingletonWithPrefab<LoadingScreen>.Instance.IncreaseLoadedResourceCount(abName);
		return true;
	}


    /// <summary> 씬에서 스폰시킬 unit들을 구함 </summary>
    public List<CinematicUnitSpawn> GetSpawnUnitList()
    {
        // Walks each active GameObject's first PlayMakerFSM, each of its states and each of its
        // actions, skipping null states and actions. Every CinematicUnitSpawn found is initialized
        // and collected. The method runs during both counting and loading, so Initialize is called
        // more than once per action.
        List<CinematicUnitSpawn> unitList = new List<CinematicUnitSpawn>();

        GameObject[] gameObjects = (GameObject[])FindObjectsOfType(typeof(GameObject));
        PlayMakerFSM FSM = null;

        foreach (GameObject go in gameObjects)
        {
            FSM = go.GetComponent<PlayMakerFSM>();

            if (FSM == null)
                continue;

            for (int i = 0; i < FSM.FsmStates.Length; ++i)
            {
                FsmState state = FSM.FsmStates[i];

                if (state == null)
                    continue;

                for (int j = 0; j < state.Actions.Length; ++j)
                {
                    FsmStateAction action = state.Actions[j];

                    if (action == null)
                        continue;

                    CinematicUnitSpawn spawnAction = action as CinematicUnitSpawn;

                    if (spawnAction != null)
                    {
                        spawnAction.Initialize();
                        unitList.Add(spawnAction);
                    }
                }
            }
        }

        return unitList;
    }

    /// <summary> 씬에 사용될 유닛 로드 </summary>
    public IEnumerator LoadSpawnUnit()
    {
        List<CinematicUnitSpawn> unitList = GetSpawnUnitList();

        for (int i = 0; i < unitList.Count; ++i)
        {
            string modelName = unitList[i].GetModelName();

			// The bundle name keeps only the part before the first underscore, so a spawn named
			// "orc_02" loads model GetModelName() from "unit/orc.abd".
			string name = unitList[i].GetName();
            int idx = name.IndexOf("_");
            if (idx != -1)
                name = name.Substring(0, idx);

			string bundleName = "unit/" + name.ToLower() + ".abd";

			// Units load one at a time, and the spawn action travels with the request so the
			// callback knows where to place the result.
			yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCinematicUnit(bundleName, modelName,
                                                                        OnLoadCompleteSpawnUnit, unitList[i], SafeInstantiater.InstantiateType.Unit));
        }
    }

    /// <summary> 유닛 로드 후 스폰 위치에 생성 </summary>
    bool OnLoadCompleteSpawnUnit(Object _obj, string _assetBundleName, CinematicUnitSpawn _spawnInfo)
    {
        // The unit is created at the position of the spawn action's GameObject with zero rotation,
        // then parented under that object. Every failure path returns before the loaded count is
        // advanced.
        if (_spawnInfo == null || _spawnInfo.GetGameObject() == null) return false;

        GameObject unit = _obj as GameObject;

        if (unit == null)
            return false;

        Vector3 spawnPos = _spawnInfo.GetGameObject().transform.position;
        unit = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(unit, spawnPos, Quaternion.Euler(0f, 0f, 0f), SafeInstantiater.InstantiateType.None) as GameObject;

        if (!unit)
        {
            Debug.LogError("Is Invalid Unit Prefab!!!");
            return false;
        }
        // The loaded count advances only after successful instantiation and parenting.
        unit.transform.parent = _spawnInfo.GetGameObject().transform;
        ISingletonWithPrefab<LoadingScreen>.Instance.IncreaseLoadedResourceCount(_assetBundleName);
        return true;
    }

    /// <summary> 이펙트 목록 구하기 </summary>
    public Dictionary<string, string> GetEffectList()
    {
        // Keys are effect names and values are bundle names. The first occurrence of a name wins,
        // so the dictionary size is the number of distinct effect names across all FSMs, and that
        // size feeds the resource total. Names from spawn, move, effect, narration and emoticon
        // actions are skipped when empty.
        Dictionary<string, string> effectList = new Dictionary<string, string>();
        GameObject[] gameObjects = (GameObject[])FindObjectsOfType(typeof(GameObject));
        PlayMakerFSM FSM = null;

        foreach (GameObject go in gameObjects)
        {
            FSM = go.GetComponent<PlayMakerFSM>();

            if (FSM == null)
                continue;

            for (int i = 0; i < FSM.FsmStates.Length; ++i)
            {
                FsmState state = FSM.FsmStates[i];

                if (state == null)
                    continue;

                for (int j = 0; j < state.Actions.Length; ++j)
                {
                    FsmStateAction action = state.Actions[j];

                    if (action == null)
                        continue;

                    //unit spawn effect
                    CinematicUnitSpawn spawnAction = action as CinematicUnitSpawn;

                    if (spawnAction != null)
                    {
                        if (spawnAction.effectName.Length > 0 && effectList.ContainsKey(spawnAction.effectName) == false)
                        {
                            effectList.Add(spawnAction.effectName, spawnAction.effectBundleName);
                        }
                    }

                    //unit action effect
                    CinematicUnitAction unitAction = action as CinematicUnitAction;

                    if (unitAction != null)
                    {
                        // Names from the unit action's eventList are added with only the duplicate
                        // check, not the length check the other branches use.
                        for (int k = 0; k < unitAction.eventList.Length; ++k)
                        {
                            if (effectList.ContainsKey(unitAction.eventList[k].effectName) == false)
                            {
                                effectList.Add(unitAction.eventList[k].effectName, unitAction.eventList[k].bundleName);
                            }
                        }
                    }

                    //unit move effect
                    CinematicUnitMove moveAction = action as CinematicUnitMove;

                    if (moveAction != null)
                    {
                        if (moveAction.startEffectName.Length > 0 && effectList.ContainsKey(moveAction.startEffectName) == false)
                        {
                            effectList.Add(moveAction.startEffectName, moveAction.startEffectBundleName);
                        }

                        if (moveAction.endEffectName.Length > 0 && effectList.ContainsKey(moveAction.endEffectName) == false)
                        {
                            effectList.Add(moveAction.endEffectName, moveAction.endEffectBundleName);
                        }
                    }

                    //particle effect
                    CinematicEffect effectAction = action as CinematicEffect;

                    if (effectAction != null)
                    {
                        if (effectAction.name.Length > 0 && effectList.ContainsKey(effectAction.name) == false)
                        {
                            effectList.Add(effectAction.name, effectAction.bundleName);
                        }
                    }

                    //narration effect
                    CinematicNarration narrationAction = action as CinematicNarration;

                    if (narrationAction != null)
                    {
                        if (narrationAction.effectName.Length > 0 && effectList.ContainsKey(narrationAction.effectName) == false)
                        {
                            effectList.Add(narrationAction.effectName, narrationAction.effectBundleName);
                        }
                    }

                    //emoticon effect
                    CinematicEmoticon emoticonAction = action as CinematicEmoticon;

                    if (emoticonAction != null)
                    {
                        // Emoticon effects are chosen by the action's type value rather than read
                        // from a field.
                        string emoticonEffectName = emoticonAction.GetEmoticonEffectName(emoticonAction.type);
                        string emoticonEffectBundleName = emoticonAction.GetEmoticonEffectBundleName(emoticonAction.type);

                        if (emoticonEffectName.Length > 0 && effectList.ContainsKey(emoticonEffectName) == false)
                        {
                            effectList.Add(emoticonEffectName, emoticonEffectBundleName);
                        }
                    }
                }
            }
        }

        return effectList;
    }

    /// <summary> 이펙트 로드 </summary>
    public IEnumerator LoadEffect()
    {
        Dictionary<string, string> effectList = GetEffectList();

        string effectName = string.Empty;
        string bundleName = string.Empty;

        foreach (KeyValuePair<string, string> pair in effectList)
        {
            effectName = pair.Key;
            // The dictionary value becomes a path in the effect folder, so "fx_hit" turns into
            // "effect/fx_hit.abd". The asset name is trimmed, but the dictionary key was not.
            bundleName = "effect/" + pair.Value + ".abd";       // 이펙트 폴더로 들어가게 수정 로드시간 조금 줄음

            yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(bundleName, effectName.Trim(),
                                                                        OnLoadCompleteEffect, SafeInstantiater.InstantiateType.Effect));
        }
    }

    /// <summary> effect 로드 후 loadedEffectList에 저장 </summary>
    bool OnLoadCompleteEffect(Object _obj, string _assetBundleName)
    {
        if (_obj == null)
            return false;

        GameObject effect = _obj as GameObject;

        if (effect == null)
            return false;

        // The effect is stored under the loaded prefab's own name, not the requested name, and
        // only the first prefab with a given name is kept. The count still advances when the name
        // was already present.
        Effect effectInfo = new Effect();
        effectInfo.prefab = effect.transform;

        if (loadedEffectList.ContainsKey(effect.name) == false)
            loadedEffectList.Add(effect.name, effectInfo);

        ISingletonWithPrefab<LoadingScreen>.Instance.IncreaseLoadedResourceCount(_assetBundleName);

        return true;
    }

    /// <summary>
    /// GetEffect returns null for names that were never loaded, so callers must check the result.
    /// </summary>
    public static Effect GetEffect(string _name)
    {
        if (loadedEffectList.ContainsKey(_name))
        {
            return loadedEffectList[_name];
        }

        return null;
    }

    /// <summary> 다이얼로그에서 사용할 캐릭터의 얼굴 이미지를 가져온다.</summary>
    public List<CinematicDialog> GetDialogList()
    {
        List<CinematicDialog> dialogList = new List<CinematicDialog>();
        GameObject[] gameObjects = (GameObject[])FindObjectsOfType(typeof(GameObject));
        PlayMakerFSM FSM = null;

        foreach (GameObject go in gameObjects)
        {
            FSM = go.GetComponent<PlayMakerFSM>();

            if (FSM == null)
                continue;

            for (int i = 0; i < FSM.FsmStates.Length; ++i)
            {
                FsmState state = FSM.FsmStates[i];

                if (state == null)
                    continue;

                for (int j = 0; j < state.Actions.Length; ++j)
                {
                    FsmStateAction action = state.Actions[j];

                    if (action == null)
                        continue;

                    CinematicDialog dialogAction = action as CinematicDialog;

                    // Only dialogs that have a face position and a non-zero unit ID are kept,
                    // since only those need a face image.
                    if (dialogAction == null || (dialogAction.facePosition == FacePosition.None || dialogAction.uniqueID == 0))
                        continue;

                    dialogList.Add(dialogAction);
                }
            }
        }

        return dialogList;
    }

    /// <summary> 컷씬에서 사용할 캐릭터의 얼굴 이미지를 가져온다.</summary>
    public List<CinematicCutsceneFaceDisplay> GetCutsceneFaceDisplayList()
    {
        // All face display actions are returned here, and LoadUnitFaceImage skips those whose
        // uniqueID is 0.
        List<CinematicCutsceneFaceDisplay> dialogList = new List<CinematicCutsceneFaceDisplay>();
        GameObject[] gameObjects = (GameObject[])FindObjectsOfType(typeof(GameObject));
        PlayMakerFSM FSM = null;

        foreach (GameObject go in gameObjects)
        {
            FSM = go.GetComponent<PlayMakerFSM>();

            if (FSM == null)
                continue;

            for (int i = 0; i < FSM.FsmStates.Length; ++i)
            {
                FsmState state = FSM.FsmStates[i];

                if (state == null)
                    continue;

                for (int j = 0; j < state.Actions.Length; ++j)
                {
                    FsmStateAction action = state.Actions[j];

                    if (action == null)
                        continue;

                    CinematicCutsceneFaceDisplay dialogAction = action as CinematicCutsceneFaceDisplay;

                    if (dialogAction != null)
                    {
                        dialogList.Add(dialogAction);
                    }
                }
            }
        }

        return dialogList;
    }

    /// <summary> 다이얼로에서 캐릭터의 얼굴 이미지를 로드 </summary>
    public IEnumerator LoadUnitFaceImage()
    {
        //다이얼로그에 쓸 얼굴이미지
        List<CinematicDialog> dialogList = GetDialogList();

        for (int i = 0; i < dialogList.Count; ++i)
        {
            int unitID = dialogList[i].uniqueID;
            ClientGameDefine.UnitType unitType = dialogList[i].unitType;
            FaceType faceType = dialogList[i].faceType;

            string iconName = string.Empty;
            string bundleName = string.Empty;

            // Only Hero and Monster units produce names. For any other unit type both strings stay
            // empty and the load below is skipped. Repeated units are requested once per dialog.
            if (unitType == ClientGameDefine.UnitType.Hero)
            {
                iconName = ClientGameDefine.GetHeroIconName(unitID);
                bundleName = ClientGameDefine.GetHeroIconBundleName(unitID);
                iconName = ClientGameDefine.GetUnitFaceTypeImageName(iconName, faceType);
            }
            else if (unitType == ClientGameDefine.UnitType.Monster)
            {
                iconName = ClientGameDefine.GetMonsterIconName(unitID);
                bundleName = ClientGameDefine.GetMonsterIconBundleName(unitID);
                iconName = ClientGameDefine.GetUnitFaceTypeImageName(iconName, faceType);
            }

            if (iconName != string.Empty && bundleName != string.Empty)
            {
                yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(bundleName, iconName,
                                                                                                                OnLoadCompleteUnitFaceImage, SafeInstantiater.InstantiateType.UI, false));
            }
        }

        //컷씬에 쓸 얼굴이미지
        List<CinematicCutsceneFaceDisplay> cutsceneList = GetCutsceneFaceDisplayList();

        for (int i = 0; i < cutsceneList.Count; ++i)
        {
            CinematicCutsceneFaceDisplay cinematicCutscene = cutsceneList[i];

            if (cinematicCutscene == null)
                continue;

            int unitID = cinematicCutscene.uniqueID;

            if (unitID == 0)
                continue;

            ClientGameDefine.UnitType unitType = cinematicCutscene.unitType;
            FaceType faceType = cinematicCutscene.faceType;

            string iconName = string.Empty;
            string bundleName = string.Empty;

            // This uses the same name resolution as the dialog loop above, so cutscene faces and
            // dialog faces share naming rules.
            if (unitType == ClientGameDefine.UnitType.Hero)
            {
                iconName = ClientGameDefine.GetHeroIconName(unitID);
                bundleName = ClientGameDefine.GetHeroIconBundleName(unitID);
                iconName = ClientGameDefine.GetUnitFaceTypeImageName(iconName, faceType);
            }
            else if (unitType == ClientGameDefine.UnitType.Monster)
            {
                iconName = ClientGameDefine.GetMonsterIconName(unitID);
                bundleName = ClientGameDefine.GetMonsterIconBundleName(unitID);
                iconName = ClientGameDefine.GetUnitFaceTypeImageName(iconName, faceType);
            }

            if (iconName != string.Empty && bundleName != string.Empty)
            {
                yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(bundleName, iconName,
                                                                                                                OnLoadCompleteUnitFaceImage, SafeInstantiater.InstantiateType.UI, false));
            }
        }
    }

    /// <summary> 캐릭터의 얼굴 이미지를 로드 한 후 CinematicUI에 저장 </summary>
    bool OnLoadCompleteUnitFaceImage(Object obj, string abName)
    {
        Texture2D faceImage = (Texture2D)obj;

        if (faceImage == null)
            return false;

        // The texture is stored under its own name. CinematicUI.Instance is non-null here because
        // LoadResource waited for it before starting these loads.
        CinematicUI.Instance.AddFaceImage(faceImage.name, faceImage);
        return true;
    }

    /// <summary>
    /// Only the model name is lowercased. AddUnitAnimation stores animation names in lowercase, so
    /// passing "Dead" finds nothing while "dead" matches. The returned clip is also null if it
    /// never loaded.
    /// </summary>
    public static AnimationClip GetUnitAnimation(string _modelName, string _aniName)
    {
        _modelName = _modelName.ToLower();

        if (animationList.ContainsKey(_modelName) == false)
        {
            return null;
        }

        for (int i = 0; i < animationList[_modelName].Length; ++i)
        {
            if (animationList[_modelName][i].name == _aniName)
            {
                return animationList[_modelName][i].animationClip;
            }
        }

        return null;
    }

    /// <summary> 갱신 된 animationList를 이용하여 unit에 animation을 추가한다. </summary>
    public static void AddAnimationToUnit(string _modelName, ref UnitCinematic _unit)
    {
        _modelName = _modelName.ToLower();

        if (animationList.ContainsKey(_modelName) == false)
        {
            return;
        }

        for (int i = 0; i < animationList[_modelName].Length; ++i)
        {
            if (animationList[_modelName][i].animationClip != null)
            {
                _unit.AddAnimation(animationList[_modelName][i].animationClip, animationList[_modelName][i].name);
            }
        }
    }

    /// <summary> 유닛의 애니 리스트에 새로운 animation list를 추가 </summary>
    public static void AddUnitAnimation(string _modelName, string _aniName)
    {
        // The mapping is case-sensitive and happens before lowercasing, so only the exact string
        // "attack" becomes "attack01".
        if(_aniName == "attack")
        {
            _aniName = "attack01";
        }

        _modelName = _modelName.ToLower();
        _aniName = _aniName.ToLower();

        //이미 있는 애니인지 체크
        if (animationList.ContainsKey(_modelName))
        {
            for (int i = 0; i < animationList[_modelName].Length; ++i)
            {
                if (animationList[_modelName][i].name == _aniName)
                {
                    return;
                }
            }
        }

        CinematicUnitAni[] goalArray = null;

        // Whether the dictionary is empty or only this model is missing, the model ends up with a
        // one-entry array. For example, ("Orc", "run") stores key "orc" with [run].
        if (animationList.Count == 0)
        {
            goalArray = new CinematicUnitAni[1];

            goalArray[0].name = _aniName;
            animationList.Add(_modelName, goalArray);

            return;
        }

        if (animationList.ContainsKey(_modelName) == false)
        {
            goalArray = new CinematicUnitAni[1];
            goalArray[0].name = _aniName;
            animationList.Add(_modelName, goalArray);
        }
        else
        {
            goalArray = animationList[_modelName];
        }

        // Arrays have a fixed size, so an existing model's array is copied into a list, the new
        // name is appended and the array is rebuilt. For example, [idle] plus "run" becomes [idle,
        // run].
        List<CinematicUnitAni> goalList = new List<CinematicUnitAni>();

        for (int i = 0; i < goalArray.Length; ++i)
        {
            goalList.Add(goalArray[i]);
        }

        bool isSameAni = false;

        for (int i = 0; i < goalList.Count; ++i)
        {
            if (goalList[i].name == _aniName)
            {
                isSameAni = true;
                break;
            }
        }

        if (isSameAni == false)
        {
            CinematicUnitAni info;

            info = new CinematicUnitAni();
            info.name = _aniName;
            goalList.Add(info);
        }

        goalArray = goalList.ToArray();

        if (animationList.ContainsKey(_modelName))
        {
            animationList[_modelName] = goalArray;
        }
        else
        {
            animationList.Add(_modelName, goalArray);
        }
    }

    /// <summary> 유닛 애니메이션 로드 </summary>
    IEnumerator LoadAnimationList()
    {
        // Each (model, animation) pair loads an asset named after the animation from
        // "unit/<model>.abd". The callback only writes into existing array elements, so the
        // dictionary being enumerated is never changed structurally.
        foreach (KeyValuePair<string, CinematicUnitAni[]> pair in animationList)
        {
            string modelName = pair.Key.ToLower();
            CinematicUnitAni[] anis = pair.Value;

            for (int i = 0; i < anis.Length; ++i)
            {
                string assetName = anis[i].name;
                string bundleName = "unit/" + modelName + ".abd";

				yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(bundleName, assetName, OnLoadCompleteAnimation, SafeInstantiater.InstantiateType.None, false, ABLoadingType.None));
			}
        }
    }

    /// <summary> 갱신된 animation 개수 </summary>
    int GetAnimationCount()
    {
        int animCount = 0;

        foreach (KeyValuePair<string, CinematicUnitAni[]> pair in animationList)
        {
            animCount += pair.Value.Length;
        }

        return animCount;
    }

    /// <summary> 애니메이션 로드 후 animationList에 clip 저장 </summary>
    bool OnLoadCompleteAnimation(Object _obj, string _assetBundleName)
    {
        // The model name is recovered from the bundle name. "unit/orc.abd" has everything up to
        // the first "/" removed, leaving "orc.abd", and the text before ".abd" is "orc". That
        // shortened string is what gets passed to IncreaseLoadedResourceCount.
        if (_obj == null)
            return false;

        // If the object is not an AnimationClip, clip is null, so the matching entry is set to
        // null.
        AnimationClip clip = _obj as AnimationClip;

        string _modelName = string.Empty;
        string animName = _obj.name;

        int replaceidx = _assetBundleName.IndexOf("/");
        _assetBundleName = _assetBundleName.Remove(0, replaceidx + 1);
        replaceidx = _assetBundleName.IndexOf(".abd");
        _modelName = _assetBundleName.Substring(0, replaceidx);

        if (animationList.ContainsKey(_modelName))
        {
            for (int i = 0; i < animationList[_modelName].Length; ++i)
            {
                if (animationList[_modelName][i].name == animName)
                {
                    animationList[_modelName][i].animationClip = clip;
                }
            }
        }

        ISingletonWithPrefab<LoadingScreen>.Instance.IncreaseLoadedResourceCount(_assetBundleName);
        return true;
    }

    /// <summary>
    /// Registers every animation the timeline will need, keyed by model name cut at the first
    /// underscore. Spawns in the Dead state need "dead", moves need their non-empty motions plus
    /// jump01 to jump04 for jumps, and unit actions need their animations plus "damage" and "dead"
    /// for the attack target. AddUnitAnimation ignores duplicates, so repeated entries are
    /// harmless.
    /// </summary>
    public static void ParsingAnimationList()
    {
        GameObject[] gameObjects = (GameObject[])FindObjectsOfType(typeof(GameObject));
        PlayMakerFSM FSM = null;

        foreach (GameObject go in gameObjects)
        {
            FSM = go.GetComponent<PlayMakerFSM>();

            if (FSM == null)
                continue;

            for (int i = 0; i < FSM.FsmStates.Length; ++i)
            {
                FsmState state = FSM.FsmStates[i];

                if (state == null)
                    continue;

                for (int j = 0; j < state.Actions.Length; ++j)
                {
                    FsmStateAction action = state.Actions[j];

                    if (action == null)
                        continue;

                    CinematicUnitSpawn spawnAction = action as CinematicUnitSpawn;

                    if (spawnAction != null)
                    {
                        // Spawn actions take their key from GetName, while move and unit actions
                        // use GetModelName.
                        string name = spawnAction.GetName();

                        int idx = name.IndexOf("_");
                        if (idx != -1)
                            name = name.Substring(0, idx);

                        if (spawnAction.state == ClientGameDefine.SpawnState.Dead)
                        {
                            AddUnitAnimation(name, "dead");
                        }
                    }

                    CinematicUnitMove moveAction = action as CinematicUnitMove;

                    if (moveAction != null)
                    {
                        string name = moveAction.GetModelName();
                        int idx = name.IndexOf("_");
                        if (idx != -1)
                            name = name.Substring(0, idx);

                        if (moveAction.moveMotion != string.Empty)
                            AddUnitAnimation(name, moveAction.moveMotion);
                        if (moveAction.stopMotion != string.Empty)
                            AddUnitAnimation(name, moveAction.stopMotion);
                        if (moveAction.idleMotion != string.Empty)
                            AddUnitAnimation(name, moveAction.idleMotion);
                        if (moveAction.moveType == ClientGameDefine.MoveType.Jump)
                        {
                            AddUnitAnimation(name, "jump01");
                            AddUnitAnimation(name, "jump02");
                            AddUnitAnimation(name, "jump03");
                            AddUnitAnimation(name, "jump04");
                        }
                    }

                    CinematicUnitAction unitAction = action as CinematicUnitAction;

                    if (unitAction != null)
                    {
                        string name = unitAction.GetModelName();
                        int idx = name.IndexOf("_");
                        if (idx != -1)
                            name = name.Substring(0, idx);

                        if (unitAction.unitAnimation != string.Empty)
                            AddUnitAnimation(name, unitAction.unitAnimation);
                        if (unitAction.attackAnimation != string.Empty)
                            AddUnitAnimation(name, unitAction.attackAnimation);
                        if (unitAction.idleMotion != string.Empty)
                            AddUnitAnimation(name, unitAction.idleMotion);

                        string targetName = unitAction.GetAttackTargetModelName();

                        if (targetName != string.Empty)
                        {
                            idx = targetName.IndexOf("_");
                            if (idx != -1)
                                targetName = targetName.Substring(0, idx);

                            AddUnitAnimation(targetName, "damage");
                            AddUnitAnimation(targetName, "dead");
                        }
                    }
                }
            }
        }
    }

    /// <summary> 씬에서 사용될 쉐이더 가져오기</summary>
    public List<CinematicShader> GetShaderList()
    {
        // Shader actions are not deduplicated. Two actions naming the same shader are counted and
        // loaded twice, but loadedShaderList keeps only the first result.
        List<CinematicShader> shaderList = new List<CinematicShader>();

        GameObject[] gameObjects = (GameObject[])FindObjectsOfType(typeof(GameObject));
        PlayMakerFSM FSM = null;

        foreach (GameObject go in gameObjects)
        {
            FSM = go.GetComponent<PlayMakerFSM>();

            if (FSM == null)
                continue;

            for (int i = 0; i < FSM.FsmStates.Length; ++i)
            {
                FsmState state = FSM.FsmStates[i];

                if (state == null)
                    continue;

                for (int j = 0; j < state.Actions.Length; ++j)
                {
                    FsmStateAction action = state.Actions[j];

                    if (action == null)
                        continue;

                    CinematicShader shaderAction = action as CinematicShader;

                    if (shaderAction != null)
                    {
                        shaderList.Add(shaderAction);
                    }
                }
            }
        }

        return shaderList;
    }

    /// <summary> 씬에 사용될 쉐이더 로드</summary>
    public IEnumerator LoadShader()
    {
        List<CinematicShader> shaderList = GetShaderList();

        for (int i = 0; i < shaderList.Count; ++i)
        {
            string shaderName = shaderList[i].shaderName;
            // The bundle name is used exactly as the action stores it, with no folder prefix or
            // extension added, unlike units and effects.
            string bundleName = shaderList[i].bundleName;

            yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(bundleName, shaderName,
                                                                                                            OnLoadCompleteShader, SafeInstantiater.InstantiateType.Effect, false));
        }
    }

    /// <summary> shader 로드 후 loadedShaderList에 저장</summary>
    bool OnLoadCompleteShader(Object _obj, string _asseName)
    {
        if (_obj == null)
            return false;

        GameObject obj = _obj as GameObject;

        if (obj == null)
            return false;

        // The loaded GameObject has to carry a ShaderStateSinglePass component; otherwise the
        // callback fails before the count is advanced. Results are keyed by the GameObject's name.
        ShaderStateSinglePass pss = obj.GetComponent<ShaderStateSinglePass>();

        if (pss == null)
            return false;

        if (loadedShaderList.ContainsKey(obj.name) == false)
            loadedShaderList.Add(obj.name, pss);

        ISingletonWithPrefab<LoadingScreen>.Instance.IncreaseLoadedResourceCount(_asseName);

        return true;
    }

    /// <summary>
    /// GetShader returns null for names that were never loaded.
    /// </summary>
    public static ShaderStateSinglePass GetShader(string _name)
    {
        if (loadedShaderList.ContainsKey(_name))
        {
            return loadedShaderList[_name];
        }
        return null;
    }

    /// <summary>
    /// Set in Awake; if several instances exist, the last one to wake is stored here.
    /// </summary>
    public static CinematicWithPlayMaker Instance;
    /// <summary>
    /// Set by InitializeCamera only when a child camera named "Camera_ScreenEffect" exists.
    /// </summary>
    public static Camera sceenEffectCamera;

    public static bool autoDialog;
    /// <summary>
    /// Blocks repeated EndCinematic calls until OnEnable clears it.
    /// </summary>
    bool isEnd;

    /// <summary>
    /// Hold the main camera's position and rotation as recorded during Start.
    /// </summary>
    public static Vector3 initCameraPos;
    public static Quaternion prevRotation;

    /// <summary> 갱신된 이펙트 정보 저장 </summary>
    static Dictionary<string, Effect> loadedEffectList = new Dictionary<string, Effect>();
    /// <summary>
    /// Keyed by prefab name; filled by OnLoadCompleteShader and read through GetShader.
    /// </summary>
    static Dictionary<string, ShaderStateSinglePass> loadedShaderList = new Dictionary<string, ShaderStateSinglePass>();

    /// <summary>  이미 Animation Clip이 추가된 애니메이션</summary>
    static Dictionary<string /* modelName */, CinematicUnitAni[]> animationList = new Dictionary<string, CinematicUnitAni[]>();

    /// <summary>
    /// Updated only by LoadAtlas and AtlasLoadCallBack.
    /// </summary>
    int atlasLoadCount = 0;
    int atlasLoadedCount = 0;
}
