/*
 * Builds pools of battle marker effects from one asset bundle, then places, shows and hides them
 * over units during targeting. CreateAttackMarkerFX must run first: it stores the team sizes, then
 * loads seven prefabs one after another. Each load hands its prefab to a Create callback, which
 * fills a pool with inactive copies parented under this object. The Show methods pick a pooled
 * marker by the unit's teamArrayIdx, place it either in canvas coordinates or under the unit's
 * overhead gauge, and activate it. The Hide methods and AllDisable only deactivate markers; none
 * of them destroys any.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
///  전투상황에서 사용되는 공격 마커 컨트롤 스크립트
/// </summary>

public class AttackMarker : MonoBehaviour {

	/// <summary>
	/// Team sizes stored by CreateAttackMarkerFX. playerUnitCount is also the offset for enemy
	/// slots in markEveryTarget.
	/// </summary>
	private int		playerUnitCount;
	private int		enemyUnitCount;
	/// <summary>
	/// Size of each per-team pool, taken as the larger team size so that indices 0 to max-1 cover
	/// teamArrayIdx on both sides. For example, 3 players and 4 enemies give 4.
	/// </summary>
	private int		maxCreateCount;

	/// <summary>
	/// A single marker rather than a pool. HideDirectionBuffTarget hides it together with the buff
	/// markers.
	/// </summary>
	public Transform			directionMyTarget;						//정조준 타겟 표시 UI
	/// <summary>
	/// Holds playerUnitCount + enemyUnitCount markers, with the player block first and the enemy
	/// block after it.
	/// </summary>
	public List<Transform>		markEveryTarget = new List<Transform>();//적군 하이라이트 표시
	public List<Transform>		markSelectTarget = new List<Transform>();//특정 하나에게만 하이라이트 표시(실 적용 대상)
	public List<Transform>		directionBuffTarget = new List<Transform>();//버프스킬 사용시 실 적용 대상 표시

	/// <summary>
	/// These three lists are parallel pools of maxCreateCount markers each, and
	/// ShowDirectionAttackTarget picks one of them by attribute flag.
	/// </summary>
	public List<Transform>		directionAttackTargetNone = new List<Transform>();//공격 스킬 사용시 실 적용 대상 표시
	public List<Transform>		directionAttackTargetStrength = new List<Transform>();
	public List<Transform>		directionAttackTargetWeakness = new List<Transform>();

	/// <summary>
	/// 전투 마커 모든 종류 생성 함수
	/// </summary>
	public IEnumerator CreateAttackMarkerFX(int _playerUnitCount, int _enemyUnitCount)
	{
		// The counts must be stored before the loads below, because the Create callbacks read them
		// to size their pools.
		playerUnitCount = _playerUnitCount;
		enemyUnitCount = _enemyUnitCount;

		maxCreateCount = Mathf.Max(playerUnitCount, enemyUnitCount);

		string effectUIBundleName = "effect/ui.abd";
		//모든 타겟 하이라이트 표시
		yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(effectUIBundleName, "Mark_EveryTarget", CreateMarkEveryTarget, SafeInstantiater.InstantiateType.Effect));
		//특정 대상에게 하이라이트 표시
		yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(effectUIBundleName, "Mark_SelectTarget", CreateMarkSelectTarget, SafeInstantiater.InstantiateType.Effect));
		//정조준 타겟 표시
		yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(effectUIBundleName, "Mark_ArrowBlue", CreateDirectionMyTarget, SafeInstantiater.InstantiateType.Effect));
		//버프 스킬 사용시 실 적용 대상 표시
		yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(effectUIBundleName, "Mark_ArrowGreen", CreateDirectionBuffTarget, SafeInstantiater.InstantiateType.Effect));
		//공격 스킬 사용시 실 적용 대상 표시 : buffTarget과 중첩표시가능
		yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(effectUIBundleName, "Mark_ArrowYellow", CreateDirectionAttackTargetNone, SafeInstantiater.InstantiateType.Effect));
		// The green arrow prefab is loaded a second time here, so the strength pool gets its own
		// copies that are separate from the buff pool.
		yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(effectUIBundleName, "Mark_ArrowGreen", CreateDirectionAttackTargetStrength, SafeInstantiater.InstantiateType.Effect));//유리도 녹색계열 사용하여 진행.. 
		yield return StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine(effectUIBundleName, "Mark_ArrowRed", CreateDirectionAttackTargetWeakness, SafeInstantiater.InstantiateType.Effect));
	}

	// 모든 타겟 하이라이트 표시 생성
	private bool CreateMarkEveryTarget(UnityEngine.Object obj, string abName)
	{
		// On a null asset the pool stays empty and the callback returns false.
		if(obj == null)
			return false;

		GameObject markObject = null;
		// For example, 3 players and 4 enemies create 7 markers, and ShowMarkEveryTarget maps the
		// enemies to slots 3 to 6.
		int createCount = playerUnitCount + enemyUnitCount;
		for(int i = 0 ; i < createCount ; i++)
		{
			markObject = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(obj, Vector3.zero, Quaternion.identity, SafeInstantiater.InstantiateType.None) as GameObject;
			markEveryTarget.Add(markObject.transform);
			// Indexing by i relies on the list being empty before this loop, so each pool is built
			// once per instance.
			markEveryTarget[i].parent = transform;
			// Copies are created inactive and parented under this object, so they follow its
			// lifetime until they are shown.
			markEveryTarget[i].gameObject.SetActive(false);
		}
		return true;
	}

	// 특정 대상에게 하이라이트 표시 생성
	private bool CreateMarkSelectTarget(UnityEngine.Object obj, string abName)
	{
		if(obj == null)
			return false;

		GameObject markObject = null;
		// One marker per team slot, reused for whichever side is being selected.
		for(int i = 0 ; i < maxCreateCount ; i++)
		{
			markObject = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(obj, Vector3.zero, Quaternion.identity, SafeInstantiater.InstantiateType.None) as GameObject;
			markSelectTarget.Add(markObject.transform);
			markSelectTarget[i].parent = transform;
			markSelectTarget[i].gameObject.SetActive(false);
		}
		return true;
	}

	// 정조준 타겟 표시
	private bool CreateDirectionMyTarget(UnityEngine.Object obj, string abName)
	{
		if (obj == null)
			return false;

		GameObject markObject = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(obj, Vector3.zero, Quaternion.identity, SafeInstantiater.InstantiateType.None) as GameObject; 
		directionMyTarget = markObject.transform;
		directionMyTarget.parent = transform;
		directionMyTarget.gameObject.SetActive(false);
		return true;
	}

	// 버프 스킬 사용시 실 적용 대상 표시
	private bool CreateDirectionBuffTarget(UnityEngine.Object obj, string abName)
	{
		if(obj == null)
			return false;

		GameObject markObject = null;
		// Buff markers are indexed by teamArrayIdx alone, so both teams share the same slots.
		for(int i = 0 ; i < maxCreateCount ; i++)
		{
			markObject = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(obj, Vector3.zero, Quaternion.identity, SafeInstantiater.InstantiateType.None) as GameObject;
			directionBuffTarget.Add(markObject.transform);
			directionBuffTarget[i].parent = transform;
			directionBuffTarget[i].gameObject.SetActive(false);
		}
		return true;
	}

	// 공격 스킬 사용시 실 적용 대상 표시
	private bool CreateDirectionAttackTargetNone(UnityEngine.Object obj, string abName)
	{
		if(obj == null)
			return false;

		GameObject markObject = null;
		for(int i = 0 ; i < maxCreateCount ; i++)
		{
			markObject = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(obj, Vector3.zero, Quaternion.identity, SafeInstantiater.InstantiateType.None) as GameObject;
			directionAttackTargetNone.Add(markObject.transform);
			directionAttackTargetNone[i].parent = transform;
			directionAttackTargetNone[i].gameObject.SetActive(false);
		}
		return true;
	}

	// 공격 스킬 사용시 실 적용 대상 표시 - 유리 속성일 때
	private bool CreateDirectionAttackTargetStrength(UnityEngine.Object obj, string abName)
	{
		if(obj == null)
			return false;

		GameObject markObject = null;
		for(int i = 0 ; i < maxCreateCount ; i++)
		{
			markObject = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(obj, Vector3.zero, Quaternion.identity, SafeInstantiater.InstantiateType.None) as GameObject;
			directionAttackTargetStrength.Add(markObject.transform);
			directionAttackTargetStrength[i].parent = transform;
			directionAttackTargetStrength[i].gameObject.SetActive(false);
		}
		return true;
	}

	// 공격 스킬 사용시 실 적용 대상 표시 - 불리 속성일 때
	private bool CreateDirectionAttackTargetWeakness(UnityEngine.Object obj, string abName)
	{
		if(obj == null)
			return false;

		GameObject markObject = null;
		for(int i = 0 ; i < maxCreateCount ; i++)
		{
			markObject = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate(obj, Vector3.zero, Quaternion.identity, SafeInstantiater.InstantiateType.None) as GameObject;
			directionAttackTargetWeakness.Add(markObject.transform);
			directionAttackTargetWeakness[i].parent = transform;
			directionAttackTargetWeakness[i].gameObject.SetActive(false);
		}
		return true;
	}
	
	/// <summary>
	/// 스킬사용 시 적용 대상 하이라이트 표시
	/// </summary>
	public void ShowMarkEveryTarget(UnitBase _tileOnUnit, Transform t, Vector3 _scale)
	{
		if(_tileOnUnit == null)
			return;
					
		// Player units use teamArrayIdx directly, while all other units are shifted past the
		// player block. With 3 players, an enemy at teamArrayIdx 2 uses slot 5.
		int markIdx = _tileOnUnit.teamArrayIdx;
		if(_tileOnUnit.ObjectType != ClientGameDefine.ObjectType.Player)
		{
			markIdx += playerUnitCount;
		}			
		
		markEveryTarget[markIdx].position = t.position;
		// Aligns the marker's up axis with the target transform's up axis, so the marker follows
		// that surface's tilt.
		markEveryTarget[markIdx].up = t.up;
		markEveryTarget[markIdx].localScale = _scale;
		markEveryTarget[markIdx].gameObject.SetActive(true);
	}

	/// <summary>
	/// 스킬사용 시 적용 대상 하이라이트 숨기기
	/// </summary>
	public void HideMarkEveryTarget()
	{
		if(markEveryTarget == null)
		{
			return;
		}
		
		for(int i = 0 ; i < markEveryTarget.Count ; i++)
		{
			// Unity's bool conversion skips entries whose object has already been destroyed.
			if( markEveryTarget[i] )
			{
				markEveryTarget[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 특정 대상에게 하이라이트 표시하기
	/// </summary>
	public void ShowMarkSelectTarget(int idx, Transform t, Vector3 _scale)
	{
		// Nothing is checked here, so idx must be a valid slot and t must be non-null.
		markSelectTarget[idx].position = t.position;
		markSelectTarget[idx].up = t.up;
		markSelectTarget[idx].localScale = _scale;
		markSelectTarget[idx].gameObject.SetActive(true);
	}

	/// <summary>
	/// Stops emission so the live particles die off over 0.7 s, then restores the saved rates
	/// before deactivating the marker. Restoring first means the next ShowMarkSelectTarget starts
	/// with normal emission.
	/// </summary>
	public IEnumerator FadeMarkSelectTarget(int idx)
	{
		ParticleSystem[] ps = markSelectTarget[idx].GetComponentsInChildren<ParticleSystem>();
		float[] tempValue = new float[ps.Length];
		
		for (int i = 0; i < ps.Length ; i++)
		{
			// Rates are saved per particle system, in the same order the systems were fetched, so
			// the restore loop can match them up.
			tempValue[i] = ps[i].emissionRate;
			ps[i].emissionRate = 0;
		}
		
		yield return new WaitForSeconds(0.7f);
		
		for (int i = 0; i < ps.Length ; i++)
		{
			ps[i].emissionRate = tempValue[i];
		}

		markSelectTarget[idx].gameObject.SetActive(false);		
	}

	/// <summary>
	/// 특정 대상에게 하이라이트 표시 숨기기
	/// </summary>
	public void HideMarkSelectTarget()
	{
		if(markSelectTarget == null)
		{			
			return;
		}

		for(int i = 0 ; i < markSelectTarget.Count ; i++)
		{
			if( markSelectTarget[i] )
			{
				markSelectTarget[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// 정조준 타겟 표시
	/// </summary>
	public void ShowDirectionMyTarget(UnitBase unit)
	{
		// Raid bosses are not followed through an overhead gauge. Instead the marker is placed in
		// canvas space from the boss's top link node, and its parent is left unchanged.
		if(unit.UnitType == TypeMONSTERTYPE.MONSTER_TYPE.RAID_BOSS)
		{
			Transform t = unit.GetLinkNode(ClientGameDefine.LinkNode.Link_Top);
			if(t == null) return;
		
			Vector3 scanPos = BattleController.Instance.WorldToScreenPoint(t.position);
			float adjust = BattleUI.Instance.layerUICanvas.rect.height / Screen.height;
			// Converts the screen point into canvas units centred on the middle of the screen. For
			// example, a 1920x1080 screen with a canvas height of 720 gives adjust 0.667, so a
			// point at (1440, 810) becomes (320, 180).
			directionMyTarget.localPosition = new Vector3((scanPos.x - (Screen.width * 0.5f)) * adjust, (scanPos.y - (Screen.height * 0.5f)) * adjust, 0);
		}
		else
		{
			if(unit.overheadGauge == null) return;

			// Reparenting makes the marker follow the gauge, and its height comes from the gauge's
			// fx icon group.
			directionMyTarget.parent = unit.overheadGauge.transform;
			directionMyTarget.localPosition = new Vector3(0 , unit.overheadGauge.fxIconGroup.GetApplyFxIconHeight(), 0);			
		}			

		directionMyTarget.localScale = Vector3.one;
		directionMyTarget.localRotation = Quaternion.identity;
		directionMyTarget.gameObject.SetActive(true);
	}

	/// <summary>
	/// 버프 스킬 사용시 실 적용 대상 표시
	/// </summary>
	public void ShowDirectionBuffTarget(UnitBase unit)
	{
		if(unit.UnitType == TypeMONSTERTYPE.MONSTER_TYPE.RAID_BOSS)
		{
			Transform t = unit.GetLinkNode(ClientGameDefine.LinkNode.Link_Top);
			if(t == null) return;
		
			Vector3 scanPos = BattleController.Instance.WorldToScreenPoint(t.position);
			float adjust = BattleUI.Instance.layerUICanvas.rect.height / Screen.height;
			directionBuffTarget[unit.teamArrayIdx].localPosition = new Vector3((scanPos.x - (Screen.width * 0.5f)) * adjust, (scanPos.y - (Screen.height * 0.5f)) * adjust, 0);
		}
		else
		{
			if(unit.overheadGauge == null) return;

			directionBuffTarget[unit.teamArrayIdx].parent = unit.overheadGauge.transform;
			directionBuffTarget[unit.teamArrayIdx].localPosition = new Vector3(0, unit.overheadGauge.fxIconGroup.GetApplyFxIconHeight(), 0);			
		}
				
		directionBuffTarget[unit.teamArrayIdx].localScale = Vector3.one;
		directionBuffTarget[unit.teamArrayIdx].localRotation = Quaternion.identity;
		directionBuffTarget[unit.teamArrayIdx].gameObject.SetActive(true);
	}

	/// <summary>
	/// 버프 스킬 사용시 실 적용 대상 숨기기
	/// </summary>
	public void HideDirectionBuffTarget()
	{
		// Also hides the aim marker, so this one call clears both kinds of marker.
		if(directionMyTarget)
		{
			directionMyTarget.gameObject.SetActive(false);
		}

		if(directionBuffTarget == null)
		{			
			return;
		}
		
		for(int i = 0 ; i < directionBuffTarget.Count;i ++)
		{
			if( directionBuffTarget[i] )
			{
				directionBuffTarget[i].gameObject.SetActive(false);
			}
		}
	}


	/// <summary>
	/// 공격 스킬 사용시 실 적용 대상 표시
	/// </summary>
	public void ShowDirectionAttackTarget(UnitBase unit, BattleCoreDll.PublicCore_AttributeCheckFlag attributeCheckFlag, BattleCoreDll.PublicCore_HeightCheckFlag heightCheckFlag)
	{
		Transform t = null;

		// Each attribute flag has its own coloured pool. The chosen marker also receives the
		// height flag when its prefab carries a HeightMarkerController.
		switch (attributeCheckFlag)
		{
			case BattleCoreDll.PublicCore_AttributeCheckFlag.NONE:
				t = directionAttackTargetNone[unit.teamArrayIdx];
				break;
			case BattleCoreDll.PublicCore_AttributeCheckFlag.STRENGTH:
				t = directionAttackTargetStrength[unit.teamArrayIdx];
				break;
			case BattleCoreDll.PublicCore_AttributeCheckFlag.WEAKNESS:
				t = directionAttackTargetWeakness[unit.teamArrayIdx];
				break;
		}
		HeightMarkerController heightMarker = t.GetComponent<HeightMarkerController>();
		if(heightMarker != null)
		{
			heightMarker.SetHeightMarker(heightCheckFlag);
		}


		if (unit.UnitType == TypeMONSTERTYPE.MONSTER_TYPE.RAID_BOSS)
		{
			//레이드 모드의 경우에는 OverHeadGauge에 표시하지 않는다. (설정한 위치 문제! 추가 할 수 있으나, OverHeadGauge 우선 순위에 밀림)
			Transform overHeadGauge = unit.GetLinkNode(ClientGameDefine.LinkNode.Link_Top);
			if(overHeadGauge == null) return;

			Vector3 scanPos = BattleController.Instance.WorldToScreenPoint(overHeadGauge.position);
			float adjust = BattleUI.Instance.layerUICanvas.rect.height / Screen.height;
			t.localPosition = new Vector3((scanPos.x - (Screen.width * 0.5f)) * adjust, (scanPos.y - (Screen.height * 0.5f)) * adjust, 0);
		}
		else
		{
			if (unit.overheadGauge == null) return;

			//표시하는 Transform의 Parent를 변경한 뒤, Local Position을 강제로 세팅해 준다.
			t.parent = unit.overheadGauge.transform;
			t.localPosition = new Vector3(0, unit.overheadGauge.fxIconGroup.GetApplyFxIconHeight(), 0);			
		}

		t.localScale = Vector3.one;
		t.localRotation = Quaternion.identity;
		t.gameObject.SetActive(true);

		t = null;
	}


	/// <summary>
	/// 공격 스킬 사용시 실 적용 대상 숨기기
	/// </summary>
	public void HideDirectionAttackTarget()
	{
		// Expects all three attack pools to hold maxCreateCount entries, as built by
		// CreateAttackMarkerFX.
		for(int i = 0 ; i < maxCreateCount ; i ++)
		{
			if(directionAttackTargetNone[i])
				directionAttackTargetNone[i].gameObject.SetActive(false);
			if(directionAttackTargetStrength[i])
				directionAttackTargetStrength[i].gameObject.SetActive(false);
			if(directionAttackTargetWeakness[i])
				directionAttackTargetWeakness[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// 마커 전부 숨기기 (퀘스트 보상창)
	/// </summary>
	public void AllDisable()
	{
		// The turn table selection is cleared only when a BattleUI instance exists, but the marker
		// pools are hidden in either case.
		if(BattleUI.Instance)
		{
			BattleUI.Instance.turnTable.HideSelectTarget();
		}
		HideMarkEveryTarget();
		HideMarkSelectTarget();
		HideDirectionBuffTarget();
		HideDirectionAttackTarget();
	}
}
