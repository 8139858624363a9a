/*
 * Controls a boss that stands on a 2x2 block of map tiles: SetTilePosition claims the four tiles
 * and centres the boss between them, and OnDead releases all four. In raid battles the boss uses
 * the raid panel's HP gauge instead of loading its own. OnBattleEvent plays phase-change or spawn
 * effects with a camera focus while the battle UI is hidden. Revival restores both core and local
 * HP, registers the unit with the battle controller again, and returns it to idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BossController : MonsterController 
{
	/// <summary>
	/// Filled by SetTilePosition in this order: the base tile, its links[3], that tile's links[0],
	/// and the base tile's links[0].
	/// </summary>
	private MapNavTile[] currentTiles = new MapNavTile[4];
	public MapNavTile[] CurrentTiles
	{
		get{return currentTiles;}
	}

	/// <summary>
	/// HP게이지 생성
	/// </summary>
	public override IEnumerator CreateOverheadUIGauge()
	{
		if(StageManager.BattleType == ClientGameDefine.BattleType.Raid)
		{
			// Raid bosses take the panel's shared boss HP gauge instead of creating one above the
			// model.
			RAIDBattleController raidBattleController = (RAIDBattleController)BattleController.Instance;
			if(raidBattleController && raidBattleController.raidBattlePanel)
			{
				raidBattleController.raidBattlePanel.SetPatternInfoDisplayData(this);
				overheadGauge = raidBattleController.raidBattlePanel.bossHPGauge;

				overheadGauge.SetAttributeMark((int)attributeType);

				overheadGauge.SetClassMark(ClientTableDataBaseDefine.Monster.GetintColumn(uniqueId, FieldMonster.FIELD.MONSTER_CLASS));
			}
		}
		else
		{
			yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine("ui/battleui.abd", "EnemyHealthGauge", CreateGauge, SafeInstantiater.InstantiateType.UI, true));
		}
	}

    private bool CreateGauge(UnityEngine.Object obj, string abName)
    {
        GameObject gaugeObj = (GameObject)obj;
        if (gaugeObj == null)
        {
            Debug.LogError("Unit Overhead UI Load Error!");
            // Logs the error but still returns true, and overheadGauge stays unset in that case.
            return true;
        }

        overheadGauge = gaugeObj.GetComponent<OverheadGauge>();
        overheadGauge.SetOwner(this);

        overheadGauge.SetAttributeMark((int)attributeType);

        overheadGauge.SetClassMark(ClientTableDataBaseDefine.Monster.GetintColumn(uniqueId, FieldMonster.FIELD.MONSTER_CLASS));

        return true;
    }

	/// <summary>
	/// 보스 soul 부활
	/// </summary>
	public override IEnumerator OnRevive(int _hp, MapNavTile _tile, float _delay)
	{
		// Core HP and local HP are set together, so both agree before the unit reappears.
		DllBattleCore.Core.SetHeroHp(battleId, _hp);
		health.HP = _hp;
		health.dmgAfterHP = -1;
		SetTilePosition(_tile, 0);
		yield return new WaitForSeconds(_delay);
		gameObject.SetActive(true);

		//체력표시바 표시
		if(overheadGauge)
			overheadGauge.gameObject.SetActive(true);

		health.OnUpdateHPGauge();

		BattleController.Instance.AddTeamUnit(this);
		if(model.ragdoll)
			model.ragdoll.ActiveRagdoll(false, Vector3.zero); //끄고

		ISingletonWithPrefab<ShaderManager>.Instance.RestoreState(this, false);
		state = UnitState.None;
		// AlwaysAnimate keeps the idle clip updating for the first 0.2 s after reactivation
		// whether or not the renderers are visible, after which renderer-based culling resumes.
		modelAnimation.cullingType = AnimationCullingType.AlwaysAnimate;
		DoIdle(0.1f, "battlestand");
		yield return new WaitForSeconds(0.2f);
		modelAnimation.cullingType = AnimationCullingType.BasedOnRenderers;
	}

	/// <summary>
	/// 보스 죽음 처리
	/// </summary>
	public override void OnDead(Vector3 _attackerPos, bool _instantDead)
	{
		if (BattleController.Phase >= BattlePhase.End)
			return;
	
		StopCoroutine("DamageEffect");
		if(state == UnitState.Dead)
			return;
		
		health.HP = 0;

		// A non-instant death only sets HP to 0. The rest of the death handling runs only when the
		// method is called with _instantDead true.
		if(!_instantDead)
		{
			return;
		}				

		ResetDurationEffects();
		health.RemoveApplyFXEffect(true);
		health.ClearBuff();
		health.ClearCC();
		
		state = UnitState.Dead;
		
		DllBattleCore.Core.ProcessDie(battleId);
		model.ShowShadow(false);

		// The direction from the attacker to the boss decides whether the ragdoll is used, and
		// scaled by 100 it becomes the ragdoll force.
		Vector3 dir = (trans.position - _attackerPos).normalized;
		
		// 레그돌 or 애니메이션 표시
		if(model.ragdoll != null && IsCheckRagdoll(dir) )
		{
			model.ragdoll.ActiveRagdoll(true, dir * 100.0f);
		}	
		else if(modelAnimation != null && modelAnimation.GetClip("dead"))
			modelAnimation.Play("dead");	
		
		PlayVoice(VoiceType.Die);
		
		// 타일관계 해제
		if(currentTile)
			currentTile.tileOnUnit = null;

		// All four occupied tiles are released, not only currentTile.
		for(int i = 0 ; i < currentTiles.Length ; i ++)
		{
			currentTiles[i].tileOnUnit = null;
		}	

		// 배틀컨트롤러에서 현재 멤버 삭제
		if(BattleController.Instance)
		{
			BattleController.Instance.RemoveTurnOrderUnits(this);
			BattleController.Instance.RemoveTeamUnit(this);
		}					
		
		// 체력표시바 삭제 
		if(overheadGauge!=null)
		{
			overheadGauge.gameObject.SetActive(false);
		}

		// Reads the dead clip length even when the ragdoll was used; without a dead clip the
		// length is 0.
		StartCoroutine("DeadEffect", GetAnimationLength("dead"));				
	}

	/// <summary>
	/// 보스 이벤트
	/// </summary>
	public override IEnumerator OnBattleEvent()
	{	
		BattleUI.ShowUI(false);
		// 페이즈 몬스터 - 페이즈 변경
		if(battleEventState == BattleEventState.ChangePhase)
		{
            BattleController.PlayFocus(GetLinkNode(ClientGameDefine.LinkNode.Link_Top).position, false);
			yield return new WaitForSeconds(BattleController.Instance.turnCameraFocusDelay);

			// The phase effect follows currentPatternArrIdx: values 2, 3 and 4 choose entries 1, 2
			// and 3, and any other value keeps entry 0.
			SkillBase startPhaseFX = eventPhaseFX[0];
			if(attack.currentPatternArrIdx == 2)
				startPhaseFX = eventPhaseFX[1];
			else if(attack.currentPatternArrIdx == 3)
				startPhaseFX = eventPhaseFX[2];
			else if(attack.currentPatternArrIdx == 4)
				startPhaseFX = eventPhaseFX[3];

			if(startPhaseFX)
			{
				startPhaseFX.isStoreDurationEffects = true;
				//지속효과 리셋
				ResetDurationEffects();
				float _animLength = attack.StartEvent(startPhaseFX);
				yield return new WaitForSeconds(_animLength);
			}
						
			BattleUI.ShowUI(true);

			//패턴 정보 갱신
			RAIDBattleController raidBattleController = (RAIDBattleController)BattleController.Instance;
			if(raidBattleController)
			{
				raidBattleController.raidBattlePanel.SetPatternInfoDisplayData(this);
			}
		}
		// 보스 몬스터 - 소환
		else if(battleEventState == BattleEventState.Spawn)
		{
			model.SetSkill(eventSpawnFX.gameObject);
			PlayAnimation("respawn");
			yield return new WaitForSeconds(0.1f);

			// The respawn clip is frozen after 0.1 s, so the boss holds that pose while the camera
			// focuses for 2.5 s.
			modelAnimation["respawn"].speed = 0;
			BattleController.PlayFocus(GetLinkNode(ClientGameDefine.LinkNode.Link_Top).position, false);
			yield return new WaitForSeconds(2.5f);
			
			// Normal time is forced for the spawn effect, and the battle speed is restored at the
			// end of the method.
			Time.timeScale = 1;
			float _animLength = attack.StartEvent(eventSpawnFX);
			yield return new WaitForSeconds(_animLength);

		}

		// Both branches finish here, but only the phase-change branch calls ShowUI(true) itself.
		battleEventState = BattleEventState.None;
		Time.timeScale = BattleController.battleSpeed;
	}

	public override void SetTilePosition(MapNavTile _setTile, float _rotateAngle = 0.0f)
	{
		if(_setTile == null || !_setTile.isValid)
			return;

		// All three neighbours must exist and be valid. Otherwise the call does nothing, and the
		// position and tiles stay unchanged.
		if(_setTile.links[0] && _setTile.links[0].isValid && _setTile.links[3] && _setTile.links[3].isValid && _setTile.links[3].links[0] && _setTile.links[3].links[0].isValid)
		{
			Vector3 pos = _setTile.trans.position;
			// Moves halfway toward the neighbours on x and z. For example, a base tile at (0,0)
			// with links[0] at x 2 and links[3] at z 2 gives (1, y, 1), the centre of the four
			// tiles.
			pos.x += (_setTile.links[0].trans.position.x - pos.x) * 0.5f;
			pos.z += (_setTile.links[3].trans.position.z - pos.z) * 0.5f;

			trans.position = pos;	
			trans.rotation = Quaternion.Euler(0, _rotateAngle, 0);						

			currentTile = startTile = _setTile;
			currentTiles[0] = _setTile;
			currentTiles[1] = _setTile.links[3];
			currentTiles[2] = _setTile.links[3].links[0];
			currentTiles[3] = _setTile.links[0];

			for(int i = 0 ; i < currentTiles.Length ; i ++)
			{
				currentTiles[i].tileOnUnit = this;
			}
		}
	}
}
