/*
 * Runs a unit's visual model. Awake gathers its renderers and named link transforms. Start loads a
 * shadow effect asynchronously and then raycasts it onto the ground every 0.1 seconds. The model
 * can also build silhouette outline copies, hide its renderers, shake on damage and test whether
 * its box collider is off camera. The private AE_ handlers have no callers in this class, so they
 * are reached by name. Most forward to the skill object given to SetSkill; others go to OwnerUnit,
 * the camera animation controller, ShaderManager or the ragdoll.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GameModel : BaseModel
{
	/// <summary>
	/// Cached in Awake. It is null when there is no BoxCollider, and then IsOutOfCameraSight
	/// reports the model as in sight.
	/// </summary>
	public UnityEngine.BoxCollider boxCollider
	{
		get;
		set;
	}

	#region Property.
	public UnitBase OwnerUnit
	{
		get;
		set;
	}

	#region Node
	public Transform[] LinkNodes
	{
		get
		{
			return linkNodes;
		}
	}
	/// <summary>
	/// Indexed in the declaration order of ClientGameDefine.LinkNode. Slot 0 is never filled.
	/// </summary>
	private Transform[] linkNodes;
	#endregion
	#endregion

	#region Callbacks.
	private void Awake()
	{
		// The first collider found is made a trigger.
		if(GetComponent<Collider>() != null)
			GetComponent<Collider>().isTrigger = true;

		boxCollider = GetComponent<BoxCollider>();
		
		// Show and InitOutLIne rely on the renderer arrays filled here.
		this.LoadRenderNodes();
		this.LoadLinkNodes();
	}

	private void Start()
	{
		this.CreateShadow();
		// Until CreatedShadow runs, shadowTransform is null and RaycastShadow returns early.
		InvokeRepeating("UpdateShadowInvoke", 0.0f, 0.1f);

		ragdoll = GetComponent<Ragdoll>();
	}
	
	private void OnDestroy()
	{
	}
	#endregion

	[HideInInspector] public Renderer[] renderNodes;
	[HideInInspector] public Renderer[] renderNodesAll;

	#region use node.

	#region Loader.
	private void LoadRenderNodes() 
	{
		// Skinned meshes go to renderNodes and plain MeshRenderers to weaponRenderNodes. Union
		// drops duplicates, so renderNodesAll holds each renderer once.
		renderNodes = GetComponentsInChildren<SkinnedMeshRenderer>();
		weaponRenderNodes = GetComponentsInChildren<MeshRenderer>();

		renderNodesAll = renderNodes.Union(weaponRenderNodes).ToArray();
	}
	
	private void LoadLinkNodes()
	{
		Transform rootNode = transform;
		string[] linkNames = System.Enum.GetNames(typeof(ClientGameDefine.LinkNode));
		int len = linkNames.Length;

		linkNodes = new Transform[len];
		// Starts at 1, so the first enum name is never looked up.
		for(int i = 1; i < len; ++i)
		{
			linkNodes[i] = ClientGameDefine.FindChildTransform(rootNode, linkNames[i]);
		}
	}
	#endregion

	#region OutLine

	List<GameObject> lstOutline = new List<GameObject>();

	public void InitOutLIne()
	{
		// A nonempty list means outlines already exist, so repeated calls add none until
		// DestroyOutLine clears the list.
		if(lstOutline.Count() > 0)
		{
			return;
		}

		if(renderNodesAll != null)
		{
			for(int i = 0; i < renderNodesAll.Length; i++)
			{
				Renderer renderer = renderNodesAll[i];

				// Each copy clones the renderer's whole object, children included. It is parented
				// under the source at identity so it overlaps exactly, then given the shared
				// silhouette material.
				GameObject outlineObj = GameObject.Instantiate(renderer.gameObject) as GameObject;

				outlineObj.transform.parent = renderer.gameObject.transform;
				outlineObj.transform.localPosition = Vector3.zero;
				outlineObj.transform.localRotation = Quaternion.identity;
				outlineObj.transform.localScale = Vector3.one;

				Renderer renderer2 = outlineObj.GetComponent<Renderer>();
				renderer2.material = ISingletonWithPrefab<ShaderManager>.Instance.silhouette;

				lstOutline.Add(outlineObj);
			}
		}
	}

	public void DestroyOutLine()
	{
		for(int i = 0; i < lstOutline.Count(); i++)
		{
			Destroy(lstOutline[i]);
		}
		lstOutline.Clear();
	}
	#endregion
	#endregion


	#region Shadow
	private Transform shadowTransform;
	private Vector3 shadowBaseScale = Vector3.one;
	
	public void ShowShadow(bool _show)
	{
		if (shadowTransform)
		{
			shadowTransform.gameObject.SetActive(_show);
		}
	}

	/// <summary>
	/// Load callback passed to DoLoadCoroutine. It keeps the loaded transform and its starting
	/// scale as the base for SettingShadow, then attaches the shadow under this model's parent.
	/// </summary>
	public bool CreatedShadow(UnityEngine.Object obj, string abName)
	{
		if(obj == null)
		{
			return false;
		}

		GameObject shadowObj;
		shadowObj = obj as GameObject;

		shadowTransform = shadowObj.transform;
		if (shadowTransform == null)
		{
			return false;
		}
		
		shadowBaseScale = shadowTransform.localScale;
		this.SettingShadow(transform.parent);
		
		return true;
	}

	public bool CreateShadow()
	{
		// Returning true only means the load was started. The shadow itself arrives later through
		// CreatedShadow.
		StartCoroutine(ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine("effect/common.abd", 
		                                                                                   "common_Fx_Shadow", 
		                                                                                   CreatedShadow, 
		                                                                                   SafeInstantiater.InstantiateType.Effect, 
		                                                                                   true, 
		                                                                                   ABLoadingType.COMMON_EFFECT));

		return true;
	}

	public void UpdateShadowInvoke()
	{
		// During the battlestand animation no raycast is done, and the shadow stays where it was
		// last placed.
		if(OwnerUnit != null)
		{
			if(OwnerUnit.CurrentAnimationName == "battlestand")
			{
				return;
			}
		}
		UpdateShadow();
	}
	
	public void UpdateShadow()
	{
		this.RaycastShadow();
	}
	
	public void RaycastShadow()
	{
		if (shadowTransform == null ||
		    transform.parent == null ||
		    OwnerUnit == null)
		{
			return;
		}

		RaycastHit hit = new RaycastHit();
		hit.distance = float.PositiveInfinity;
		
		// The ray starts one unit above the model's pivot, so ground slightly above the feet is
		// still hit. Only the Land layer is tested.
		Vector3 pos = this.transform.position; pos.y += 1;
		
		Ray ray = new Ray(pos, Vector3.down);

		int layerMask = 1 << UnityEngine.LayerMask.NameToLayer("Land");

		if(Physics.Raycast(ray, out hit, float.PositiveInfinity, layerMask))
		{
			this.shadowTransform.position = hit.point;

			// Within about 8 degrees of flat (dot above 0.99) the shadow is kept level; steeper
			// ground tilts it to match the hit normal.
			if(Vector3.Dot(hit.normal, Vector3.up) > 0.99f)
			{
				shadowTransform.rotation = Quaternion.identity;
			}
			else
			{
				shadowTransform.rotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
			}
		}
		else
		{
			// With no ground below, the shadow is moved to world (0, -100, 0) instead of being
			// deactivated.
			this.shadowTransform.position = Vector3.down * 100.0f;
			this.shadowTransform.rotation = Quaternion.identity;
		}
	}
	
	/// <summary>
	/// Passing true reparents the shadow under this model and keeps its world pose. Passing false
	/// reattaches it to the owner unit through SettingShadow. Both paths need a loaded shadow.
	/// </summary>
	public void StoreShadow(bool _store = true)
	{
		if(_store == true)
		{
			shadowTransform.SetParent(this.transform);
		}
		else if(OwnerUnit != null)
		{
			SettingShadow(OwnerUnit.transform);
		}
	}
	
	public void SettingShadow(Transform _parent)
	{
		shadowTransform.SetParent(_parent);
		shadowTransform.localPosition = Vector3.zero;
		shadowTransform.localRotation = Quaternion.identity;
		
		// Scale is divided by this model's local x scale. For example, a base scale of (2,2,2)
		// with a model x scale of 2 gives a shadow local scale of (1,1,1); shadowScale is fixed at
		// 1.
		Vector3 parentScale = this.transform.localScale;
		float shadowScale = 1;
		
		Vector3 sdScale = shadowBaseScale * shadowScale;
		this.shadowTransform.localScale = sdScale / parentScale.x;
	}
	#endregion

	private bool isShaking = false;
	private float shakingTime = 0.1f;
	#region State.
	bool isShow = true;

	public bool IsShow()
	{
		return isShow;
	}

	public void Show(bool _show)
	{
		// Toggles every body and weapon renderer and the shadow. isShow only records the last
		// request.
		foreach(Renderer r in renderNodes)
		{
			r.enabled = _show;
		}

		foreach(Renderer r in weaponRenderNodes)
		{
			r.enabled = _show;
		}
		if (shadowTransform)
		{
			shadowTransform.gameObject.SetActive(_show);
		}

		isShow = _show;
	}

	public bool IsOutOfCameraSight()
	{
		// The frustum is computed from Camera.main on every call.
		Plane[] planes = GeometryUtility.CalculateFrustumPlanes(Camera.main);
		
		if(boxCollider == null)
			return false;
		
		if(GeometryUtility.TestPlanesAABB(planes, boxCollider.bounds) == false)
		{
			return true;
		}
		
		return false;
	}
	#endregion
	#region Damage Effect
	public void DamageShake(float _shakeRate)
	{
		// Only one shake runs at a time; calls made during a shake are ignored.
		if (this.isShaking == false)
		{
			StartCoroutine(Shaking(_shakeRate));
		}
	}

	IEnumerator Shaking(float _shakeRate)
	{
		this.isShaking = true;
		
		// Translate is given transform.forward: a quarter of shakingTime forward, half back, then
		// a quarter forward. Each step is clamped so a leg moves exactly its share times
		// _shakeRate. With 0.1 and rate 2, that is 0.05, then 0.1 back, then 0.05.
		Vector3 cameraRight = this.transform.forward;
		float deltaTime = 0;
		float elapseTime = 0;
		
		while (elapseTime < this.shakingTime * 0.25f)
		{
			deltaTime = Mathf.Min(this.shakingTime * 0.25f, elapseTime + Time.deltaTime) - elapseTime;
			this.transform.Translate(cameraRight * deltaTime * _shakeRate);
			elapseTime += Time.deltaTime;
			
			yield return null;
		}
		
		elapseTime = 0;
		
		while (elapseTime < this.shakingTime * 0.5f)
		{
			deltaTime = Mathf.Min(this.shakingTime * 0.5f, elapseTime + Time.deltaTime) - elapseTime;
			this.transform.Translate(-cameraRight * deltaTime * _shakeRate);
			elapseTime += Time.deltaTime;
			
			yield return null;
		}
		
		elapseTime = 0;
		
		while (elapseTime < this.shakingTime * 0.25f)
		{
			deltaTime = Mathf.Min(this.shakingTime * 0.25f, elapseTime + Time.deltaTime) - elapseTime;
			this.transform.Translate(cameraRight * deltaTime * _shakeRate);
			elapseTime += Time.deltaTime;
			
			yield return null;
		}
		
		// Snapping the local position to zero also discards any other local offset the model had.
		this.transform.localPosition = Vector3.zero;
		
		this.isShaking = false;
	}
	#endregion

	#region Skill
	private GameObject skillInstance;
	public void SetSkill(GameObject _skill) {skillInstance = _skill;}
	public GameObject GetSkill() {return skillInstance;}
	public void OnSkillEnd()
	{
		// Renderer-based animation culling is restored before the skill is notified.
		GetComponent<Animation>().cullingType = AnimationCullingType.BasedOnRenderers;

		if (skillInstance != null)
		{
			skillInstance.SendMessage("OnSkillEnd");
		}
	}
	#endregion

	#region play
	private CameraAnimationSet cameraAniSet;
	private CameraAnimationController cameraAniController;

	public CameraAnimationController GetCameraAnimationController() {return cameraAniController;}
	#endregion

	#region AE.
	//호출되는 이벤트 함수 구현부 호출 시점 제어.
	private void AE_Skill_Start(int _effectIndex)
	{
		if(skillInstance)
		{
			skillInstance.SendMessage("OnCast", _effectIndex);
		}
	}

	private void AE_Skill_Shoot(int _effectIndex)
	{
		if (skillInstance)
		{
			skillInstance.SendMessage("OnShoot", _effectIndex);
		}
	}

	private void AE_Skill_FakeShoot(int _effectIndex)
	{
		if (skillInstance)
		{
			skillInstance.SendMessage("OnFakeShoot", _effectIndex);
		}
	}
	
	private void AE_Hit(int _effectIndex)
	{
		// In cinematic mode, hits go without the index to the nearest UnitCinematic among the
		// parents. Otherwise they go to the skill.
		if(StageManager.Mode == SceneMode.Cinematic)
		{
			UnitCinematic cinematic = gameObject.GetComponentInParent<UnitCinematic>();
			if(cinematic == null)
				return;

			cinematic.SendMessage("OnHit");
		}
		else if(skillInstance)
		{
			skillInstance.SendMessage("OnHit", _effectIndex);
		}
	}

	private void AE_AdditionalEffect(int _effectIndex)
	{
		if (transform.parent)
		{
			// DontRequireReceiver lets the event pass silently when nothing on the parent handles
			// PlayAdditionalEffect.
			transform.parent.SendMessage("PlayAdditionalEffect", _effectIndex, SendMessageOptions.DontRequireReceiver);
		}
	}

	private void AE_ChangeSpeed(float _speedRate)
	{
		// While no camera animation plays, the rate sets the global Time.timeScale times the
		// battle speed, so 0.5 at battle speed 2 gives 1.0. During a camera animation the rate
		// goes to the controller instead.
		if(cameraAniController == null || cameraAniController.IsPlay() == false)
		{
			Time.timeScale = _speedRate * BattleController.battleSpeed;
		}
		else
		{
			cameraAniController.SetSpeedRate(_speedRate);
			cameraAniController.UpdateSpeed();
		}
	}

	private void AE_CameraWork(int _index)
	{
		if(skillInstance)
		{
			skillInstance.SendMessage("OnCameraWork", _index);
		}
	}

	private void AE_CameraShaking(int _shakeID)
	{
		if (skillInstance)
		{
			skillInstance.SendMessage("OnCameraShaking", _shakeID);
		}
	}

	private void AE_HideTerrain()
	{
		if (skillInstance)
		{
			skillInstance.SendMessage("OnHideTerrain");
		}
	}

	private void AE_ShowTerrain()
	{
		if (skillInstance)
		{
			skillInstance.SendMessage("OnShowTerrain");
		}
	}

	private void AE_HideMapObject()
	{
		if (skillInstance)
		{
			skillInstance.SendMessage("OnHideMapObject");
		}
	}

	private void AE_ShowMapObject()
	{
		if (skillInstance)
		{
			skillInstance.SendMessage("OnShowMapObject");
		}
	}
	
	private void AE_AttackVoice(int _voiceIndex)
	{
		if(OwnerUnit != null)
		{
			OwnerUnit.PlayVoice(VoiceType.Attack_1, _voiceIndex);
		}
	}

	private void AE_Skill_1Voice(int _voiceIndex)
	{
		if(OwnerUnit != null)
		{
			OwnerUnit.PlayVoice(VoiceType.Skill_1, _voiceIndex);
		}
	}

	private void AE_Skill_2Voice(int _voiceIndex)
	{
		if(OwnerUnit != null)
		{
			OwnerUnit.PlayVoice(VoiceType.Skill_2, _voiceIndex);
		}
	}

	private void AE_SkillSound(int _soundIndex)
	{
		if(OwnerUnit != null)
		{
			OwnerUnit.PlaySkillSound(_soundIndex);
		}
	}
		
	private void AE_EtcVoice(int _voiceIndex)
	{
		if(OwnerUnit != null)
		{
			OwnerUnit.PlayVoice(VoiceType.Etc, _voiceIndex);

			//버프,버프, 이펙트 체크
			OwnerUnit.CheckMoveEffects();
		}
	}

	private void AE_CameraAnimation(int _index)
	{
		// Both components are looked up on first use, and the handler returns if either is
		// missing. _index selects an entry of cameraAnimationList.
		if(cameraAniSet == null)
		{
			cameraAniSet = GetComponent<CameraAnimationSet>();
			if(cameraAniSet == null)
				return;
		}

		if(cameraAniController == null)
		{
			cameraAniController = GetComponent<CameraAnimationController>();
			if(cameraAniController == null)
				return;
		}

		CameraAnimationSet.AnimationIinfo info = cameraAniSet.cameraAnimationList[_index];
		cameraAniController.PlayAniInfo(info);
	}

	private void AE_TeleportEffect(int _effectIndex)
	{
		// The index is checked against moveEffects before playing, and OwnerUnit must be set.
		if(OwnerUnit.moveEffects.Count > _effectIndex)
		{
			if(OwnerUnit.moveEffects[_effectIndex] != null)
				OwnerUnit.moveEffects[_effectIndex].Play(OwnerUnit, true, null, true);
		}
	}

	private void AE_HitEffect(int _effectIndex)
	{
		if(skillInstance)
		{
			skillInstance.SendMessage("OnHitEffect", _effectIndex);
		}
	}

	private void AE_HitMotion(int _effectIndex)
	{
		if(skillInstance)
		{
			skillInstance.SendMessage("OnHitMotion", _effectIndex);
		}
	}

	private void AE_HitDamage(int _effectIndex)
	{
		if(skillInstance)
		{
			skillInstance.SendMessage("OnHitDamage", _effectIndex);
		}
	}

	private void AE_StopCameraAnimation(int _index)
	{
		// These camera handlers call cameraAniController directly, so AE_CameraAnimation must
		// already have cached it.
		cameraAniController.Stop();

		if(skillInstance)
		{
			skillInstance.SendMessage("OnCameraWork", _index);
		}
	}

	private void AE_StartAfterImage(int _afterImageIndex)
	{
		if(skillInstance)
		{
			skillInstance.SendMessage("OnStartAfterImage", _afterImageIndex);
		}
	}

	private void AE_StopAfterImage()
	{
		if(skillInstance)
		{
			skillInstance.SendMessage("OnStopAfterImage");
		}
	}

	private void AE_PauseCameraAnimation(int _index)
	{
		cameraAniController.Pause();

		if(skillInstance)
		{
			skillInstance.SendMessage("OnCameraWork", _index);
		}
	}

	private void AE_RestartCameraAnimation()
	{
		cameraAniController.Restart();

		if(skillInstance)
		{
			skillInstance.SendMessage("OnStopCameraWork");
		}
	}

	private void AE_ShowTarget()
	{
		if(skillInstance)
		{
			skillInstance.SendMessage("OnShowTarget");
		}
	}

	private void AE_HideTarget()
	{
		if(skillInstance)
		{
			skillInstance.SendMessage("OnHideTarget");
		}
	}

	private void AE_StartMainActorEffect(int _index)
	{
		if(skillInstance)
		{
			skillInstance.SendMessage("OnStartMainActorEffect", _index);
		}
	}

	private void AE_StopMainActorEffect(int _index)
	{
		if(skillInstance)
		{
			skillInstance.SendMessage("OnStopMainActorEffect", _index);
		}
	}

	private void AE_CameraWorkOrthoTransform(int _index)
	{
		if(skillInstance)
		{
			skillInstance.SendMessage("OnCameraWorkOrthoTransform", _index);
		}
	}

	private void AE_CameraWorkOrthoSize(int _index)
	{
		if(skillInstance)
		{
			skillInstance.SendMessage("OnCameraWorkOrthoSize", _index);
		}
	}

	private void AE_ShowCaster()
	{
		if(skillInstance != null)
		{
			skillInstance.SendMessage("OnShowCaster");
		}
	}

	private void AE_HideCaster()
	{
		if(skillInstance != null)
		{
			skillInstance.SendMessage("OnHideCaster");
		}
	}

	private void AE_ShowOthers()
	{
		if(skillInstance != null)
		{
			skillInstance.SendMessage("OnShowOthers");
		}
	}

	private void AE_HideOthers()
	{
		if(skillInstance != null)
		{
			skillInstance.SendMessage("OnHideOthers");
		}
	}

	private void AE_Ragdoll()
	{
		if(ragdoll)
		{
			// Does nothing when Start found no Ragdoll component.
			ragdoll.ActiveRagdoll(true, new Vector3(-100f, 100f, 0f));
		}
	}

	private void AE_AlphaBlendRaise()
	{
		if (skillInstance != null)
		{
			skillInstance.SendMessage("OnAlphaBlendRaise");
		}
	}
	#region ShaderState (Hit color effect).

	/// <summary>
	/// The self variants apply or restore a shader state on the owner unit through ShaderManager.
	/// The target variants leave that to the skill object.
	/// </summary>
	private void AE_ApplyShaderStateSelf(GameObject prefab)
	{
		if(prefab != null)
		{
			OnApplyShaderStateSelf(prefab);
		}
	}
	
	private void AE_RestoreShaderStateSelf()
	{
		OnRestoreShaderStateSelf();
	}
	
	private void OnApplyShaderStateSelf(GameObject prefab)
	{
		ISingletonWithPrefab<ShaderManager>.Instance.AddState(prefab, OwnerUnit);
	}
	
	private void OnRestoreShaderStateSelf()
	{
		ISingletonWithPrefab<ShaderManager>.Instance.RestoreState(OwnerUnit, false);
	}
	
	private void AE_ApplyShaderStateTarget(GameObject prefab)
	{
		if(skillInstance != null)
		{
			skillInstance.SendMessage("OnApplyShaderStateTarget", prefab);
		}
	}
	
	private void AE_RestoreShaderStateTarget()
	{
		if(skillInstance != null)
		{
			skillInstance.SendMessage("OnRestoreShaderStateTarget");
		}
	}

	#endregion

	private void AE_MezStart()
	{
	}

	private void AE_LookAtAnimation(int _index)
	{
		if(skillInstance != null)
		{
			skillInstance.SendMessage("OnLookAtAnimation", _index);
		}
	}
	#endregion	//AE.
	#region Ragdoll
	/// <summary>
	/// Fetched in Start.
	/// </summary>
	[HideInInspector] public Ragdoll ragdoll;
	#endregion
	public string[] animationNames;
}
