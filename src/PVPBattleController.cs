/*
 * Runs the turn flow of a player-versus-player arena battle on top of BattleController. It adds a
 * 30-second turn timer, team HP totals and player info shown on a UIPvpBattlePanel.
 * BattleInitialize finds the panel and then loads data; loading turns the camera around for the
 * red side, fills in player names and ranks, and sums each team's starting HP. BattleStartEvent
 * pushes rule values into the battle core and plays the start sequence. Each OnUnitTurn restarts
 * the timer through ResetPvpTurnInfo, UpdateBattle counts it down in real time and starts turns as
 * data arrives, and OnUpdateTotalTeamHP refreshes a team's HP bar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PVPBattleController : BattleController
{
    /// <summary>
    /// Static, so these keep their values between controller instances; this class only reads them.
    /// </summary>
    public static long n64BlueUID = 0;
    public static long n64RedUID = 0;

    public static string wszBlueNickName = string.Empty;
    public static string wszRedNickName = string.Empty;
    
    public static uint nBlueScore = 0;
    public static uint nRedScore = 0;

	/// <summary>
	/// Seconds left in the current turn; ResetPvpTurnInfo sets it to 30 and UpdateBattle lowers it
	/// toward 0.
	/// </summary>
	public float turnTimer = 0f;

	/// <summary>
	/// Real time of the last timer update, used to measure the time elapsed between frames.
	/// </summary>
	private float prevFrameTime;
	
    /// <summary>
    /// Team HP totals for the panel's bars. The max values are summed once when units are shown,
    /// and OnUpdateTotalTeamHP recomputes the current values.
    /// </summary>
    private int blueCurrentHP;
    private int blueMaxHP;
    private int redCurrentHP;
    private int redMaxHP;

    UIPvpBattlePanel uiPvpBattlePanel;
	public 	UIPvpBattlePanel pvpBattlePanel{get{return uiPvpBattlePanel;}}

    public override IEnumerator OnUnitTurn()
    {
        if (currentActiveUnit)
        {
            battleButtonSlot = Hero_Skill_Slot.FLAG.BASIC_ATTACK;
            battleTurnState = BattleTurnState.FocusCamera;
            
            currentActiveUnit.Health.UpdateBuffCCTurnCount();
            yield return new WaitForSeconds(PlayDotEffectEvent());

            if (battlePhase == BattlePhase.Battle)
            {
                StartCoroutine(BattleUI.Instance.turnTable.ChangeUpdateTurnTable(turnOrderUnits));

                if (currentActiveUnit)
                {
                   // Always uses the PlayFocus call with true, while the PVE controller chooses
                   // the call by firstTurnFlag.
                   PlayFocus(currentActiveUnit.GetLinkNode(ClientGameDefine.LinkNode.Link_Top).position, true);
                }

                yield return new WaitForSeconds(turnCameraFocusDelay);

				// The turn timer restarts only after the camera delay and only in the Battle
				// phase, so camera movement is not counted against the 30 seconds.
				ResetPvpTurnInfo();	
            }
            else
            {
                // Outside the Battle phase the turn timer is not restarted.
                battleTurnState = BattleTurnState.TurnWait;
            }

            if (currentActiveUnit)
            {
                if (currentActiveUnit.Health.HP <= 0)
                {
                    // A unit killed by this turn's damage-over-time dies here and gets no turn.
                    StartCoroutine(currentActiveUnit.OnDotDamageDie());
                }
                else
                {
                    if (playerTeamUnits.Count != 0 && enemyTeamUnits.Count != 0)
                    {
                        battleTurnState = BattleTurnState.TurnOn;
                        // The return value of OnMyTurn is not used, so this method processes no
                        // move.
                        currentActiveUnit.OnMyTurn();

                        marker.OnMarker(currentActiveUnit);
                    }
                }
            }
        }

    }

    public override IEnumerator GetMapNav()
    {
		// Same lookup as the PVE version: stage to scene to spawn point asset, loaded from a
		// lowercased bundle path built by dropping the last four characters of the name.
		int _sceneID = ClientTableDataBaseDefine.Stage.GetIntColumn(StageManager.StageUniqueID, FieldStageInfo.FIELD.SCENE_ID);
        if (_sceneID > 0)
        {
            string spawnPoint = ClientTableDataBaseDefine.Scene.GetStringColumn(_sceneID, FieldSceneInfo.FIELD.SPAWN_POINT);
            if (spawnPoint.Length == 0)
            {
                Debug.LogError(string.Format("{0} : {1}", "Rook Error PVP:GetMapNav() invalid scene id", " id is = " + _sceneID));
                yield break;
            }
            string spawnPointBundlePath = string.Concat("spawnpoint/", spawnPoint.Remove(spawnPoint.Length - 4, 4), ".abd");

            yield return StartCoroutine(AssetBundleManager.Instance
                .DoLoadCoroutine(spawnPointBundlePath.ToLower(), spawnPoint, GetMapNavSpawnPoint, SafeInstantiater.InstantiateType.None));
        }
        else
        {
            Debug.LogError(string.Format("{0} : {1}", 
                "Rook Error PVP:GetMapNav() invalid scene id", 
                " id is = " + _sceneID + " stage id = " + StageManager.StageUniqueID));
        }
    }

    public override IEnumerator BattleInitialize()
    {
        _battleEndCustomHandler = PVPBattle_Data.ProcessBattleDataSave;

        // The panel is taken from the scene panel's components; if it is missing, the give-up
        // window, the warnings and the player info are all skipped.
        if (BattleUI.Instance.scenePanel)
        {
            uiPvpBattlePanel = BattleUI.Instance.scenePanel.GetComponent<UIPvpBattlePanel>();
        }

        if (uiPvpBattlePanel)
        {
            BattleUI.Instance.SetPvpGiveUpMenuWindow(uiPvpBattlePanel.pvpGiveUpWindow);    

            // Called with 0 for both player ids before the battle starts.
            uiPvpBattlePanel.OnPvpWarnningTurnTimeOver(n64BlueUID, 0); 
            uiPvpBattlePanel.OnPvpWarnningTurnTimeOver(n64RedUID, 0); 
        }

        BattleUI.ShowUI(true);

        // SetPvpUserInfo runs inside this load, so uiPvpBattlePanel has to be found above first.
        yield return StartCoroutine(LoadBattleData());        

        {
            yield return StartCoroutine(attackMarker.CreateAttackMarkerFX(playerTeamUnits.Count, enemyTeamUnits.Count));
        }

        pause = false;
        // PVP sets battleSpeed to 1.8 regardless of its earlier value; scaled waits run faster,
        // while the turn timer uses unscaled real time.
        battleSpeed = 1.8f;
        Time.timeScale = battleSpeed;


        //Sound
        _currentBattleBGM = "BGM_Arena";
        SoundManager.Instance.PlayBGM("BGM_Arena", true);

        StageManager.Mode = SceneMode.BattleInGame;
        mainActorEffect = Camera.main.GetComponent<MainActorEffect>();
    }

    protected override IEnumerator LoadBattleData()
    {
        if (Camera.main != null)
        {
        	cameraController = Camera.main.GetComponent<CameraControler>();        
        }

        ShaderManager.Initialize();

        if (mapNav == null)
        {
            yield break;
        }

        cameraController.InitCameraController(Vector3.zero);

		// For the red side, the view direction is turned 180 degrees around the vertical axis and
		// the camera is swung around the origin by -180 degrees, so that player sees the field
		// from the opposite end.
		if(ArenaManager.PlayerTeam == TeamColor.Red)
		{
			cameraController.viewDirection = Quaternion.Euler(0, -180 ,0) * cameraController.viewDirection;
			cameraController.SetInitCameraPos(cameraController.viewDirection);
			cameraController.transform.RotateAround(Vector3.zero, Vector3.up, -180);
		}
        
        yield return StartCoroutine(SpawnUnits());
    }

    IEnumerator SpawnUnits()
    {
        // Player info is filled in before units are shown.
        yield return StartCoroutine(SetPvpUserInfo());

        yield return StartCoroutine(ShowUnits(0f));
    }

    IEnumerator ShowUnits(float showDelay)
    {
        // The totals are reset first, so calling this again does not add to old values.
        blueCurrentHP = 0;
        blueMaxHP = 0;
        
        redCurrentHP = 0;
        redMaxHP = 0;
        
        UnitBase _unit = null;

        Dictionary<int, UnitBase>.Enumerator _iterUnits = battleUnits.GetEnumerator();

        while (_iterUnits.MoveNext())
        {
            _unit = _iterUnits.Current.Value;

            if(_unit == null)
                continue;

            yield return StartCoroutine(_unit.CreateOverheadUIGauge());

			// A unit's HP at the time it is shown counts toward its team's maximum, and the
			// current total is set equal to it: blue units with 1200 and 800 HP give blueMaxHP
			// 2000 and blueCurrentHP 2000. Units with any other teamIndex are not counted.
			if(_unit.teamIndex == (int)EN_SERVER_COMMON.__PVP_TEAM__.PVP_TEMA_BLUE)
			{
				blueMaxHP += _unit.Health.HP;
				blueCurrentHP = blueMaxHP;
			}
			else if(_unit.teamIndex == (int)EN_SERVER_COMMON.__PVP_TEAM__.PVP_TEMA_RED)
			{
				redMaxHP += _unit.Health.HP;
				redCurrentHP = redMaxHP;
			}

            _unit.Show(true);
            yield return new WaitForSeconds(showDelay);
        }
    }

	protected override IEnumerator BattleStartEvent()
	{
		// Row 1 of the BattleRule table supplies the core's global values, and the argument order
		// must match SetGlobalValue's parameters.
		DllBattleCore.Core.SetGlobalValue(
			ClientTableDataBaseDefine.BattleRule.GetIntColumn(1, FieldBattleRule.FIELD.TIME), 
			ClientTableDataBaseDefine.BattleRule.GetIntColumn(1, FieldBattleRule.FIELD.ANGER), 
			ClientTableDataBaseDefine.BattleRule.GetIntColumn(1, FieldBattleRule.FIELD.UP_ANGRY), 
			ClientTableDataBaseDefine.BattleRule.GetIntColumn(1, FieldBattleRule.FIELD.MAX_ANGRY), 
			ClientTableDataBaseDefine.BattleRule.GetIntColumn(1, FieldBattleRule.FIELD.DAMAGE_BALANCE), 
			ClientTableDataBaseDefine.BattleRule.GetIntColumn(1, FieldBattleRule.FIELD.INCREMENT), 
			ClientTableDataBaseDefine.BattleRule.GetIntColumn(1, FieldBattleRule.FIELD.DECREMENT), 
			ClientTableDataBaseDefine.BattleRule.GetIntColumn(1, FieldBattleRule.FIELD.BOSS_MAKE_ANGER));

		// Red faces north and any other side faces south, in line with the 180-degree turn made in
		// LoadBattleData.
		if(ArenaManager.PlayerTeam == TeamColor.Red)
		{
			cameraController.SetCameraBearing(CameraControler.CameraBearing.North);
		}
		else
		{
			cameraController.SetCameraBearing(CameraControler.CameraBearing.South);
		}

		yield return StartCoroutine(BattleUI.Instance.OnBattleStart(3.5f));

		BattleUI.ShowUI(true);
		if (BattleUI.Instance.uiTransition)
		{
			BattleUI.Instance.uiTransition.StartEffect(1, false);
		}
        BattleUI.Instance.battleStart.SetActive(true);
        // WaitForSeconds uses scaled time, so at a timeScale of 1.8 this lasts about 0.56 real
        // seconds.
        yield return new WaitForSeconds(1);        
		if (BattleUI.Instance.uiTransition)
		{
			BattleUI.Instance.uiTransition.gameObject.SetActive(false);
		}

		// Auto mode is turned off before the battle enters its Start phase.
		autoMode = false;
		ChangeBattleState(BattlePhase.Start);
	}

    protected override void UpdateBattle()
    {
        if (BattleUI.Instance)
        {
            // A pending give-up request opens the notice window and ends this frame's update, so
            // neither the timer nor a new turn advances in that frame.
            if (waitGiveUpState)
            {
                waitGiveUpState = false;
                BattleUI.Instance.pvpGiveUpMenu.OpenWindowType(UIPvpGiveUpWindow.Type.Notify);

                return;
            }

            if (updateTurnTimeCount == true)
            {
                // Uses realtimeSinceStartup, so the countdown ignores Time.timeScale: at 1.8x
                // speed a 30-second turn still takes 30 real seconds.
                turnTimer -= (Time.realtimeSinceStartup - prevFrameTime);
                prevFrameTime = Time.realtimeSinceStartup;

				// When time runs out, the timer is clamped at 0 and stops counting; nothing here
				// ends the turn.
				if (turnTimer < 0)
				{
					updateTurnTimeCount = false;
					turnTimer = 0;
				}

                if (currentActiveUnit)
                {
                    // Only the gauge for the active unit's side is updated: red uses the right
                    // gauge, and any other team uses the left one.
                    if (currentActiveUnit.teamIndex == (int)EN_SERVER_COMMON.__PVP_TEAM__.PVP_TEMA_RED)
                    {
						uiPvpBattlePanel.redTurnTimerGauge.value = BattleUI.Instance.SetNetBattleTimerSideRight(turnTimer, 30f);    
                    }
                    else
                    {
						uiPvpBattlePanel.blueTurnTimerGauge.value = BattleUI.Instance.SetNetBattleTimerSideLeft(turnTimer, 30f);    
                    }

                    // The label truncates, so 29.7 seconds shows as 29.
                    uiPvpBattlePanel.turnTimerCount.text = ((int)turnTimer).ToString();
                }
            }
        }

        // Turn start works as in the PVE controller: when a unit is active, OnUnitTurn leaves
        // TurnNone before its first yield, which stops the next frame from starting another turn.
        if (battleTurnState == BattleTurnState.TurnNone)
        {
            if (recvTurnInfo == true)
            {
                ProcessBattleTurn();
                StartCoroutine(OnUnitTurn());
            }
        }
    }

    protected override IEnumerator BattleEnd()
    {
        // The time scale goes back to 1 and an open give-up window is closed before the result UI
        // runs.
        Time.timeScale = 1f;
        BattleUI.ShowUI(true);   

        BattleUI.Instance.BattleTimePause(true);
        if (BattleUI.Instance.pvpGiveUpMenu.gameObject.activeSelf)
            BattleUI.Instance.pvpGiveUpMenu.gameObject.SetActive(false);

        yield return StartCoroutine(OnResultUI());
    }

    /// <summary>
    /// Recomputes the current HP of the updated unit's team by summing the list that unit belongs
    /// to: the local player's units when myUnit is set, enemyTeamUnits otherwise. For example, a
    /// local blue team at 500 and 300 HP gives blueCurrentHP 800, shown against blueMaxHP. The max
    /// values are not changed here.
    /// </summary>
    public override void OnUpdateTotalTeamHP(UnitBase _unit)
    {
        if (pvpBattlePanel)
        {
            EN_SERVER_COMMON.__PVP_TEAM__ _side = (EN_SERVER_COMMON.__PVP_TEAM__)_unit.teamIndex;

            if (_side == EN_SERVER_COMMON.__PVP_TEAM__.PVP_TEMA_BLUE)
            {
                blueCurrentHP = 0;
                int nPlayerCount = 0;

                if (_unit.myUnit)
                {
                    nPlayerCount = playerTeamUnits.Count;
                    for (int i = 0; i < nPlayerCount; ++i)
                    {
                        blueCurrentHP += PlayerTeamUnits[i].Health.HP;
                    }
                }
                else
                {
                    nPlayerCount = enemyTeamUnits.Count;
                    for (int i = 0; i < nPlayerCount; ++i)
                    {                      
                        blueCurrentHP += enemyTeamUnits[i].Health.HP;
                    }
                }

                pvpBattlePanel.UpdateTeamTotalHP(_side, blueCurrentHP, blueMaxHP);
            }
            else if (_side == EN_SERVER_COMMON.__PVP_TEAM__.PVP_TEMA_RED)
            {
                redCurrentHP = 0;

                if (_unit.myUnit)
                {
                    int nPlayerCount = playerTeamUnits.Count;
                    for (int i = 0; i < nPlayerCount; ++i)
                    {
                        redCurrentHP += PlayerTeamUnits[i].Health.HP;
                    }
                }
                else
                {
                    int nEnemyCount = enemyTeamUnits.Count;
                    for (int i = 0; i < nEnemyCount; ++i)
                    {                       
                        redCurrentHP += enemyTeamUnits[i].Health.HP;
                    }
                }

                pvpBattlePanel.UpdateTeamTotalHP(_side, redCurrentHP, redMaxHP);
            }
        }
    }

    /// <summary>
    /// Fills both name labels and clears both guild labels, then waits for the rank images built
    /// from the blue and red scores before this coroutine ends.
    /// </summary>
    public IEnumerator SetPvpUserInfo()
    {
        if (BattleUI.Instance)
        {
            BattleUI.Instance.playersTurnHud.SetUIType(ArenaManager.pvpCamp);

            if (uiPvpBattlePanel)
            {
                uiPvpBattlePanel.blueUserName.text = wszBlueNickName;
                uiPvpBattlePanel.blueUserGuild.text = string.Empty;	

                uiPvpBattlePanel.redUserName.text = wszRedNickName;
                uiPvpBattlePanel.redUserGuild.text = string.Empty;


                // Also passes the account name and the opponent's name to BattleUI, separately
                // from the blue and red labels above.
                BattleUI.Instance.SetNetBattlePlayersName(AccountDataManager.UserName, ArenaManager.OtherPlayerName);
                yield return StartCoroutine(BattleUI.Instance.SetPvpRankImages(nBlueScore, nRedScore));
            }
        }
    }

    /// <summary>
    /// Restarts the turn countdown at 30 seconds and fills both side gauges; it does nothing when
    /// there is no active unit or no BattleUI.
    /// </summary>
    public void ResetPvpTurnInfo()
    {
        if (!currentActiveUnit || !BattleUI.Instance) 
            return;

        updateTurnTimeCount = true;
        turnTimer = 30f;
        // prevFrameTime is reset together with the timer; otherwise the first countdown step would
        // also subtract the time since the previous turn.
        prevFrameTime = Time.realtimeSinceStartup;

        if (uiPvpBattlePanel)
        {
            uiPvpBattlePanel.blueTurnTimerGauge.value = BattleUI.Instance.SetNetBattleTimerSideLeft(turnTimer, 30f);
            uiPvpBattlePanel.redTurnTimerGauge.value = BattleUI.Instance.SetNetBattleTimerSideRight(turnTimer, 30f);

        }
    }
}
