/*
 * Drives a raid battle on top of BattleController. BattleInitialize reads the raid's turn limit
 * and starting turn, registers the PVP record save as the end-of-battle handler, loads map data,
 * spawns and shows units, and sets a 1.8 time scale. Each tick, UpdateBattle counts down the
 * active player's turn timer in real time and starts OnUnitTurn once the turn is ready and turn
 * info has arrived. It also checks whether the local player has lost every unit. OnUnitTurn plays
 * damage-over-time effects and camera focus, then either lets a unit killed by them die or opens
 * its turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


using static DllBattleCore;

public class RAIDBattleController : BattleController
{
	public float	turnTimer;
	/// <summary>
	/// Real time is used because BattleInitialize sets Time.timeScale to 1.8, so a scaled clock
	/// would empty a 30 second turn in about 16.7 seconds.
	/// </summary>
	private float	prevFrameTime;
	/// <summary>
	/// The default is replaced by the raid table value in BattleInitialize.
	/// </summary>
	private float	turnMaxTime = 30.0f;
	/// <summary>
	/// Chooses the timer side and turn HUD entry. It is NON_USER during enemy turns and before the
	/// first turn.
	/// </summary>
	private TeamMember.FLAG	turnOrder;
	/// <summary>
	/// The raid slot of the local player, taken in SpawnUnits from the first player unit marked
	/// myUnit.
	/// </summary>
	private TeamMember.FLAG	playerRaidTeamType;
	private bool OtherUserAutoModeState = false;
	private bool			raidOut = false;
	private UIRaidBattlePanel			uiRaidBattlePanel;

	public UIRaidBattlePanel raidBattlePanel { get { return uiRaidBattlePanel; } }

	/// <summary>
	/// Returns true while the local player still owns a unit in playerTeamUnits. The first time
	/// none remains, it latches raidOut and shows the dead HUD, and every later call returns false
	/// at once.
	/// </summary>
	public bool	CheckUpdateRaidOut()
	{
		if(raidOut)
			return false;

		for(int loop = 0; loop < playerTeamUnits.Count; ++ loop)
		{
			if(playerTeamUnits[loop].myUnit)
				return true;
		}

		raidOut = true;
		BattleUI.Instance.playersTurnHud.DeadUser(playerRaidTeamType);
		uiRaidBattlePanel.deadHud.SetActive(true);

		return false;
	}

	public override TeamMember.FLAG	GetRaidTeamType() { return playerRaidTeamType; }
	public override bool			GetOtherUserAutoModeState() { return OtherUserAutoModeState; }
	public override void			SetOtherUserAutoModeState(bool _isOn) { OtherUserAutoModeState = _isOn; }

	public override IEnumerator OnUnitTurn()
	{
		if(currentActiveUnit)
		{
			battleButtonSlot = Hero_Skill_Slot.FLAG.BASIC_ATTACK;

			battleTurnState = BattleTurnState.FocusCamera;
			// PlayDotEffectEvent returns the delay to wait while damage-over-time effects play.
			yield return new WaitForSeconds(PlayDotEffectEvent());

			if(battlePhase == BattlePhase.Battle)
			{
				StartCoroutine(BattleUI.Instance.turnTable.ChangeUpdateTurnTable(turnOrderUnits));
				// Checked again because the active unit can be gone after the wait.
				if(currentActiveUnit)
				{
					BattleController.PlayFocus(currentActiveUnit.GetLinkNode(ClientGameDefine.LinkNode.Link_Top).position, true);
				}
				yield return new WaitForSeconds(turnCameraFocusDelay);
			}
			else
				battleTurnState = BattleTurnState.TurnWait;

			// The damage-over-time effects just played may have brought the unit to zero HP, so
			// its turn becomes a death instead.
			if(currentActiveUnit.Health.HP <= 0)
			{
				StartCoroutine(currentActiveUnit.OnDotDamageDie());				
			}
			else if(playerTeamUnits.Count != 0 && enemyTeamUnits.Count != 0)
			{
				battleTurnState = BattleTurnState.TurnOn;
				
				currentActiveUnit.Attack.showTile = false;

				if(currentActiveUnit.ObjectType == ClientGameDefine.ObjectType.Player)
				{
					if(currentActiveUnit.myUnit)
					{}
					else if(GetOtherUserAutoModeState() == true)
					{}

					// A player unit's raid slot decides which player's timer and HUD run.
					turnOrder = currentActiveUnit.raidMember;

					updateTurnTimeCount = true;
					turnTimer = turnMaxTime;
					// Resets the timestamp so that the first UpdateBattle tick does not subtract
					// time spent before this turn.
					prevFrameTime = Time.realtimeSinceStartup;
					
					// RAID_PLAYER1 uses the left timer, and any other slot uses the right.
					if(turnOrder == TeamMember.FLAG.RAID_PLAYER1)
						BattleUI.Instance.SetNetBattleTimerSideLeft(turnTimer,turnMaxTime);
					else
						BattleUI.Instance.SetNetBattleTimerSideRight(turnTimer,turnMaxTime);
				}
				else if(currentActiveUnit.ObjectType == ClientGameDefine.ObjectType.Enemy)
				{
					turnOrder = TeamMember.FLAG.NON_USER;
					
					updateTurnTimeCount = false;
				}
				
				// update turn HUD display
				BattleUI.Instance.playersTurnHud.SetUserTurn(turnOrder);
				
				// Another's unit (true) plays the move and action the server sent, as in PVEBattleController.
				if(currentActiveUnit.OnMyTurn())
					ProcessBattleMove();
								
				marker.OnMarker(currentActiveUnit);
			}
		}					
	}

	public override IEnumerator GetMapNav()
	{
		string spawnPoint = ClientTableDataBaseDefine.Scene.GetStringColumn(StageManager.SceneID, FieldSceneInfo.FIELD.SPAWN_POINT_NAME);
		if(spawnPoint.Length == 0)
			Debug.LogError("Invalid Raid Scene ID - " + StageManager.SceneID);
		else
		{
			// Builds the bundle path by swapping the last four characters for .abd. For example,
			// SP_Raid.pre becomes spawnpoint/SP_Raid.abd and is then lowercased. A name of one to
			// three characters makes Remove throw.
			string	spawnPointBundlePath = "spawnpoint/" + spawnPoint.Remove(spawnPoint.Length - 4, 4) + ".abd";
							
			// Only the bundle path is lowercased; the asset name passes in its original case.
			yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(spawnPointBundlePath.ToLower(), spawnPoint, new ABFunction(GetMapNavSpawnPoint), SafeInstantiater.InstantiateType.None, true, ABLoadingType.None));		
		}
	}

	public override IEnumerator BattleInitialize()
	{
		// Cleared so that a new raid starts with the dead check active again.
		raidOut = false;

		turnMaxTime = ClientTableDataBaseDefine.Raid_Info.GetIntColumn(RaidManager.RaidID, FieldRaidInfo.FIELD.MAX_TURN_TIME);

		// The cast keeps only the low byte, so a table value of 300 becomes 44.
		byte _startTurn = (byte)ClientTableDataBaseDefine.Raid_Info.GetIntColumn(RaidManager.RaidID, FieldRaidInfo.FIELD.STARTING_TURN);
        Core.SetGameMaxTurn(_startTurn);

		// pvp save PVP_Data
		_battleEndCustomHandler = new BattleEndCustomHandler(PVPBattle_Data.ProcessBattleDataSave);

        // setup raid members
        BattleUI.Instance.SetNetBattlePlayersName(RaidManager.MasterName, RaidManager.MemberName);
		
		if(BattleUI.Instance.scenePanel)
			uiRaidBattlePanel = BattleUI.Instance.scenePanel.GetComponent<UIRaidBattlePanel>() as UIRaidBattlePanel;
		
		BattleUI.ShowUI(true);
        
        
        // Units must exist before the attack markers are created, because their count sizes the
        // markers.
        yield return StartCoroutine(LoadBattleData());
        
        yield return StartCoroutine(attackMarker.CreateAttackMarkerFX(playerTeamUnits.Count, enemyTeamUnits.Count));

		
		turnOrder = TeamMember.FLAG.NON_USER;
		BattleUI.Instance.playersTurnHud.SetUserTurn(turnOrder);
		
		pause = false;
		// The same speed also scales WaitForSeconds delays in the coroutines.
		battleSpeed = 1.8f;
		Time.timeScale = battleSpeed;
		_currentBattleBGM = "BGM_Boss_Battle";
		ISingletonWithPrefab<SoundManager>.Instance.PlayBGM("BGM_Boss_Battle", true);

		StageManager.Mode = SceneMode.BattleInGame;

		mainActorEffect = Camera.main.GetComponent<MainActorEffect>() as MainActorEffect;

		foreach(UnitBase ub in playerTeamUnits)
		{
			ub.model.InitOutLIne();
		}
		

		foreach(UnitBase ub in enemyTeamUnits)
		{
			// The render queue component is added only when it is absent, so repeated
			// initialization does not stack copies.
			ChangeBossRenderQueue renderQueue = ub.model.GetComponent<ChangeBossRenderQueue>() as ChangeBossRenderQueue;
			if(renderQueue == null)
			{
				ub.model.gameObject.AddComponent<ChangeBossRenderQueue>();
			}

		}
	}
	
    protected override IEnumerator LoadBattleData()
	{			
		if(Camera.main != null)
			cameraController = Camera.main.GetComponent<CameraControler>() as CameraControler;
		
		ISingletonWithPrefab<ShaderManager>.Initialize();

		// Without map navigation, camera setup and unit spawning are both skipped.
		if(mapNav == null)
			yield break;
					
		cameraController.InitCameraController(Vector3.zero);
		
		yield return StartCoroutine(SpawnUnits());
	}

	private IEnumerator SpawnUnits()
	{
		// If no unit is marked myUnit, playerRaidTeamType keeps its previous value.
		for(int loop = 0; loop < playerTeamUnits.Count; ++ loop)
			if(playerTeamUnits[loop].myUnit)
			{
				playerRaidTeamType = playerTeamUnits[loop].raidMember;
				break;
			}

		yield return StartCoroutine(ShowUnits(0));
	}

	/// <summary>
	/// Shows enemies first, then players, waiting for each overhead gauge before revealing the unit
	/// and pausing showDelay.
	/// </summary>
	private IEnumerator ShowUnits(float showDelay)
	{		
		enemyCount = enemyTeamUnits.Count;
		
		for(int i = 0; i < enemyCount; ++i)
		{
			yield return StartCoroutine(enemyTeamUnits[i].CreateOverheadUIGauge());
			enemyTeamUnits[i].Show(true);							
			yield return new WaitForSeconds(showDelay);
		}
		
		int playerTeamloopCount = playerTeamUnits.Count;
		for(int i = 0; i < playerTeamloopCount; ++i)
		{
			yield return StartCoroutine(playerTeamUnits[i].CreateOverheadUIGauge());
			playerTeamUnits[i].Show(true);			
			yield return new WaitForSeconds(showDelay);
		}
	}
	
	protected override void UpdateBattle()
	{
		if(updateTurnTimeCount == true)
		{
			// Subtracts the real seconds since the previous tick, then stores the current time for
			// the next tick.
			turnTimer -= (Time.realtimeSinceStartup - prevFrameTime);
			prevFrameTime = Time.realtimeSinceStartup;

			// Clamps the timer at zero and stops the countdown, so the display never shows a
			// negative time.
			if(turnTimer < 0)
			{
				updateTurnTimeCount = false;
				turnTimer = 0;
			}

			if(turnOrder == TeamMember.FLAG.RAID_PLAYER1)
				BattleUI.Instance.SetNetBattleTimerSideLeft(turnTimer,turnMaxTime);
			else
				BattleUI.Instance.SetNetBattleTimerSideRight(turnTimer,turnMaxTime);
		}

		// A new turn starts only once the state is TurnReady and turn info has been received.
		if(battleTurnState == BattleTurnState.TurnReady && recvTurnInfo == true)
		{
			ProcessBattleTurn();
			
			StartCoroutine(OnUnitTurn());
		}
		
		// Runs on every tick, but returns at once after the player is out.
		CheckUpdateRaidOut();
	}
	
	protected override IEnumerator BattleEnd()
	{
		// Restores normal time scale before the result UI runs.
		Time.timeScale = 1;
		BattleUI.ShowUI(true);
		BattleUI.Instance.BattleTimePause(true);

		yield return StartCoroutine(OnResultUI());
	}
}
