/*
 * Moves a pooled projectile to its skill's targets with iTween and reports the hits. OnFire aims
 * at the target, resets the trail and particle emission, and starts StartFire. StartFire builds
 * either a five-point arc or a straight move and names a completion callback. Normal and multi
 * shots finish in OnFireComplete, which counts down the owner's shots and sends one hit message
 * per full round of targets before returning the object to the pool. Penetration shots finish in
 * OnFirePenetrationComplete, which hits the current target and flies on to the next until the
 * target list is used up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Projectile : MonoBehaviour {
  /// <summary>
  /// Picks the completion path: NormalShot and MultiShot end in OnFireComplete and PenetrationShot
  /// in OnFirePenetrationComplete, unless parabola is set.
  /// </summary>
  public Type projectileType;
  public enum Type { NormalShot, PenetrationShot, MultiShot };

	public SkillBase.HitType hitType = SkillBase.HitType.ALL;

  private SkillBase thisSkill = null;
  private UnitBase target = null;
  private int hitEffectIndex = 0;
  
  private List<float> particleEmissionRates = new List<float>();
  private ParticleSystem[] particleSystems;

  void Start()
  {
  }

  public bool parabola = false;
  public float parabolaHeight = 1f;
  public AnimationCurve speedCurve;

  public void OnFire( SkillBase _thisSkill, UnitBase _target, float _movementTime, int _hitEffectIndex, bool _fakeShot = false)
	{
    // The trail length is saved and set to zero, so the pooled object starts with no trail;
    // StartFire puts the saved length back one frame later.
    trailRenderer = GetComponentInChildren<TrailRenderer>();
    if (trailRenderer != null)
    {
      trailTime = trailRenderer.time;
      trailRenderer.autodestruct = false;
      trailRenderer.time = 0;
    }

    fakeShot = _fakeShot;

		thisSkill = _thisSkill;
		target = _target;
		hitEffectIndex = _hitEffectIndex;

		Vector3 targetPos = target.transform.position;

		// Aims at the damage link node when the target has one, otherwise at its transform.
		if( target.GetLinkNode( ClientGameDefine.LinkNode.Link_Damage ) != null )
		{
			targetPos = target.GetLinkNode( ClientGameDefine.LinkNode.Link_Damage ).position;
		}

    transform.forward = (targetPos - transform.position).normalized;


    // Rates are read once per instance and then restored on each fire, since StopParticle zeroed
    // them on the previous use.
    LoadParticleSystem();
    RestoreEmissionRate();

    StartCoroutine(StartFire(_movementTime));
	}

  private int penetrationTargetIdx = 0;
  private float movementTime = 0f;
  public void OnFirePenetration( SkillBase _thisSkill, float _movementTime, int _hitEffectIndex, bool _fakeShot = false)
  {
    penetrationTargetIdx = 0;
    movementTime = _movementTime;
    var targets = _thisSkill.GetTargets();
    OnFire(_thisSkill, targets[penetrationTargetIdx], _movementTime, _hitEffectIndex, _fakeShot);
  }

  private float moveTime = 0f;
  private bool fakeShot = false;
  private TrailRenderer trailRenderer;
  private float trailTime = 0f;
  IEnumerator StartFire(float _movementTime)
  {
    Vector3 targetPos = target.transform.position;
    if (target.GetLinkNode(ClientGameDefine.LinkNode.Link_Damage) != null)
    {
      targetPos = target.GetLinkNode(ClientGameDefine.LinkNode.Link_Damage).position;
    }

    // Zero counts as 1. The value goes to iTween as speed, so moveTime becomes the travel time in
    // seconds: 10 units at speed 5 waits 2 seconds.
    if( _movementTime == 0f ) {
      _movementTime = 1f;
    }

    Vector3 rootPosition = transform.position;
    Vector3 forward = targetPos - rootPosition;
    float distance = Vector3.Magnitude( forward );

    // A negative value, as passed when a penetration shot moves to its next target, keeps moveTime
    // from the previous leg.
    if( _movementTime > 0f ) {
      moveTime = distance / _movementTime;
    }

    if( parabola ) {
      // Arc example: a start height of 0, a target height of 2 and a parabolaHeight of 1 give a
      // peak of 3 at the midpoint, 2.1 at 20% of the way and 2.7 at 80%.
      float height1 = Mathf.Max(rootPosition.y, targetPos.y) + parabolaHeight;
      var height0 = Mathf.Lerp(rootPosition.y, height1, 0.7f);
      var height2 = Mathf.Lerp(height1, targetPos.y, 0.3f);

      var parabolaPos0 = new Vector3(Mathf.Lerp(rootPosition.x, targetPos.x, 0.2f), height0, Mathf.Lerp(rootPosition.z, targetPos.z, 0.2f));
      var parabolaPos1 = new Vector3((rootPosition.x + targetPos.x) * 0.5f, height1, (rootPosition.z + targetPos.z) * 0.5f);
      var parabolaPos2 = new Vector3(Mathf.Lerp(rootPosition.x, targetPos.x, 0.8f), height2, Mathf.Lerp(rootPosition.z, targetPos.z, 0.8f));

      parabolaPath[0] = rootPosition;
      parabolaPath[1] = parabolaPos0;
      parabolaPath[2] = parabolaPos1;
      parabolaPath[3] = parabolaPos2;
      parabolaPath[4] = targetPos;

      iTween.MoveTo( gameObject, iTween.Hash ( "path", parabolaPath, "speed", _movementTime, "easetype", iTween.EaseType.linear, "looptype", iTween.LoopType.none, "oncomplete", "OnFireComplete", "orientToPath", true, "lookTime", 0.8f, "animcurve", speedCurve ) );
    }
    else if (projectileType == Type.NormalShot || projectileType == Type.MultiShot) {
      iTween.MoveTo( gameObject, iTween.Hash ( "position", targetPos, "speed", _movementTime, "easetype", iTween.EaseType.linear, "oncomplete", "OnFireComplete", "looktime", 0f ) );
    }
    else if (projectileType == Type.PenetrationShot) {
      // Uses the speed stored by OnFirePenetration, so every chained leg keeps the first leg's
      // speed.
      iTween.MoveTo( gameObject, iTween.Hash ( "position", targetPos, "speed", movementTime, "easetype", iTween.EaseType.linear, "oncomplete", "OnFirePenetrationComplete", "looktime", 0f ) );
    }

    if (trailRenderer != null)
      trailRenderer.time = 0f;
    yield return new WaitForEndOfFrame();
    if (trailRenderer != null)
      trailRenderer.time = trailTime;
    yield return new WaitForSeconds (moveTime);
  }


  public void OnFirePenetrationComplete( )
	{
	  thisSkill.OnHitOneTarget(target, hitEffectIndex, SkillBase.HitType.ALL);

    ++penetrationTargetIdx;
    // Ends once the index reaches the shared target list's count: emission stops, the owner's hit
    // is marked done and the object goes back to the pool.
    if(penetrationTargetIdx >= BattleController.skillTargetLists.Count)
    {
      StopParticle();
      if (thisSkill.Owner.Attack)
      {
        thisSkill.Owner.Attack.endSkillHit = true;
      }
      SpawnPool.Disable(gameObject);
    }
    else
    {
      var targets = thisSkill.GetTargets();
      target = targets[penetrationTargetIdx];
      transform.forward = (target.Trans.position - transform.position).normalized;
      StartCoroutine(StartFire(-1f));
    }

    if (trailRenderer != null)
      trailRenderer.time = 0f;
	}	


  public void OnFireComplete( )
	{
    // Fake shots only show the flight; they change no count, send no hit and are not disabled
    // here.
    if (fakeShot) {
      return;
    }

    var totalTargetCount = BattleController.skillTargetLists.Count;

    thisSkill.Owner.shootCount--;
    // One hit per full round of targets. With 3 targets and a count of 6, the hit fires when the
    // count reaches 3 and again at 0, that is, on every third completion.
    if (thisSkill.Owner.shootCount % totalTargetCount == 0)
    {
      if (hitType == SkillBase.HitType.ALL)
        thisSkill.SendMessage("OnHit", hitEffectIndex, SendMessageOptions.DontRequireReceiver);
      else if (hitType == SkillBase.HitType.DAMAGE)
        thisSkill.SendMessage("OnHitDamage", hitEffectIndex, SendMessageOptions.DontRequireReceiver);
      else if (hitType == SkillBase.HitType.EFFECT)
        thisSkill.SendMessage("OnHitEffect", hitEffectIndex, SendMessageOptions.DontRequireReceiver);
      else if (hitType == SkillBase.HitType.MOTION)
        thisSkill.SendMessage("OnHitMotion", hitEffectIndex, SendMessageOptions.DontRequireReceiver);
      else if (hitType == SkillBase.HitType.EFFECT_MOTION)
        thisSkill.SendMessage("OnHitEffect_Motion", hitEffectIndex, SendMessageOptions.DontRequireReceiver);
    }

    if (thisSkill.Owner.Attack.CurrentSkill != null)
    {
      // Basic attacks end only when no shots or attack hits remain, and then clear the shared
      // target list; other slots end on the first completion.
      if (thisSkill.battleButtonSlot == Hero_Skill_Slot.FLAG.BASIC_ATTACK)
      {
        if (thisSkill.Owner.shootCount <= 0 && thisSkill.Owner.attackHitCount <= 0)
        {
          BattleController.skillTargetLists.Clear();
          thisSkill.Owner.Attack.endSkillHit = true;
        }
      }
      else
      {
        thisSkill.Owner.Attack.endSkillHit = true;
      }
    }

    DisableProjectile();
	}

  public void DisableProjectile()
  {
    StopParticle();
    SpawnPool.Disable(gameObject);
    if (trailRenderer != null)
      trailRenderer.time = 0f;
  }

  private void LoadParticleSystem()
  {
    // Runs only while no rates are stored; RestoreEmissionRate reads them back by the same index.
    if( particleEmissionRates.Count == 0 ) {
      particleSystems = GetComponentsInChildren<ParticleSystem>();
      
      for( int i = 0; i < particleSystems.Length; i++ ) {
        if( particleSystems[ i ] != null ) {
          particleEmissionRates.Add( particleSystems[ i ].emissionRate );
        }
      }
    }
  }

  private void RestoreEmissionRate()
  {
    for( int i = 0; i < particleSystems.Length; i++ ) {
      if( particleSystems[ i ] != null ) {
        particleSystems[ i ].emissionRate = particleEmissionRates[ i ];
      }
    }
  }

  /// <summary>
  /// Zeroes emission instead of stopping the systems; RestoreEmissionRate brings the saved rates
  /// back on the next fire.
  /// </summary>
  private void StopParticle()
  {
    for( int i = 0; i < particleSystems.Length; i++ ) {
      if( particleSystems[ i ] != null ) {
        particleSystems[ i ].emissionRate = 0f;
      }
    }
  }

  private Vector3[] parabolaPath = new Vector3[5];

  private void OnDrawGizmos()
  {
    if (parabolaPath != null)
    {
      if (parabolaPath.Length > 0)
      {
        iTween.DrawPath(parabolaPath);
      }
    }
  }
}
