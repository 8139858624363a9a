/*
 * Runs the turn flow of a player-versus-environment battle on top of BattleController.
 * BattleInitialize loads data and shows the units, then unpauses at battleSpeed and starts the
 * music. Each frame, UpdateBattle checks for turn data while the state is TurnNone; when data has
 * arrived it processes the data and starts OnUnitTurn. OnUnitTurn ticks buffs and
 * damage-over-time, points the camera at the active unit, and then either kills a unit whose HP
 * fell to zero or hands it the turn. BattleEnd resets the time scale and shows the result screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PVEBattleController : BattleController
{
    /// <summary>
    /// Chooses which PlayFocus call is used when the camera moves to the active unit.
    /// </summary>
    private bool firstTurnFlag = true;

    public override IEnumerator OnUnitTurn()
    {
        Debug.LogWarning("OnUnitTurn() = " + currentActiveUnit + ", recvTurnInfo = " + recvTurnInfo);

        if (currentActiveUnit)
        {
            battleButtonSlot = Hero_Skill_Slot.FLAG.BASIC_ATTACK;
            // Leaving TurnNone at once matters: StartCoroutine runs this body up to its first
            // yield immediately, so the next UpdateBattle frame does not start a second turn.
            battleTurnState = BattleTurnState.FocusCamera;
            
            // Turn counters are updated before the dot effects play, and the coroutine then waits
            // as long as PlayDotEffectEvent reports.
            currentActiveUnit.Health.UpdateBuffCCTurnCount();

            yield return new WaitForSeconds(PlayDotEffectEvent());
            
            if (battlePhase == BattlePhase.Battle)
            {
                StartCoroutine(BattleUI.Instance.turnTable.ChangeUpdateTurnTable(turnOrderUnits));

                // The active unit is checked again after each wait, because a destroyed Unity
                // object tests false.
                if (currentActiveUnit)
                {
                    if (firstTurnFlag)
                    {
                        PlayFocus(currentActiveUnit.GetLinkNode(ClientGameDefine.LinkNode.Link_Top).position);
                    }
                    else
                    {
                        PlayFocus(currentActiveUnit.GetLinkNode(ClientGameDefine.LinkNode.Link_Top).position, true);
                    }
                }

                yield return new WaitForSeconds(turnCameraFocusDelay);
            }
            else
            {
                // Outside the Battle phase there is no camera move or turn table refresh, and the
                // state becomes TurnWait.
                battleTurnState = BattleTurnState.TurnWait;
            }

            if (currentActiveUnit)
            {
                // HP at or below zero here means this turn's damage-over-time killed the unit, so
                // it dies instead of acting.
                if (currentActiveUnit.Health.HP <= 0)
                {
                	StartCoroutine(currentActiveUnit.OnDotDamageDie());
                }
                else
                {
                    // If either side has no units left, the state is not set to TurnOn and the
                    // unit does not act.
                    if (playerTeamUnits.Count != 0 && enemyTeamUnits.Count != 0)
                    {
                        battleTurnState = BattleTurnState.TurnOn;

                        // ProcessBattleMove runs only when OnMyTurn returns true.
                        if (currentActiveUnit.OnMyTurn())
                        {
                            ProcessBattleMove();
                        }

                        marker.OnMarker(currentActiveUnit);
                    }
                }
            }
        }
    }

    public override IEnumerator GetMapNav()
    {
        // Resolves the stage's scene, then that scene's spawn point asset name, and loads the
        // asset from a bundle; a scene id of zero or less only logs an error.
        int _sceneID = ClientTableDataBaseDefine.Stage.GetIntColumn(StageManager.StageUniqueID, FieldStageInfo.FIELD.SCENE_ID);

        if (_sceneID > 0)
        {
            string spawnPoint = ClientTableDataBaseDefine.Scene.GetStringColumn(_sceneID, FieldSceneInfo.FIELD.SPAWN_POINT);

            if (spawnPoint.Length == 0)
            {
                Debug.LogError(string.Format("{0} : {1}", "Rook Error PVE:GetMapNav() invalid scene id", " id is = " + _sceneID));
                yield break;
            }

            // Drops the last four characters of the name and adds the bundle extension: a name
            // "Stage01.xyz" becomes "spawnpoint/Stage01.abd", which is lowercased to
            // "spawnpoint/stage01.abd", while the asset name is passed unchanged. A name shorter
            // than four characters makes Remove throw.
            string spawnPointBundlePath = string.Concat("spawnpoint/", spawnPoint.Remove(spawnPoint.Length - 4, 4), ".abd");

            yield return StartCoroutine(AssetBundleManager.Instance
                .DoLoadCoroutine(spawnPointBundlePath.ToLower(), spawnPoint, GetMapNavSpawnPoint, SafeInstantiater.InstantiateType.None));
        }
        else
        {
            Debug.LogError(string.Format("{0} : {1}", 
                "Rook Error PVE:GetMapNav() invalid scene id", 
                " id is = " + _sceneID + " stage id = " + StageManager.StageUniqueID));
        }
    }

    public override IEnumerator BattleInitialize()
    {
        // The battle-end handler is set before anything is loaded.
        _battleEndCustomHandler = PVPBattle_Data.ProcessBattleDataSave;

        BattleUI.ShowUI(true);

        yield return StartCoroutine(LoadBattleData());	

        {
            // Created only after units are loaded, because it is sized by the current team counts.
            yield return StartCoroutine(attackMarker.CreateAttackMarkerFX(playerTeamUnits.Count, enemyTeamUnits.Count));
        }

        pause = false;
        // Time.timeScale takes battleSpeed, so scaled waits such as WaitForSeconds run faster when
        // it is above 1.
        Time.timeScale = battleSpeed;

        //Sound
        _currentBattleBGM = "BGM_Common_Battle";
        SoundManager.Instance.PlayBGM("BGM_Common_Battle", true);

        //Effect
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

        // If mapNav is still null, the coroutine stops before the camera is set up or any unit is
        // shown.
        if (mapNav == null)
        {
            yield break;
        }

        cameraController.InitCameraController(Vector3.zero);
        
        yield return StartCoroutine(SpawnUnits());
    }

    IEnumerator SpawnUnits()
    {
        yield return StartCoroutine(ShowUnits(0f));
    }

    /// <summary>
    /// Walks battleUnits and skips null entries; for each unit it builds the overhead gauge before
    /// making the unit visible, then waits showDelay before the next one.
    /// </summary>
    IEnumerator ShowUnits(float showDelay)
    {
        UnitBase _unit = null;

        Dictionary<int, UnitBase>.Enumerator _iterUnits = battleUnits.GetEnumerator();

        while (_iterUnits.MoveNext())
        {
            _unit = _iterUnits.Current.Value;

            if(_unit == null)
                continue;
            
            yield return StartCoroutine(_unit.CreateOverheadUIGauge());
            _unit.Show(true);
            yield return new WaitForSeconds(showDelay);
        }
    }

    protected override void UpdateBattle()
    {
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
        // Restores the normal time scale before the result UI, so its waits are not sped up by
        // battleSpeed.
        Time.timeScale = 1f;
        BattleUI.ShowUI(true);
        BattleUI.Instance.BattleTimePause(true);
        yield return StartCoroutine(OnResultUI());
    }
}
