/*
 * Runs the loading screen that covers every scene change. Show reloads the "Loading" scene,
 * prepares the image, tip and gauges, then starts StartLoading, which waits for the scene flag and
 * the background image before branching on the LoadingType into a lobby, cinematic, tutorial,
 * battle or raid coroutine. Those coroutines load asset bundles through AssetBundleManager. Each
 * finished resource calls IncreaseLoadedResourceCount, which moves LoadedResourceCount toward
 * TotalLoadResourceCount and redraws the bar. While a scene bundle loads, Update drives the bar
 * from the scene request's progress instead. Hide unloads the loading-screen bundles, and a frame
 * later HideInner resets both counters and deactivates the object.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class LoadingScreen : ISingletonWithPrefab<LoadingScreen>
{
	private bool battleScnedLoaded;

	public Camera				loadingScreenCamera;
	public UITexture			backgroundImage;

	public UILabel				tipLabel;
	public UILabel				percent;

	public UIProgressBar		loadingBar;

	public LoadingScreenArenaUI	arenaUI;
	public LoadingScreenRaidUI	raidUI;

	[HideInInspector] public bool isLoading = false;

	/// <summary>
	/// Set by Show and read by UpdateGauge and UpdateOtherPlayerLoadingGauge, so the arena gauge
	/// and its network report only happen during an Arena load.
	/// </summary>
	LoadingType loadingType;

	System.DateTime loadingTime = new System.DateTime();

	/// <summary>
	/// Reused for every percent label; it is emptied before each AppendFormat rather than a new
	/// builder being made.
	/// </summary>
	StringBuilder sb = new StringBuilder(10);

	/// <summary>
	/// Number of atlas callbacks the lobby load expects. It is compared against atlasLoadedCount,
	/// which AtlasLoadCallBack raises.
	/// </summary>
	int atlasLoadCount;
	int atlasLoadedCount;

	#region For Thread
	/// <summary>
	/// The _progress scene start.
	/// </summary>
	bool _progressSceneStart = false;

	/// <summary>
	/// The _progress scene start value.
	/// </summary>
	float _progressSceneStartValue;
	#endregion	

	/// <summary>
	/// Cleared by SetLoadingImage and set by OnLoadCompleteTexture. StartLoading waits on it, so
	/// nothing is loaded until the background texture is shown.
	/// </summary>
	bool isLoadImageComplete = false;


    /// <summary>
    /// Se the battle scene.
    /// </summary>
    /// <returns>The batle scene.</returns>
    private IEnumerator BattleSceneLoadStart()
    {
        // The stage row gives a scene ID, and the scene table turns that ID into the scene name;
        // only IDs above zero are looked up.
        int _sceneID = ClientTableDataBaseDefine.Stage.GetIntColumn(StageManager.StageUniqueID, FieldStageInfo.FIELD.SCENE_ID);
        if (_sceneID > 0)
        {
            string sceneName = ClientTableDataBaseDefine.Scene.GetStringColumn(_sceneID, FieldSceneInfo.FIELD.SCENE_NAME, false);
            if (sceneName.Length == 0)
            {
                Debug.LogError("Invalid Battle Scene ID -" + _sceneID);
            }
            yield return StartCoroutine(LoadBattleScene(sceneName));
        }
        else
        {
            Debug.LogError("Invalid Battle Scene ID -" + _sceneID);
        }
    }

    private IEnumerator PVPBattleSceneLoadStart()
    {
        // Arena scenes are named in the PVP table under StageManager.SceneID, not through the
        // stage table as in BattleSceneLoadStart.
        string sceneName = ClientTableDataBaseDefine.PVPInfo.GetStringColumn(StageManager.SceneID, FieldPVPInfo.FIELD.SCENE_NAME, false);
        if (sceneName.Length == 0)
        {
            Debug.LogError("Invalid pvp Scene ID -" + StageManager.SceneID);
        }

        yield return StartCoroutine(LoadBattleScene(sceneName));
    }

    private IEnumerator RaidBattleSceneLoadStart()
    {
        // Raid scenes are read from the scene table with StageManager.SceneID directly, skipping
        // the stage lookup.
        string sceneName = ClientTableDataBaseDefine.Scene.GetStringColumn(StageManager.SceneID, FieldSceneInfo.FIELD.SCENE_NAME, false);
        if (sceneName.Length == 0)
        {
            Debug.LogError("Invalid raid Scene ID -" + StageManager.SceneID);
        }

        yield return StartCoroutine(LoadBattleScene(sceneName));
    }

    private IEnumerator LoadBattleScene(string sceneName)
    {
        // The bundle path is built from the lower-cased scene name, e.g. "BattleTutorial" becomes
        // "scene/battletutorial.abd", while the unchanged name is passed as the level name.
        string bundleName = "scene/" + sceneName.ToLower() + ".abd";

        // The level load is started without waiting on it; completion is detected by polling
        // sceneRequest until AssetBundleManager sets it to null.
        StartCoroutine(AssetBundleManager.Instance.DoLoadLevel(bundleName, sceneName, OnCompleteBattleScene));

        // While this flag is true, Update maps the scene request's progress onto the rest of the
        // bar. Both values are reset afterwards so a later load starts from zero.
        _progressSceneStart = true;
        while (AssetBundleManager.Instance.sceneRequest != null)
        {
            yield return null;
        }
        _progressSceneStart = false;
        _progressSceneStartValue = 0f;	    
    }

    /// <summary>
    /// Scene-load callback for battle scenes; unlike OnCompleteCinematicScene and LoadedLobbyScene
    /// it does not add to LoadedResourceCount.
    /// </summary>
    private bool OnCompleteBattleScene(UnityEngine.Object _obj, string _bundleName)
    {
       return true;
   }


    /// <summary>
    /// Callback for the battle controller bundle. A null object returns false and is not counted.
    /// Otherwise it counts one resource, recreates the popup dialog and wait icon that
    /// LoadingBattle and LoadingRaidSpawnUnits destroyed, and marks the controller as loaded.
    /// </summary>
    public bool LoadedBattleController(UnityEngine.Object obj, string bundleName)
    {
        if (obj == null)
        {
            return false;
        }
        IncreaseLoadedResourceCount(bundleName, false);
        Main.Instance.InitializePopupDialog();
        Main.Instance.InitializeWaitIcon();

        BattleController.loadedController = true;

        return true;
    }
    #region Destroy
    /// <summary>
    /// Goes through the singleton instance rather than this, so it hides whichever LoadingScreen is
    /// registered.
    /// </summary>
    public void DestroyLoadingScreen()
    {
        LoadingScreen.Instance.Hide();
    }

    #endregion

    private IEnumerator LoadingBattleTutorial()
    {
        // Both lobby unit lists and the loaded-units state are cleared before the tutorial scene
        // is loaded. The loop below then waits for BattleController to report its units again
        // before the screen is hidden.
        LobbyManager.heroLists.Clear();
        LobbyManager.enemyLists.Clear();
        BattleController.InitLoadedUnits();

        yield return StartCoroutine(LoadBattleScene("BattleTutorial"));
        while (!BattleController.LoadedUnits)
        {
            yield return null;
        }
        DestroyLoadingScreen();
    }

    private IEnumerator LoadingBattle()
    {
        // The popup dialog and wait icon are torn down here and rebuilt in LoadedBattleController
        // once the controller bundle arrives.
        Main.Instance.DestroyPopupDialog();
        Main.Instance.DestroyWaitIcon();

        // Two slots are reserved for the battle load on top of whatever the total already holds;
        // LoadedBattleController fills one of them.
        TotalLoadResourceCount += 2;

        if (StageManager.BattleType == ClientGameDefine.BattleType.Arena)
        {

            string battleControllerBundlePath = "battle/pvpbattlecontroller.abd";
            yield return StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(battleControllerBundlePath, "PVPBattleController", LoadedBattleController, SafeInstantiater.InstantiateType.None));
            yield return StartCoroutine(BattleController.Instance.CreateBattleUI());
            while (!BattleController.LoadedUnits)
            {
                yield return null;
            }

            // The scene and battle setup are skipped if AssetBundleManager is shutting down, so
            // the coroutine simply ends.
            if (!AssetBundleManager.Instance.ShuttingDown)
            {
                yield return StartCoroutine(BattleSceneLoadStart());
                yield return StartCoroutine(BattleController.Instance.BattleInitialize());

                // The local player reports 100% to both the arena UI and ArenaManager once setup
                // is done. The loop then waits until the other player's gauge reads 100.
                arenaUI.UpdatePlayerLoadingGauge(100);
                ArenaManager.SendLoading(100);

                while (arenaUI.isOtherPlayerLoadingValue() < 100)
                {
                    // When BattleController is in its give-up wait state, the other player's gauge
                    // is forced to 100 so the wait loop can end.
                    if (BattleController.Instance && BattleController.Instance.waitGiveUpState == true)
                    {
                        UpdateOtherPlayerLoadingGauge(100);
                    }
                    yield return null;
                }
                BattleController.Instance.StartOnBattle();
            }
        }
        else
        {

            string battleControllerBundlePath = "battle/battlecontroller.abd";
            yield return StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(battleControllerBundlePath, "PVEBattleController", LoadedBattleController, SafeInstantiater.InstantiateType.None));
            yield return StartCoroutine(BattleController.Instance.CreateBattleUI());
            while (!BattleController.LoadedUnits)
            {
                yield return null;
            }

            if (!AssetBundleManager.Instance.ShuttingDown)
            {
                yield return StartCoroutine(BattleSceneLoadStart());
                yield return StartCoroutine(BattleController.Instance.BattleInitialize());

                // Non-arena battles do not wait for another player; they only send the battle
                // start once setup finishes.
                BattleController.SendBattleStart();
            }
        }

	}

    /// <summary>
    /// Raid loading, like LoadingBattle but for the units the raid start message listed
    /// (RaidManager's queues, consumed here in order): the raid battle controller and the battle
    /// UI with the raid map nav, then each hero and monster, then the raid scene and the battle
    /// setup. The battle starts when the server answers the battle start request.
    /// </summary>
    private IEnumerator LoadingRaidSpawnUnits()
    {
        Main.Instance.DestroyPopupDialog();
        Main.Instance.DestroyWaitIcon();

        // Loaded-units state is reset, queued battle packets are received and network mode is set
        // before any raid unit is spawned.
        BattleController.InitLoadedUnits();
        BattleController.RecvAddBattlePackets();
        BattleController.SetNetworkMode();

        // The battle controller bundle and one more, as in LoadingBattle, plus one per unit.
        TotalLoadResourceCount += 2 + RaidManager.playerHeroInfoDatas.Count + RaidManager.monsterInfoDatas.Count;

        string battleControllerBundlePath = "battle/raidbattlecontroller.abd";
        yield return StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(battleControllerBundlePath, "RAIDBattleController", LoadedBattleController, SafeInstantiater.InstantiateType.None));
        yield return StartCoroutine(BattleController.Instance.CreateBattleUI());

        // Each team numbers its units from 0 in dequeue order, so heroes and monsters both start
        // at index 0. The queues are emptied by this loop. For example, three heroes get indices
        // 0, 1 and 2, and the first monster gets 0 again.
        int teamArrayIdx = 0;
        while (RaidManager.playerHeroInfoDatas.Count > 0)
        {
            yield return StartCoroutine(SpawnRaidUnit(RaidManager.playerHeroInfoDatas.Dequeue(), true, teamArrayIdx++));
        }

        teamArrayIdx = 0;
        while (RaidManager.monsterInfoDatas.Count > 0)
        {
            yield return StartCoroutine(SpawnRaidUnit(RaidManager.monsterInfoDatas.Dequeue(), false, teamArrayIdx++));
        }

        if (!AssetBundleManager.Instance.ShuttingDown)
        {
            yield return StartCoroutine(RaidBattleSceneLoadStart());
            yield return StartCoroutine(BattleController.Instance.BattleInitialize());

            BattleController.SendBattleStart();
        }
    }

    /// <summary>
    /// Loads one raid unit and sets it on its start tile. Heroes of both raid players stand on the
    /// player team (only the local player's are its own units); monsters, a boss among them, on
    /// the enemy team. Stats come from the tables at the unit's level, HP from the message.
    /// </summary>
    private IEnumerator SpawnRaidUnit(RaidManager.RaidInfoData _info, bool _isHero, int _teamArrayIdx)
    {
        string bundleName;
        string prefabName;
        SafeInstantiater.InstantiateType instantiateType;
        // Heroes keep HERO as their type; for monsters it is overwritten from the monster table's
        // COMMON_TYPE and decides between boss and normal controllers.
        TypeMONSTERTYPE.MONSTER_TYPE unitType = TypeMONSTERTYPE.MONSTER_TYPE.HERO;

        if (_isHero)
        {
            if (ClientTableDataBaseDefine.Hero.Check(_info.heroIndex) == false)
            {
                // A unit missing from the table still counts as loaded, so the total set in
                // LoadingRaidSpawnUnits can still be reached.
                IncreaseLoadedResourceCount(string.Empty, false);
                yield break;
            }
            bundleName = ClientTableDataBaseDefine.Hero.GetStringColumn(_info.heroIndex, FieldHero.FIELD.RESOURCE_BUNDLENAME, false);
            prefabName = ClientTableDataBaseDefine.Hero.GetStringColumn(_info.heroIndex, FieldHero.FIELD.RESOURCE_PREFABNAME, false);
            instantiateType = SafeInstantiater.InstantiateType.Hero;
        }
        else
        {
            if (ClientTableDataBaseDefine.Monster.Check(_info.heroIndex) == false)
            {
                IncreaseLoadedResourceCount(string.Empty, false);
                yield break;
            }
            bundleName = ClientTableDataBaseDefine.Monster.GetStringColumn(_info.heroIndex, FieldMonster.FIELD.RESOURCE_BUNDLENAME, false);
            prefabName = ClientTableDataBaseDefine.Monster.GetStringColumn(_info.heroIndex, FieldMonster.FIELD.RESOURCE_PREFABNAME, false);
            unitType = (TypeMONSTERTYPE.MONSTER_TYPE)ClientTableDataBaseDefine.Monster.GetintColumn(_info.heroIndex, FieldMonster.FIELD.COMMON_TYPE);
            instantiateType = SafeInstantiater.InstantiateType.Monster;
        }

        GameObject unitObject = null;
        // The callback keeps the loaded object in the local unitObject and reports success only if
        // it is a GameObject.
        yield return StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(bundleName, prefabName,
            delegate(UnityEngine.Object _obj, string _abName) { unitObject = _obj as GameObject; return unitObject != null; },
            instantiateType, true, ABLoadingType.None));
        // The unit is counted whether or not the prefab loaded, matching the one slot per unit
        // added to the total.
        IncreaseLoadedResourceCount(bundleName, false);

        if (unitObject == null)
        {
            yield break;
        }
        // The unit is kept across scene loads because RaidBattleSceneLoadStart loads the raid
        // scene after all units have spawned.
        DontDestroyOnLoad(unitObject);

        UnitBase unit;
        if (_isHero)
        {
            unit = unitObject.AddComponent<HeroController>();
        }
        else if (unitType == TypeMONSTERTYPE.MONSTER_TYPE.BOSS)
        {
            unit = unitObject.AddComponent<BossController>();
        }
        else
        {
            unit = unitObject.AddComponent<MonsterController>();
        }

        unit.battleId = _info.battleIndex;
        unit.uniqueId = _info.heroIndex;
        unit.level = _info.level;
        unit.starRank = _info.unitStarRank;
        unit.raidMember = _info.memeber;
        unit.teamArrayIdx = _teamArrayIdx;

        if (_isHero)
        {
            unit.teamIndex = 0;
            // Every raid hero joins team 0, but only heroes whose member value equals
            // RaidManager.PlayerTeam are marked as the local player's own.
            unit.myUnit = (_info.memeber == RaidManager.PlayerTeam);
            unit.SetObjectType(ClientGameDefine.ObjectType.Player);
            HeroController.SetStat(unit.uniqueId, ref unit.totalStatus, (int)_info.level, _info.unitStarRank);
            BattleUI.playerStatistics.Add(unit.battleId);
        }
        else
        {
            unit.teamIndex = 1;
            unit.myUnit = false;
            unit.SetObjectType(ClientGameDefine.ObjectType.Enemy);
            MonsterController.SetStat(unit.uniqueId, ref unit.totalStatus, (int)_info.level);
            BattleUI.enemyStatistics.Add(unit.battleId);
        }
        // The computed stats are copied into baseStatus so both start equal before the battle
        // changes totalStatus.
        unit.totalStatus.CopyTo(unit.baseStatus, 0);

        BattleController.Instance.AddBattleUnits(unit, false);
        BattleController.Instance.AddTeamUnit(unit);

        // Order matters here: the unit is created and registered with the battle core before its
        // HP is set and its skills are built from the skill slots.
        unit.CreateUnit();
        unit.BattleCoreDllAddUnit();
        unit.Health.SetHP(_info.hp);
        if (_isHero)
        {
            unit.SetUnitBattleServerStat(_info.battleInfoServerStat);
            // 331 carries no skill slots: slot 0, the base attack that the battle's skills start from, is the hero table's
            unit.Attack.NetSkillInfos[0].SetInfo((ushort)ClientTableDataBaseDefine.Hero.GetUINTColumn(unit.uniqueId, FieldHero.FIELD.BASE_SKILL), 0, 0);
        }
        unit.CreateAllSkill();

        // The start tile and facing both come from the message's start position; the facing also
        // depends on the unit type, with heroes passed as HERO.
        CustomMapNavSquare mapNav = BattleController.Instance.mapNav;
        unit.startTile = mapNav.GetTile(_info.startPosition);
        unit.startRotate = mapNav.GetTileRotate(_info.startPosition, _isHero ? TypeMONSTERTYPE.MONSTER_TYPE.HERO : unitType);
        unit.SetTilePosition(unit.startTile, unit.startRotate);

        // The icon load runs without being awaited, so the spawn loop moves on to the next unit at
        // once.
        StartCoroutine(unit.LoadBattleUnitIcon());
    }

	/// <summary>
	/// Se the Cinematic scene.
	/// </summary>
	/// <returns>The scene load start.</returns>
	private IEnumerator CinematicSceneLoadStart()
	{
		if (StageManager.CinematicName.Length == 0)
        {
            Debug.LogError("CTDB.Stage - eventName is '0'!");
            yield return null;
		}

        // The cinematic load is started without waiting, and the name is cleared straight away so
        // a later call sees an empty name.
        StartCoroutine(LoadCinematicScene(StageManager.CinematicName));

        StageManager.CinematicName = string.Empty;
	}

    private IEnumerator LoadCinematicScene(string _sceneName)
    {
        // Cinematic bundles sit under "scene/scenario/", e.g. a name "Intro" gives
        // "scene/scenario/intro.abd".
        string bundleName = "scene/scenario/" + _sceneName.ToLower() + ".abd";

        StartCoroutine(AssetBundleManager.Instance.DoLoadLevel(bundleName, _sceneName, OnCompleteCinematicScene));

        while (AssetBundleManager.Instance.sceneRequest != null)
            yield return null;		
    }

    /// <summary>
    /// Counts the cinematic scene as one loaded resource when its level load reports back.
    /// </summary>
    private bool OnCompleteCinematicScene(UnityEngine.Object _obj, string _bundleName)
    {
        IncreaseLoadedResourceCount(_bundleName, false);
        return true;
    }

    #region Counter
    /// <summary>
    /// Both counters are reset to zero only in HideInner; loads add to TotalLoadResourceCount with
    /// += or overwrite it as LobbySceneLoadStart does.
    /// </summary>
    private int LoadedResourceCount
    {
        get;
        set;
    }
    public int TotalLoadResourceCount
    {
        get;
        set;
    }

    /// <summary>
    /// Forces a full collection and waits for finalizers. Hide and OnDestroy call it right after
    /// bundles are unloaded or objects destroyed.
    /// </summary>
    private void CleanResource()
    {
        System.GC.Collect();
        System.GC.WaitForPendingFinalizers();
    }

    public bool IsShow()
    {
        return this.gameObject.activeSelf;
    }
    #endregion

    /// <summary>
    /// Shows the loading screen for the specified loading type.
    /// </summary>
    /// <param name="_type">The kind of content being loaded.</param>
    /// <param name="_loading">If set to <c>true</c> loading starts right away.</param>
    public void Show(LoadingType _type, bool _loading = true)
    {
        Main.Instance.HideWait();
		ClientGameDefine.loadingSceneComplete = false;
        // The "Loading" scene is reloaded on every call, even when a load is already running and
        // the method returns just below.
        UnityEngine.SceneManagement.SceneManager.LoadScene( "Loading" );

        if (isLoading)
        {
            return;
        }

        _progressSceneStartValue = 0f;
        _progressSceneStart = false;

        loadingType = _type;
        loadingTime = DateTime.Now;
        this.gameObject.SetActive(true);

        // The camera stays off until StartLoading has the background image, or, when _loading is
        // false, it is turned on before returning.
        loadingScreenCamera.gameObject.SetActive(false);


        percent.gameObject.SetActive(true);
        loadingBar.gameObject.SetActive(true);

        SetLoadingImage(_type);
        SetLoadingTip(_type);

        if (_type == LoadingType.Arena)
        {
            // Arena loads hide the shared bar and percent label and show the arena UI's per-player
            // gauges instead.
            percent.gameObject.SetActive(false);
            loadingBar.gameObject.SetActive(false);

            raidUI.gameObject.SetActive(false);
            arenaUI.gameObject.SetActive(true);

            arenaUI.Display();
        }

        else if (_type == LoadingType.Raid)
        {
            arenaUI.gameObject.SetActive(false);
            raidUI.gameObject.SetActive(true);

            raidUI.Display();
        }
        else
        {
            arenaUI.gameObject.SetActive(false);
            raidUI.gameObject.SetActive(false);
        }

        loadingBar.value = 0.0f;
        percent.text = "0%";

        ISingletonWithPrefab<SoundManager>.Instance.StopBGM();


        // Set before the coroutine starts so a second Show during this load returns early without
        // resetting the state.
        isLoading = true;

        if (!_loading)
        {
            loadingScreenCamera.gameObject.SetActive(true);
            return;
        }
        StartCoroutine(StartLoading(_type));
    }

    IEnumerator StartLoading(LoadingType _type)
    {

        // This waits for ClientGameDefine.loadingSceneComplete, which Show cleared, and clears it
        // again once seen so the next Show waits afresh.
        while (!ClientGameDefine.loadingSceneComplete)
        {
            yield return null;
        }

        ClientGameDefine.loadingSceneComplete = false;
        
        if (_type == LoadingType.Raid)
        {
            // Raid loads also wait for the raid UI to report that its own content is ready.
            while (!raidUI.isLoadingComplete)
            {
                yield return null;
            }
        }

        while (!isLoadImageComplete)
        {
            yield return null;
        }

        loadingScreenCamera.gameObject.SetActive(true);

        yield return null;

        // The branches check activeSelf before starting their coroutine, so a screen hidden during
        // the waits loads nothing.
        if (_type == LoadingType.Lobby)
        {
            Main.SetCurrentScene(SceneType.Lobby);
            Main.SetCurrentABType(ABLoadingType.Lobby);
            AssetBundleManager.Instance.UnloadAssetBundleList(ABLoadingType.BattleUI);

            if (this.gameObject.activeSelf)
            {
                // Started by method name, so LobbySceneLoadStart, CinematicSceneLoadStart and
                // LoadingRaidSpawnUnits must keep those exact names.
                yield return StartCoroutine("LobbySceneLoadStart");
            }
        }

        else if (_type == LoadingType.BattleTutorial)
        {
            Main.SetCurrentScene(SceneType.Battle);
            Main.SetCurrentABType(ABLoadingType.BattleScene);

            if (this.gameObject.activeSelf)
            {
                yield return StartCoroutine(LoadingBattleTutorial());
            }
        }

        else if (_type == LoadingType.BattleScene)
        {
            Main.SetCurrentScene(SceneType.Battle);
            Main.SetCurrentABType(ABLoadingType.BattleScene);

            if (this.gameObject.activeSelf)
            {
                yield return StartCoroutine(LoadingBattle());
            }
        }

        else if (_type == LoadingType.Cinematic)
        {
            // Cinematics are marked as the lobby scene type but use the Cinematic bundle type.
            Main.SetCurrentScene(SceneType.Lobby);
            Main.SetCurrentABType(ABLoadingType.Cinematic);

            if (this.gameObject.activeSelf)
            {
                yield return StartCoroutine("CinematicSceneLoadStart");
            }
        }

        else if (_type == LoadingType.Arena)
        {
            // Arena and raid set the battle type here; BattleScene and DailyDungeon leave
            // StageManager's current battle type as it is.
            StageManager.SetBattleType(ClientGameDefine.BattleType.Arena);

            Main.SetCurrentScene(SceneType.Battle);
            Main.SetCurrentABType(ABLoadingType.BattleScene);

            if (this.gameObject.activeSelf)
            {
                yield return StartCoroutine(LoadingBattle());
            }
        }

        else if (_type == LoadingType.Raid)
        {
            StageManager.SetBattleType(ClientGameDefine.BattleType.Raid);
            Main.SetCurrentScene(SceneType.Battle);
            Main.SetCurrentABType(ABLoadingType.BattleScene);

            if (this.gameObject.activeSelf)
            {
                yield return StartCoroutine("LoadingRaidSpawnUnits");
            }
        }

        else if (_type == LoadingType.DailyDungeon)
        {
            Main.SetCurrentScene(SceneType.Battle);
            Main.SetCurrentABType(ABLoadingType.BattleScene);

            if (this.gameObject.activeSelf)
            {
                yield return StartCoroutine(LoadingBattle());
            }
        }
    }

    /// <summary>
    /// True once loaded reaches or passes the total, including when both are zero.
    /// </summary>
    public bool IsComplete()
    {
        if (LoadedResourceCount < TotalLoadResourceCount )
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Each call counts exactly one resource and then redraws the gauge, so callers must call it
    /// once per resource in TotalLoadResourceCount.
    /// </summary>
    public void IncreaseLoadedResourceCount(string _resouceName="", bool isSceneLoad = false)
    {
        LoadedResourceCount++;
        UpdateGauge(_resouceName, isSceneLoad);
    }

	void FullGauge()
	{
		loadingBar.value = 1.0f;
		percent.text = "100%";
	}

	public void UpdateGauge(string _resouceName, bool isLoadScene)
	{
		// Once the loaded count passes the total, the gauge is left as it is. This also covers a
		// total of zero, since the count is at least 1 here.
		if( LoadedResourceCount > TotalLoadResourceCount )
		{
			return;
		}
		// Example: 3 of 4 loaded gives 0.75 and "75%"; with isLoadScene it is halved to 0.375 and
		// "37%".
		float newValue = (float)LoadedResourceCount / (float)TotalLoadResourceCount;
		if( isLoadScene )
		{
			newValue *= 0.5f;
		}
        loadingBar.value = newValue;
        // The stored value becomes the base from which Update continues during a scene load.
        _progressSceneStartValue = loadingBar.value;

        sb.Remove(0, sb.Length);
		int uiPercent = (int)(newValue*100f);
		percent.text = sb.AppendFormat("{0}%", uiPercent).ToString();
		loadingTime = System.DateTime.Now;

		if (loadingType == LoadingType.Arena)
		{
			// Only values below 100 are sent; the arena's 100 is sent by LoadingBattle after
			// battle setup.
			if (uiPercent < 100)
			{
				arenaUI.UpdatePlayerLoadingGauge(uiPercent);
				ArenaManager.SendLoading((byte)uiPercent);
			}
		}
	}

	public int GetLoadingPercent()
	{
		// Reports half the loaded share as a whole percent, e.g. 3 of 4 gives 0.375 and 37.
		float newValue = (float)LoadedResourceCount / (float)TotalLoadResourceCount*0.5f;
		return (int)(newValue*100f);
	}

	public void UpdateOtherPlayerLoadingGauge(int _percent)
	{
		if (loadingType == LoadingType.Arena)
		{
			arenaUI.UpdateOtherPlayerLoadingGauge(_percent);
		}
	}

    private void Update()
    {
        if (_progressSceneStart)
        {
            // This is the part of the bar still unfilled, which scene progress spreads over.
            // Example: a base of 0.6 and progress 0.5 give 0.6 + 0.5 × 0.4 = 0.8, shown as "80%".
            float progressSceneStart =  1.0f-_progressSceneStartValue;

            if (AssetBundleManager.Instance.sceneRequest != null)
            {
                float myP = AssetBundleManager.Instance.sceneRequest.GetProgress();
                
                loadingBar.value = _progressSceneStartValue + (myP * progressSceneStart);
                sb.Remove(0, sb.Length);
                int percentInt = (int)(loadingBar.value * 100f);

                // In arena battles the label is not written at 100% or above, so it keeps its last
                // value.
                if (StageManager.BattleType == ClientGameDefine.BattleType.Arena && percentInt > 99)
                {
                    return;
                }

                percent.text = sb.AppendFormat("{0}%", percentInt).ToString();
            }
        }
    }

    /// <summary>
    /// Hide this instance.
    /// </summary>
    public void Hide()
    {
        // The bundles tagged LoadingScreen, such as the background texture, are unloaded at once,
        // while the object itself is deactivated a frame later.
        AssetBundleManager.Instance.UnloadAssetBundleList(ABLoadingType.LoadingScreen);
        CleanResource();

        StartCoroutine(HideInner());
    }

    IEnumerator HideInner()
    {
        // One frame passes before the counters are reset and the object is deactivated, after
        // which Net is told the chapter load is done.
        yield return null;
        isLoading = false;
        LoadedResourceCount = 0;
        TotalLoadResourceCount = 0;
        this.gameObject.SetActive(false);
        Net.Instance.DoneLoadChapter = true;
    }
    #region Load content
    private void SetLoadingImage(LoadingType _type)
    {
        // Arena and Raid use their own image group; every other type uses WORLD.
        TypeLOADING.LOADING loadingGroup = TypeLOADING.LOADING.WORLD;

        if (_type == LoadingType.Arena)
        {
            loadingGroup = TypeLOADING.LOADING.ARENA;
        }

        else if (_type == LoadingType.Raid)
        {
            loadingGroup = TypeLOADING.LOADING.RAID;
        }

        List<string> loadingTextureList = new List<string>();
        ClientTableDataBaseDefine.LOADINGSCREEN.GetList(loadingGroup, ref loadingTextureList);

        // Random.Range with int bounds excludes the upper bound, so any index of the list can be
        // chosen.
        int textureId = UnityEngine.Random.Range(0, loadingTextureList.Count);
        string bundleName = "ui/loadingscreen/" + loadingTextureList[textureId] + ".abd";
        // The flag is cleared before the load starts so StartLoading waits for this new image
        // rather than a previous one.
        isLoadImageComplete = false;
        StartCoroutine(LoadTexture(bundleName));
    }

    public IEnumerator LoadTexture(string _bundleName)
    {
        // The asset name is the part of the path from "loading_" up to ".abd", e.g.
        // "ui/loadingscreen/loading_a.abd" gives "loading_a".
        int idx = _bundleName.IndexOf("loading_");

        if (idx == -1)
        {
            yield return null;
        }
        string _assetName = _bundleName.Remove(0, idx);
        idx = _assetName.IndexOf(".abd");
        if (idx == -1)
        {
            yield return null;
        }
        _assetName = _assetName.Substring(0, idx);

        yield return StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(_bundleName, _assetName, OnLoadCompleteTexture, SafeInstantiater.InstantiateType.UI, false, ABLoadingType.LoadingScreen));

    }
    /// <summary>
    /// Returns false without marking the image complete when backgroundImage is missing, so
    /// StartLoading keeps waiting.
    /// </summary>
    private bool OnLoadCompleteTexture(UnityEngine.Object obj, string abName)
    {
        Texture2D tex = (Texture2D)obj;
        if (this.backgroundImage == null)
        {
            return false;
        }

        backgroundImage.mainTexture = tex;
        isLoadImageComplete = true;
        return true;
    }


    private void SetLoadingTip(LoadingType _type)
    {
        TypeLOADING.LOADING loadingGroup = TypeLOADING.LOADING.WORLD;

        if (_type == LoadingType.Arena)
        {
            loadingGroup = TypeLOADING.LOADING.ARENA;
        }

        else if (_type == LoadingType.Raid)
        {
            loadingGroup = TypeLOADING.LOADING.RAID;
        }

        List<string> tipMessageList = new List<string>();
        ClientTableDataBaseDefine.TIPLIST.GetList(loadingGroup, ref tipMessageList);
        // With no tips for the group, the label keeps whatever text it already had.
        if (tipMessageList.Count == 0)
        {
            return;
        }
        // The tip entry is a localization key that Localization.Get turns into the shown text.
        int tipId = UnityEngine.Random.Range(0, tipMessageList.Count);

        tipLabel.text = Localization.Get(tipMessageList[tipId]);

    }

    private int GetLobbySceneLoadResouceCount()
    {
        int loadingRescourceCount = 0;
        // One slot is reserved for the lobby scene itself.
        loadingRescourceCount += 1;//lobby scene

        // Besides counting, this switches the current deck to the adventure deck.
        UnitDeckManager.CurrentDeck = EN_SERVER_COMMON.__DECK__.DECK_ADVENTURE;

        // The atlas counts here are still those of the previous lobby load, since
        // LobbySceneLoadStart resets them only after this call. Unfinished atlases from that load
        // are added again.
        if (atlasLoadedCount != atlasLoadCount)
        {
            loadingRescourceCount += atlasLoadCount;
        }

        return loadingRescourceCount;
    }

    /// <summary>
    /// Counts one atlas toward both the shared gauge and atlasLoadedCount; it reads obj.name for
    /// the gauge.
    /// </summary>
    public bool AtlasLoadCallBack(UnityEngine.Object obj, int tdbUID)
    {
        IncreaseLoadedResourceCount(obj.name, false);
        atlasLoadedCount++;
        
        return true;
    }


    private IEnumerator LobbySceneLoadStart()
    {
        TotalLoadResourceCount = GetLobbySceneLoadResouceCount();

        atlasLoadCount = 0;
        atlasLoadedCount = 0;

        // LoadHeroAtlas returns how many hero atlases it requests, and the MAIN and GACHA atlases
        // add one each. For example, 5 hero atlases give 7 expected callbacks and a total of 8
        // with the scene slot.
        atlasLoadCount = AtlasManager.Instance.LoadHeroAtlas(ABLoadingType.Lobby, AtlasLoadCallBack);
        atlasLoadCount++;
        AtlasManager.Instance.LoadAtlas(TypeATLAS.ATLAS.MAIN, ABLoadingType.Lobby, AtlasLoadCallBack);
        atlasLoadCount++;
        AtlasManager.Instance.LoadAtlas(TypeATLAS.ATLAS.GACHA, ABLoadingType.Lobby, AtlasLoadCallBack);
        TotalLoadResourceCount += atlasLoadCount;

        // The font load is not awaited. When it succeeds, LoadFont counts one resource, which with
        // 7 atlases brings the count to the total of 8 so IsComplete passes before the scene
        // loads.
        StartCoroutine(AssetBundleManager.Instance.DoLoadCoroutine(ClientGlobalDefine.talneniaFontAB, ClientGlobalDefine.talneniaFont, LoadFont, SafeInstantiater.InstantiateType.None, false, ABLoadingType.Font));

        while (atlasLoadCount != atlasLoadedCount)
        {
            yield return null;
        }

        while (!IsComplete())
        {
            yield return null;
        }
        
        // The lobby scene is loaded last; LoadedLobbyScene counts it, and while the flag is set,
        // Update fills the bar from scene progress.
        StartCoroutine(AssetBundleManager.Instance.DoLoadLevel("scene/lobby.abd", "Lobby", LoadedLobbyScene));
        _progressSceneStart = true;
        while (AssetBundleManager.Instance.sceneRequest != null)
            yield return null;
        _progressSceneStart = false;
        _progressSceneStartValue = 0f;


        // The screen stays up until LobbyPage reports its model ready, then the flag is cleared
        // for the next load and the screen is hidden after a short delay.
        while (!LobbyPage._initModel)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.1f);

        LobbyPage._initModel = false;

        LoadingScreen.Instance.Hide();
    }

    /// <summary>
    /// A null object returns false and is not counted.
    /// </summary>
    public bool LoadFont(UnityEngine.Object obj, string abName)
    {
        if (obj == null)
        {
            return false;
        }
        LoadingScreen.Instance.IncreaseLoadedResourceCount(abName, false);
        return true;
    }

    public bool LoadedLobbyScene(UnityEngine.Object obj, string _bundleName)
    {
        IncreaseLoadedResourceCount(_bundleName, false);
        return true;
    }


    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    protected override void OnDestroy()
    {
        // Each referenced UI object is destroyed separately, and Unity's bool conversion skips
        // references that are unset or already destroyed.
        CleanResource();

        if (loadingScreenCamera)
            Destroy(loadingScreenCamera.gameObject);
        if (backgroundImage)
            Destroy(backgroundImage.gameObject);
        if (tipLabel)
            Destroy(tipLabel.gameObject);
        if (percent)
            Destroy(percent.gameObject);
        if (loadingBar)
            Destroy(loadingBar.gameObject);

        if (arenaUI)
            Destroy(arenaUI.gameObject);

        if (raidUI)
            Destroy(raidUI.gameObject);
    }

    private void LoadImage()
    {
    }

    #endregion

    private void LoadTipMessage()
    {
    }
}
