/*
 * Drives one unit in a cinematic: it plays and chains legacy Animation clips, keeps a
 * ground-snapped shadow under its parent, and plays voice and hit sounds through
 * UnitCinematicVoice. It also turns animation events into effects, camera shakes, target reactions
 * and PlayMaker FSM events. Awake caches components and deactivates the object once they are
 * found; enabling without a shadow loads one asynchronously, and LateUpdate re-snaps it when the
 * parent moves. Fields set from outside (eventList, TargetUnit, Reaction, HitEvent, SendEvent) are
 * read by the AE_ methods, which animation events call by name.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections;
using System.Collections.Generic;

public class UnitCinematic : BaseModel
{
	UnitCinematicVoice unitVoice;
	UnitCinematic targetUnit;
	Transform shadowTransform;
	/// <summary>
	/// Clip to cross-fade into when the current non-looping clip ends; taken and cleared by
	/// CheckAnimationEnd.
	/// </summary>
	string reserveAni;

	/// <summary>
	/// Per-index effect and FSM event data; an AE_ event with index n acts only if entry n carries
	/// the same event type.
	/// </summary>
	CinematicAniEventInfo[] eventList;

	/// <summary>
	/// Set once AE_Hit has fired hitEvent, so a clip with several hit events sends it only at the
	/// first; assigning HitEvent clears it.
	/// </summary>
	bool isSendedHitEvent;
	FsmEvent hitEvent;
	bool isSendedEvent;
	FsmEvent sendEvent;

	/// <summary>
	/// Parent position at the last LateUpdate; it starts at zero, so a parent away from the origin
	/// triggers a shadow update on the first frame.
	/// </summary>
	Vector3 prevPos = Vector3.zero;

	public bool IsLoaded
	{
		set; get;
	}

	public GameModel model
	{
		set; get;
	}

	[HideInInspector]
	public Renderer[] renderNodes;

	public Animation modelAnimation
	{
		set; get;
	}

	public string CurrentAnimation
	{
		set; get;
	}

	public UnitEffect hitEffect = null;

	public CinematicUnitReaction Reaction
	{
		set; get;
	}

	public bool IsAttackCameraShake
	{
		set; get;
	}

	public int id
	{
		set; get;
	}

	public UnitCinematic TargetUnit
	{
		get
		{
			return targetUnit;
		}

		set
		{
			targetUnit = value;
		}
	}

	void Awake()
	{
		Initialize();
	}

	void Start()
	{
		IsLoaded = false;
	}

	void Initialize()
	{
		if (IsLoaded)
		{
			return;
		}

		// Voice, Animation의 GetComponent가 Initialize에 있음. 콜이 몰리면 OnEnable에서 여전히 오브젝트가 null 임.
		unitVoice = GetComponent<UnitCinematicVoice>();
		modelAnimation = GetComponent<Animation>();

		// Only when both the Animation and the voice component exist are renderers cached, the
		// object marked loaded and hidden; otherwise the object stays active and unloaded.
		if (modelAnimation != null && unitVoice != null)
		{
			if (hitEffect != null)
			{
				hitEffect.ReserveCreateUnitEffect();
			}

			renderNodes = GetComponentsInChildren<SkinnedMeshRenderer>();
			weaponRenderNodes = GetComponentsInChildren<MeshRenderer>(true);

			IsLoaded = true;

			gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Runs on every activation; a shadow load starts only while no shadow exists yet.
	/// </summary>
	void OnEnable()
	{
		// Model 껐다 켜질 경우 Initialize에서 막아놔서 못됨. (Model.Initialize에 작성한 놈으로 동작)
		if (shadowTransform == null)
		{
			CreateShadow();
		}
	}

	void LateUpdate()
	{
		// Needs a parent: the shadow follows the parent's position, not this object's, and is
		// re-cast only on frames where it moved.
		if (prevPos != transform.parent.transform.position)
		{
			UpdateShadow();
		}

		prevPos = transform.parent.transform.position;
	}

	public void SetCinematicAnimationEvent(ref CinematicAniEventInfo[] _eventList)
	{
		eventList = _eventList;
	}


	public void CreateShadow()
	{
		// Loads the shadow prefab from the common effect bundle in a coroutine; CreatedShadow
		// receives the instance when it is ready.
		StartCoroutine
		(
			AssetBundleManager.Instance.DoLoadCoroutine
			(
				"effect/common.abd",
				"common_Fx_Shadow",
				CreatedShadow,
				SafeInstantiater.InstantiateType.Effect,
				true,
				ABLoadingType.None
			)
		);
	}

	/// <summary>
	/// Bundle-load callback: returns false and reports to Bugsnag when the object or this unit is
	/// missing, otherwise parents the shadow and snaps it to the ground.
	/// </summary>
	public bool CreatedShadow(Object obj, string abName)
	{
		if (obj == null)
		{
			Bugsnag.Notify(new System.InvalidOperationException(string.Format("{0} : {1}", "Jordan Error Test", "obj == null")));
			return false;
		}

		if (gameObject == null)
		{
			Bugsnag.Notify(new System.InvalidOperationException(string.Format("{0} : {1}", "Jordan Error Test", "this.gameObject == null")));
			return false;
		}
		if (gameObject.transform == null)
		{
			Bugsnag.Notify(new System.InvalidOperationException(string.Format("{0} : {1}", "Jordan Error Test", "this.transform == null")));
			return false;
		}

		GameObject go = (GameObject)obj;

		shadowTransform = go.transform;
		if (shadowTransform == null)
		{
			return false;
		}

		float ShadowScale = 1.0f;

		Vector3 pos			= shadowTransform.localPosition;
		pos.y				+= 0.15f;
		Quaternion rot		= shadowTransform.localRotation;
		Vector3 scale		= shadowTransform.localScale * ShadowScale;

		shadowTransform.parent		= transform;
		shadowTransform.localPosition	= Vector3.zero;
		shadowTransform.localRotation	= Quaternion.identity;
		Vector3 CharacterScale = transform.localScale;
		// Dividing by the unit's x scale keeps the shadow's world size at the prefab's under a
		// uniformly scaled unit: prefab scale 1 under a unit of scale 2 gets local 0.5, world 1.
		shadowTransform.localScale		= scale / CharacterScale.x;
		UpdateShadow();

		return true;
	}

	public void UpdateShadow()
	{
		if (shadowTransform == null || transform.parent == null)
		{
			return;
		}

		RaycastHit oRaycastHit;
		oRaycastHit = new RaycastHit();
		oRaycastHit.distance = Mathf.Infinity;

		// The ray starts one unit above the parent so ground at the parent's own height is still
		// hit.
		Vector3 vec = transform.parent.transform.position;
		vec.y++;

		Ray ray = new Ray(vec, Vector3.down);
		const float RayDst = float.PositiveInfinity;
		// Only colliders on the Land layer count; the infinite distance finds ground at any depth
		// below.
		int headLayer = 1 << LayerMask.NameToLayer ( "Land" );

		if (Physics.Raycast(ray, out oRaycastHit, RayDst, headLayer))
		{
			shadowTransform.position = oRaycastHit.point;

			// A dot above 0.99 means the ground tilts less than about 8 degrees and is treated as
			// flat; steeper ground tilts the shadow to its normal.
			if (Vector3.Dot(oRaycastHit.normal, Vector3.up) > 0.99f)
			{
				shadowTransform.rotation = Quaternion.identity;
			}
			else
			{
				shadowTransform.rotation = Quaternion.FromToRotation(Vector3.up, oRaycastHit.normal);
			}
		}
		else
		{
			// With no ground below, the shadow is parked at (0, -100, 0).
			shadowTransform.position = Vector3.down * 100.0f;
			shadowTransform.rotation = Quaternion.identity;
		}
	}

	// animation
	public void AddAnimation(AnimationClip _animationClip, string _animationName)
	{
		if (_animationClip != null)
		{
			modelAnimation.AddClip(_animationClip, _animationName);
		}
	}


	public string GetAnimationName(string _name)
	{
		if (_name == "attack")
		{
			return "attack01";
		}

		return _name;
	}


	// UX UNIT이 아니면 duration 0 으로 사용해도됨
	public float PlayAnimation(string _name, float _fadeTime = 0.0f, string _reserveAni = "")
	{
		_name = GetAnimationName(_name);

		if (modelAnimation == null || modelAnimation.GetClip(_name) == null)
		{
			Debug.LogError("Animation is not exist! - " + name + " : " + _name);
			return 0f;
		}

		modelAnimation.CrossFade(_name, _fadeTime);

		CurrentAnimation	= _name;
		reserveAni			= _reserveAni;

		// A looping clip never ends, so only a non-looping clip with a reserve schedules the
		// follow-up after its length.
		if (modelAnimation[_name].wrapMode != WrapMode.Loop && _reserveAni != string.Empty)
		{
			StartCoroutine(CheckAnimationEnd(modelAnimation[_name].length));
		}

		return modelAnimation[_name].length;
	}


	IEnumerator CheckAnimationEnd(float _animationTime)
	{
		// The reserve is read and cleared before waiting; the follow-up plays with a 0.3 second
		// fade and no reserve of its own, so chains stop after one step.
		string reserveAnimation		= reserveAni;
		reserveAni					= string.Empty;

		yield return new WaitForSeconds(_animationTime);

		PlayAnimation(reserveAnimation, 0.3f, string.Empty);
	}


	public void PlayAnimation()
	{
		if (modelAnimation != null)
		{
			modelAnimation.Play();
		}
	}


	public float GetAnimationTime(string _name)
	{
		if (modelAnimation == null || modelAnimation.GetClip(_name) == null)
		{
			Debug.LogError("Animation is not exist! - " + name + " : " + _name);
			return 0f;
		}

		return modelAnimation[_name].length;
	}


	public void SetAnimationTime(string _name, float _time = 0.0f)
	{
		if (modelAnimation == null || modelAnimation.GetClip(_name) == null)
		{
			Debug.LogError("Animation is not exist! - " + name + " : " + _name);
			return;
		}

		AnimationState _animState = modelAnimation[_name];
		if (_animState == null)
		{
			return;
		}
		// Poses the model at the given time without playing: the state is enabled at full weight
		// just for one Sample, then disabled so the pose holds.
		modelAnimation.Stop();
		_animState.weight = 1.0f;
		_animState.normalizedTime = 0.0f;
		_animState.time = _time;
		_animState.enabled = true;
		modelAnimation.Sample();
		_animState.enabled = false;
	}

	// sound
	public void PlayVoice(VoiceType _type)
	{
		if (unitVoice != null)
		{
			unitVoice.Play(_type, 0);
		}
	}

	// etc.
	void AttackCameraShake()
	{
		Hashtable hashTable = new Hashtable();

		// Shakes the main camera by a random offset of up to 0.2 units for 0.8 seconds.
		hashTable.Add("amount", Random.insideUnitSphere * 0.2f);
		hashTable.Add("time", 0.8);

		iTween.ShakePosition(Camera.main.gameObject, hashTable);
	}


	public bool IsOutOfCameraSight()
	{
		// The GameModel is looked up lazily in children and cached; without one the unit counts as
		// in sight.
		if (model == null)
		{
			model = gameObject.GetComponentInChildren<GameModel>();
		}

		if (model == null)
		{
			return false;
		}

		return model.IsOutOfCameraSight();
	}


	void StopAllAction()
	{
		// Halts the parent FSM, iTweens on the parent and its children, and this unit's
		// coroutines, which also cancels any pending reserve clip.
		PlayMakerFSM _fsm = gameObject.GetComponentInParent<PlayMakerFSM>();
		if (_fsm != null)
		{
			_fsm.Fsm.Stop();
		}

		if (gameObject.transform.parent != null)
		{
			iTween.Stop(gameObject.transform.parent.gameObject, true);
		}

		StopAllCoroutines();
	}

	#region Play Effect By Animation Event
	void PlayEffectByAnimationEvent(CinematicAnimationEvent _aniEvent, int _index)
	{
		if (eventList == null || _index >= eventList.Length)
		{
			return;
		}

		// An event whose type differs from the entry's is ignored, as is an entry with an empty
		// effect name.
		if (eventList[_index].animationEvent != _aniEvent || eventList[_index] == null)
		{
			return;
		}

		if (eventList[_index].effectName.Length != 0)
		{
			Effect _effect = CinematicWithPlayMaker.GetEffect(eventList[_index].effectName);
			if (_effect == null)
			{
				return;
			}

			_effect.linkOffset = eventList[_index].offset;
			_effect.Play(eventList[_index].link, true);
		}
	}
	#endregion

	#region Send Event By Animation Event
	void SendEventByAnimationEvent(CinematicAnimationEvent _aniEvent, int _index)
	{
		if (eventList == null || _index >= eventList.Length)
		{
			return;
		}

		if (eventList[_index].animationEvent != _aniEvent || eventList[_index] == null)
		{
			return;
		}

		if (eventList[_index].sendEvent != null)
		{
			PlayMakerFSM _fsm = gameObject.GetComponent<PlayMakerFSM>();
			if (_fsm != null)
			{
				_fsm.Fsm.Event(eventList[_index].sendEvent);
			}
		}
	}
	#endregion

	#region Cinematic With PlayMaker
	public FsmEvent HitEvent
	{
		get
		{
			return hitEvent;
		}
		set
		{
			// Assigning a new event re-arms it, so it is sent once at the next AE_Hit.
			hitEvent		= value;
			isSendedHitEvent	= false;
		}
	}

	public FsmEvent SendEvent
	{
		get
		{
			return sendEvent;
		}
		set
		{
			sendEvent	= value;
			isSendedEvent	= false;
		}
	}

	public void OnDamage()
	{
		PlayAnimation("damage", 0.0f, string.Empty);
		PlayVoice(VoiceType.Damage);
	}

	public void OnDead()
	{
		PlayAnimation("dead", 0.1f, string.Empty);
		PlayVoice(VoiceType.Die);

		// Called after the dead clip starts, so that clip keeps playing while FSM, tweens and
		// coroutines stop.
		StopAllAction();
	}

	/// <summary>
	/// Animation event
	/// </summary>
	/// <param name="_effectIndex">
	/// EffectIndex :
	/// Attacker's Skill Event - Effect index - 1,1000101 -> 101
	/// Attacker's Skill Event - SkillCamera, VoiceIndex index - 1,2470101-> 101
	/// </param>
	#region Animation Event
	void AE_Hit(int _effectIndex)
	{
		OnPlaySkillHitSound();

		if (IsAttackCameraShake)
		{
			AttackCameraShake();
		}

		// The hit event goes to this unit's FSM and to the target's parent FSM, only until the
		// first AE_Hit after HitEvent was assigned.
		if (hitEvent != null && !isSendedHitEvent)
		{
			PlayMakerFSM _fsm = gameObject.GetComponent<PlayMakerFSM>();
			if (_fsm != null && hitEvent != null)
			{
				_fsm.Fsm.Event(hitEvent);
			}
		}

		if (TargetUnit != null)
		{
			// Reaction picks the target's response: Damage plays its damage clip and voice, Dead
			// its death clip, voice and a full stop; other values do nothing.
			if (TargetUnit.Reaction == CinematicUnitReaction.Damage)
			{
				TargetUnit.OnDamage();
			}
			else if (TargetUnit.Reaction == CinematicUnitReaction.Dead)
			{
				TargetUnit.OnDead();
			}

			if (hitEffect != null)
			{
				// The hit effect plays on the target's child whose name matches the effect's link
				// node.
				Transform link = ClientGameDefine.FindChildTransform(TargetUnit.transform, hitEffect.linkNode.ToString());
				hitEffect.Play(link, true);
			}

			if (hitEvent != null && !isSendedHitEvent)
			{
				PlayMakerFSM _fsm = TargetUnit.gameObject.GetComponentInParent<PlayMakerFSM>();
				if (_fsm != null && hitEvent != null)
				{
					_fsm.Fsm.Event(hitEvent);
				}
			}
		}

		isSendedHitEvent = true;
	}

	void AE_CinematicSendEvent()
	{
		if (sendEvent != null && !isSendedEvent)
		{
			PlayMakerFSM _fsm = gameObject.GetComponent<PlayMakerFSM>();
			if (_fsm != null && sendEvent != null)
			{
				_fsm.Fsm.Event(sendEvent);
			}
		}

		isSendedEvent = true;
	}

	void AE_Skill_Start(int _effectIndex)
	{
		// Matches entries tagged AE_Effect, the same type AE_Effect uses.
		PlayEffectByAnimationEvent(CinematicAnimationEvent.AE_Effect, _effectIndex);
		SendEventByAnimationEvent(CinematicAnimationEvent.AE_Effect, _effectIndex);
	}

	void AE_Skill_Shoot(int _effectIndex)
	{
		PlayEffectByAnimationEvent(CinematicAnimationEvent.AE_Skill_Shoot, _effectIndex);
		SendEventByAnimationEvent(CinematicAnimationEvent.AE_Skill_Shoot, _effectIndex);
	}

	/// <summary>
	/// These handlers have no body; they give animation events of these names a receiver.
	/// </summary>
	void AE_HitDamage(int _effectIndex)
	{
	}

	void AE_HitMotion(int _effectIndex)
	{
	}

	void AE_LookAtAnimation(int _index)
	{
	}

	void AE_CameraShaking(int _shakeID)
	{
	}

	void AE_AttackVoice(int _voiceIndex)
	{
		if (unitVoice != null)
		{
			unitVoice.Play(VoiceType.Attack_1, _voiceIndex);
		}
	}

	void AE_Skill_1Voice(int _voiceIndex)
	{
		if (unitVoice != null)
		{
			unitVoice.Play(VoiceType.Skill_1, _voiceIndex);
		}
	}

	void AE_Skill_2Voice(int _voiceIndex)
	{
		if (unitVoice != null)
		{
			unitVoice.Play(VoiceType.Skill_2, _voiceIndex);
		}
	}

	VoiceType CheckSkillVoiceType()
	{
		VoiceType _type = VoiceType.Attack_1;

		// skill01 to skill03 use the Skill_1 set, skill04 Skill_2, and any other clip, attack01
		// included, the attack set.
		if (CurrentAnimation == "skill01" || CurrentAnimation == "skill02" || CurrentAnimation == "skill03")
		{
			_type = VoiceType.Skill_1;
		}
		else if (CurrentAnimation == "skill04")
		{
			_type = VoiceType.Skill_2;
		}

		return _type;
	}

	/// <summary>
	/// 사운드 SkillLog의 SkillSound 데이터 사용
	/// </summary>
	/// <param name="_soundIndex">_soundIndex : skill log 의 SkillSound 값</param>
	void AE_SkillSound(int _soundIndex)
	{
		if (unitVoice == null)
		{
			return;
		}

		// The index selects a clip within the set chosen by the current animation.
		unitVoice.PlayAttackVoice(CheckSkillVoiceType(), _soundIndex);
	}

	/// <summary>
	/// 캐릭터의 스킬 타격시점에 Hit 사운드 재생
	/// </summary>
	void OnPlaySkillHitSound()
	{
		if (unitVoice == null)
		{
			return;
		}

		unitVoice.PlaySkillHitSound(CheckSkillVoiceType());
	}

	void AE_EtcVoice(int _voiceIndex)
	{
		if (unitVoice != null)
		{
			unitVoice.Play(VoiceType.Etc, _voiceIndex);
		}
	}

	void AE_Effect(int _index)
	{
		PlayEffectByAnimationEvent(CinematicAnimationEvent.AE_Effect, _index);
		SendEventByAnimationEvent(CinematicAnimationEvent.AE_Effect, _index);
	}
	#endregion
	#endregion
}
