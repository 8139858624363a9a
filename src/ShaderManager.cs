/*
 * Swaps shaders on characters and hands out pooled shader-effect objects as a singleton. Awake
 * creates a hidden intersection-plane instance and builds one ObjectCache per effect prefab. Each
 * public effect method takes an object from its cache, reads its ShaderState component, attaches
 * that state to the unit's shaderStateList and applies it to the unit's render nodes. Each frame,
 * Update drops entries in dicStateInfo whose GameObject is gone, then runs the per-state update
 * for each remaining entry. The shader quality setting maps to a global shader LOD cap and a pair
 * of bloom keywords.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ShaderManager : ISingletonWithPrefab<ShaderManager>
{
	public Shader characterShader					= null;
	
	public GameObject alphaBlendRaisePrefab			= null;
	public GameObject burnPrefab					= null;
	public GameObject damagePrefab					= null;
	public GameObject dissolvePrefab				= null;
	public GameObject dissolveDirPrefab				= null;
	public GameObject frozenPrefab					= null;
	public GameObject poisonPrefab					= null;
	public GameObject alphaBlendPrefab				= null;
	public GameObject mezPrefab						= null;
	
	public GameObject dissolveStoneDirPrefab		= null;
	
	public GameObject deadTypeElfPrefab				= null;
	public GameObject deadTypeDarkElfPrefab			= null;
	public GameObject deadTypeDemonPrefab			= null;
	public GameObject deadTypeGolemPrefab			= null;	
	
	/// <summary>
	/// Parallel to lstCache: InitCache pairs element i here with cache i there, so both lists must
	/// be filled in the same order. lstCache can later grow past this list through
	/// AddState(GameObject, UnitBase).
	/// </summary>
	private List<GameObject>	lstPrefabs			= new List<GameObject>();
	
	private ObjectCache			alphaBlendRaiseCache;
	private ObjectCache			burnCache;
	private ObjectCache			damageCache;
	private ObjectCache			dissolveCache;
	private ObjectCache			dissolveDirCache;
	private ObjectCache			frozenCache;
	private ObjectCache			poisonCache;
	private ObjectCache			alphaBlendCache;
	private ObjectCache			mezCache;
	
	private ObjectCache			dissolveStoneDirCache;
	
	private ObjectCache			deadTypeElfCache;
	private ObjectCache			deadTypeDarkElfCache;
	private ObjectCache			deadTypeDemonCache;
	private ObjectCache			deadTypeGolemCache;
	
	private List<ObjectCache>	lstCache			= new List<ObjectCache>();
    
    public Shader characterAlpha					= null;
    public Shader characterBloomClip				= null;
	
    public Shader cameraDepth						= null;
    public float appearSpeed						= 1f;
	
	public GameObject intersectionPlane				= null;
	[HideInInspector] public GameObject intersectionPlaneInstance = null;
	
	public Material silhouette						= null;
	/// <summary>
	/// Holds three slots by default; the shown code never reads them.
	/// </summary>
	public Material[] transitionDir					= new Material[3];
	
	[HideInInspector] public bool activeMainActorEffect = false;
	
	
	/// <summary>
	/// Single-pass effects: a unit shows at most one at a time, because AddState restores the
	/// existing single-pass states first. Each *Restore value marks an effect fading back to
	/// normal.
	/// </summary>
	public enum State
	{
		Normal,
		Dissolve,
		DissolveUp,
		DissolveUpRestore,
		Burn,
		BurnRestore,
		Poison,
		PoisonRestore,
		AlphaBlend,
		AlphaBlendRestore,
		DissolveStoneUp,
		DissolveStoneUpRestore,
	}
	
	/// <summary>
	/// Effects that can stack on top of the single-pass state; StateInfo keeps a list of these.
	/// </summary>
	public enum MultiPassState
	{
		None,
		Damage,
		Appear,
		Frozen,
		FrozenRestore,
		AlphaBlendRaise,
		Mez,
		MezRestore,
	}
	
	public enum ShaderQuality
	{
		HIGH,
		LOW,
	}
	
	
	[SerializeField]
	private ShaderQuality _shaderQuality = ShaderQuality.HIGH;
	/// <summary>
	/// The setter applies the new quality at once. A value set only through the serialized field is
	/// applied in Start.
	/// </summary>
	public ShaderQuality shaderQuality
	{
		get
		{
			return _shaderQuality;
		}
		set
		{
			_shaderQuality = value;
			UpdateShaderQuality();
		}
	}
	
	/// <summary>
	/// Collects skinned and plain mesh renderers under the object; Union drops any renderer found
	/// twice. Renderer.materials returns that renderer's own material instances, so shared
	/// materials are not changed.
	/// </summary>
	public void ChangeShader(GameObject _gameObject, Shader _shader, bool _includeWeapon = false)
	{
		if (_gameObject == null)
			return;

		Renderer[] skinnedMeshRenderers = _gameObject.GetComponentsInChildren<SkinnedMeshRenderer>();
		Renderer[] meshRenderers = _gameObject.GetComponentsInChildren<MeshRenderer>();
		skinnedMeshRenderers = skinnedMeshRenderers.Union(meshRenderers).ToArray();

		for (int i = 0; i < skinnedMeshRenderers.Length; ++i)
		{
			Renderer renderer = skinnedMeshRenderers[i];

			for (int j = 0; j < renderer.materials.Length; ++j)
			{
				Material material = renderer.materials[j];

				if (material == null || material.shader == null)
					continue;

				// This tests the root object's layer, not the renderer's. An object outside the
				// Player and Enemy layers therefore leaves every material unchanged.
				if (_gameObject.layer != LayerMask.NameToLayer("Player") && _gameObject.layer != LayerMask.NameToLayer("Enemy"))
					continue;

				// Renderers whose parent's name contains "Shadow" keep their shader.
				if (renderer.transform.parent != null && renderer.transform.parent.name.Contains("Shadow"))
					continue;

				material.shader = _shader;
			}
		}
	}
	
	/// <summary>
	/// HIGH sets the LOD cap to 300 and enables bloom; LOW sets it to 200 and disables bloom. Each
	/// case enables one keyword of the pair and disables the other, so only one of HDR_BLOOM_ON and
	/// HDR_BLOOM_OFF stays on.
	/// </summary>
	public void UpdateShaderQuality()
	{
		switch(_shaderQuality)
		{
			case ShaderQuality.HIGH:
				Shader.globalMaximumLOD = 300;
				Shader.EnableKeyword("HDR_BLOOM_ON");
				Shader.DisableKeyword("HDR_BLOOM_OFF");
				break;
			case ShaderQuality.LOW:
				Shader.globalMaximumLOD = 200;
				Shader.DisableKeyword("HDR_BLOOM_ON");
				Shader.EnableKeyword("HDR_BLOOM_OFF");
				break;
		}
	}
	
	void Awake()
	{
		// The plane is parented beside this manager, hidden from the hierarchy and kept across
		// scene loads. It starts inactive.
		intersectionPlaneInstance = SafeInstantiater.Instance.SafeInstantiate(intersectionPlane, SafeInstantiater.InstantiateType.None) as GameObject;
		intersectionPlaneInstance.transform.parent = transform.parent;
		intersectionPlaneInstance.SetActive(false);
		intersectionPlaneInstance.hideFlags = (HideFlags.DontSave | HideFlags.HideInHierarchy | HideFlags.NotEditable);
		DontDestroyOnLoad(intersectionPlaneInstance);

		// Must run before any effect method, because those methods read the caches it creates.
		InitCache();
	}
	
	void Start()
	{
		UpdateShaderQuality();
	}
	
	void Update()
	{
		// Destroyed units are pruned first, so UpdateProperties never handles an entry whose
		// GameObject is gone.
		UpdateDictionary();
		UpdateProperties();
	}
	
	public void Init()
	{
		
	}
	
	protected override void OnDestroy()
	{
	}
	
	/// <summary>
	/// Per-unit record, stored in dicStateInfo under the GameObject's instance ID. It holds one
	/// State and any number of multi-pass entries.
	/// </summary>
	public class StateInfo
	{
		public UnitBase ub;
		public GameObject go;
		public int instanceID;
		public float currTime = 0.0f;
		public State state;
		public List<Material> lstMaterial;
		public List<MultiPassStateInfo> lstMultiPassStateInfo;
		
		public StateInfo(UnitBase _ub, State _state)
		{
			ub = _ub;
			go = ub.gameObject;
            // Caching the ID lets UpdateDictionary remove the entry after the GameObject is
            // destroyed and go already compares equal to null.
            instanceID = go.GetInstanceID();
			state = _state;
		}
		
		~StateInfo()
		{
			lstMultiPassStateInfo = null;
			lstMaterial = null;
		}
		
		/// <summary>
		/// Returns the existing entry for _state, or creates and appends one, so this method keeps
		/// at most one entry per MultiPassState. The list is created on first use.
		/// </summary>
		public MultiPassStateInfo GetMultiPassStateInfo(MultiPassState _state)
		{
			if (lstMultiPassStateInfo == null)
				lstMultiPassStateInfo = new List<MultiPassStateInfo>();

			for (int i = 0; i < lstMultiPassStateInfo.Count; ++i)
			{
				if (lstMultiPassStateInfo[i].state == _state)
					return lstMultiPassStateInfo[i];
			}

			MultiPassStateInfo newMultiPassStateInfo = new MultiPassStateInfo(_state);
			lstMultiPassStateInfo.Add(newMultiPassStateInfo);

			return newMultiPassStateInfo;
		}

		/// <summary>
		/// RemoveAt shifts later entries down one slot, so a caller removing several indices must
		/// go from the highest to the lowest.
		/// </summary>
		public void RemoveMultiPassState(int i)
		{
			lstMultiPassStateInfo[i] = null;
			lstMultiPassStateInfo.RemoveAt(i);
		}
	}
	
	public class MultiPassStateInfo
	{
		public MultiPassState		state;
		public float				currTime = 0.0f;
		public List<Renderer>		lstRenderer;
		public List<Material>		lstMaterial;
		
		public MultiPassStateInfo(MultiPassState _state)
		{
			state = _state;
		}
		
		~MultiPassStateInfo()
		{
			lstRenderer = null;
			lstMaterial = null;
		}
	}
	
	private Dictionary<int, StateInfo> dicStateInfo = new Dictionary<int, StateInfo>();
	/// <summary>
	/// Scratch lists reused across frames; each is cleared before use to avoid a new allocation
	/// every frame.
	/// </summary>
	private List<int> lstRemoveState = new List<int>();
	
	private List<int> lstRemove = new List<int>();
	
	/// <summary>
	/// Returns null when the unit has no entry.
	/// </summary>
	private StateInfo GetStateInfo(UnitBase ub)
	{
		int instanceID = ub.gameObject.GetInstanceID();

		if (!dicStateInfo.ContainsKey(instanceID))
			return null;
		
		return dicStateInfo[instanceID];
	}
	
	/// <summary>
	/// Dictionary.Add throws if the unit already has an entry, so this works only for a unit with
	/// no current record.
	/// </summary>
	private StateInfo CreateState(UnitBase ub, State defaultState)
	{
		StateInfo stateInfo = new StateInfo(ub, defaultState);
		
		dicStateInfo.Add(ub.gameObject.GetInstanceID(), stateInfo);
		
		return stateInfo;
	}
	
	/// <summary>
	/// IDs are collected first and removed afterwards, because changing a Dictionary while
	/// enumerating its Values throws InvalidOperationException.
	/// </summary>
	private void UpdateDictionary()
	{
		if (dicStateInfo.Values.Count == 0)
			return;
		
		lstRemove.Clear();
		
		foreach (StateInfo stateInfo in dicStateInfo.Values)
		{
			// Unity's overloaded == reports a destroyed GameObject as null, which is why the
			// cached instanceID is used as the key.
			if (stateInfo.go == null)
				lstRemove.Add(stateInfo.instanceID);
		}
		
		for (int i = 0; i < lstRemove.Count; ++i)
			dicStateInfo.Remove(lstRemove[i]);
	}
	
	private void RemoveState(GameObject go)
	{
		if (dicStateInfo.ContainsKey(go.GetInstanceID()))
			dicStateInfo.Remove(go.GetInstanceID());
	}
	
	/// <summary>
	/// States not listed in the switch, such as Normal, Burn or Poison, get no per-frame work here.
	/// A multi-pass update that returns true marks its entry for removal after the scan.
	/// </summary>
	private void UpdateProperties()
	{
		if (dicStateInfo.Values.Count == 0)
			return;
		
		foreach (StateInfo stateInfo in dicStateInfo.Values)
		{
			switch (stateInfo.state)
			{
			case State.Dissolve:
				UpdateDissolve(stateInfo);
				break;
			case State.BurnRestore:
				UpdateBurnToNormal(stateInfo);
				break;
			case State.DissolveUp:
				UpdateDissolveUp(stateInfo);
				break;
			case State.DissolveStoneUp:
				UpdateDissolveStoneUp(stateInfo);
				break;
			case State.PoisonRestore:
				UpdatePoisonToNormal(stateInfo);
				break;
			}
			
			if (stateInfo.lstMultiPassStateInfo != null)
			{
				lstRemoveState.Clear();
				
				for (int j = 0; j < stateInfo.lstMultiPassStateInfo.Count; ++j)
				{
					MultiPassStateInfo multiPassStateInfo = stateInfo.lstMultiPassStateInfo[j];
					
					switch (multiPassStateInfo.state)
					{
					case MultiPassState.Damage:
						if (UpdateDamage(multiPassStateInfo))
							lstRemoveState.Add(j);
						break;
					case MultiPassState.Appear:
						if (UpdateAppear(multiPassStateInfo))
							lstRemoveState.Add(j);
						break;
					case MultiPassState.FrozenRestore:
						if (UpdateFrozenToNormal(multiPassStateInfo))
							lstRemoveState.Add(j);
						break;
					case MultiPassState.AlphaBlendRaise:
						if (UpdateAlphaBlendRaise(multiPassStateInfo))
							lstRemoveState.Add(j);
						break;
					}
				}
				
				// Indices were added in ascending order, so they are removed from the last one
				// down, which keeps the earlier ones pointing at the right slot.
				for (int j = lstRemoveState.Count - 1; j >= 0; --j)
					stateInfo.RemoveMultiPassState(lstRemoveState[j]);
			}
		}
	}
	
	private void UpdateDissolve(StateInfo si)
	{
	}
	
	private GameObject UpdateBurnToNormal(StateInfo si)
	{
		return null;
	}
	
	private bool UpdateDamage(MultiPassStateInfo si)
	{
		return false;
	}
	
	private bool UpdateAppear(MultiPassStateInfo si)
	{
		return false;
	}
	
	private bool UpdateFrozenToNormal(MultiPassStateInfo si)
	{
		return false;
	}
	
	private void UpdateDissolveUp(StateInfo si)
	{
	}
	
	public void DissolveStoneUp(UnitBase ub)
	{
	}
	
	private void UpdateDissolveStoneUp(StateInfo si)
	{
	}
	
	private GameObject UpdatePoisonToNormal(StateInfo si)
	{
		return null;
	}
	
	private bool UpdateAlphaBlendRaise(MultiPassStateInfo si)
	{
		return false;
	}
	
	/// <summary>
	/// Each cache gets 10 objects parented under this manager. For example, index 1 pairs
	/// burnPrefab with burnCache, because both lists add burn second.
	/// </summary>
	private void InitCache()
	{
		lstPrefabs.Add(alphaBlendRaisePrefab);
		lstPrefabs.Add(burnPrefab);
		lstPrefabs.Add(damagePrefab);
		lstPrefabs.Add(dissolvePrefab);
		lstPrefabs.Add(dissolveDirPrefab);
		lstPrefabs.Add(frozenPrefab);
		lstPrefabs.Add(poisonPrefab);
		lstPrefabs.Add(alphaBlendPrefab);
		lstPrefabs.Add(mezPrefab);
		lstPrefabs.Add(dissolveStoneDirPrefab);
		lstPrefabs.Add(deadTypeElfPrefab);
		lstPrefabs.Add(deadTypeDarkElfPrefab);
		lstPrefabs.Add(deadTypeDemonPrefab);
		lstPrefabs.Add(deadTypeGolemPrefab);

		alphaBlendRaiseCache = new ObjectCache();
		burnCache = new ObjectCache();
		damageCache = new ObjectCache();
		dissolveCache = new ObjectCache();
		dissolveDirCache = new ObjectCache();
		frozenCache = new ObjectCache();
		poisonCache = new ObjectCache();
		alphaBlendCache = new ObjectCache();
		mezCache = new ObjectCache();
		dissolveStoneDirCache = new ObjectCache();
		deadTypeElfCache = new ObjectCache();
		deadTypeDarkElfCache = new ObjectCache();
		deadTypeDemonCache = new ObjectCache();
		deadTypeGolemCache = new ObjectCache();

		lstCache.Add(alphaBlendRaiseCache);
		lstCache.Add(burnCache);
		lstCache.Add(damageCache);
		lstCache.Add(dissolveCache);
		lstCache.Add(dissolveDirCache);
		lstCache.Add(frozenCache);
		lstCache.Add(poisonCache);
		lstCache.Add(alphaBlendCache);
		lstCache.Add(mezCache);
		lstCache.Add(dissolveStoneDirCache);
		lstCache.Add(deadTypeElfCache);
		lstCache.Add(deadTypeDarkElfCache);
		lstCache.Add(deadTypeDemonCache);
		lstCache.Add(deadTypeGolemCache);

		for (int i = 0; i < lstCache.Count; ++i)
		{
			lstCache[i].m_Prefab = lstPrefabs[i];
			lstCache[i].m_CacheSize = 10;
			lstCache[i].m_ParentGroup = this.transform;
			lstCache[i].Initialize(SafeInstantiater.InstantiateType.None);
		}
	}
	
	/// <summary>
	/// Each effect method below passes its own dedicated cache to AddState(ObjectCache, UnitBase).
	/// </summary>
	public void Dissolve(UnitBase ub)
	{
		AddState(dissolveCache, ub);
	}

	public void DissolveDir(UnitBase ub)
	{
		AddState(dissolveDirCache, ub);
	}

	public void AlphaBlendRaise(UnitBase ub)
	{
		AddState(alphaBlendRaiseCache, ub);
	}
	
	public void AlphaBlend(UnitBase ub)
	{
		AddState(alphaBlendCache, ub);
	}
	
	public void Burn(UnitBase ub)
	{
		AddState(burnCache, ub);
	}
	
	public void Damage(UnitBase ub)
	{
		AddState(damageCache, ub);
	}
	
	public void Frozen(UnitBase ub)
	{
		AddState(frozenCache, ub);
	}
	
	public void Poison(UnitBase ub)
	{
		AddState(poisonCache, ub);
	}
	
	public void Mez(UnitBase ub)
	{
		AddState(mezCache, ub);
	}
	
	public void DissolveStoneDir(UnitBase ub)
	{
		AddState(dissolveStoneDirCache, ub);
	}
	
	public void DeadTypeElf(UnitBase ub)
	{
		AddState(deadTypeElfCache, ub);
	}
	
	public void DeadTypeDarkElf(UnitBase ub)
	{
		AddState(deadTypeDarkElfCache, ub);
	}

	public void DeadTypeDemon(UnitBase ub)
	{
		AddState(deadTypeDemonCache, ub);
	}
	
	public void DeadTypeGolem(UnitBase ub)
	{
		AddState(deadTypeGolemCache, ub);
	}

	/// <summary>
	/// Searches lstCache for a cache built from this prefab. If none exists, it creates one holding
	/// 2 objects and appends it, so a second call with the same prefab reuses that cache instead of
	/// building another.
	/// </summary>
	public void AddState(GameObject prefab, UnitBase ub)
	{
		bool exists = false;

		for (int i = 0; i < lstCache.Count; ++i)
		{
			if (lstCache[i].m_Prefab == prefab)
			{
				AddState(lstCache[i], ub);

				exists = true;

				break;
			}
		}

		if (!exists)
		{
			ObjectCache objectCache = new ObjectCache();
			objectCache.m_Prefab = prefab;
			objectCache.m_CacheSize = 2;
			objectCache.m_ParentGroup = this.transform;
			objectCache.Initialize(SafeInstantiater.InstantiateType.None);
			lstCache.Add(objectCache);
			
			AddState(objectCache, ub);
		}
	}

	/// <summary>
	/// An object without a ShaderState is turned off and nothing is added. For a single-pass state,
	/// every existing single-pass state on the unit is force-restored first. If the unit already
	/// holds the new State, the pooled object is turned off and the call ends.
	/// </summary>
	public void AddState(ObjectCache oc, UnitBase ub)
	{
		GameObject go = oc.GetNextObjectInCache(true);
        ShaderState state = go.GetComponent<ShaderState>();
		
		if (state == null)
		{
			go.SetActive(false);

			return;
		}

		if (!state.IsMultiPass())
		{
			RestoreSinglePassState(ub, true);

			ShaderManager.State newState = state.GetState();

			if (ub.shaderStateList.HasState(newState))
			{
				go.SetActive(false);

				return;
			}
		}

        ShaderStateList ssl = ub.shaderStateList;

		// Any Damage multi-pass state is dropped whenever a new state is added, whether
		// single-pass or multi-pass.
		if (ssl.HasState(ShaderManager.MultiPassState.Damage))
			ssl.RemoveShaderState(ShaderManager.MultiPassState.Damage);

		ssl.lstShaderState.Add(state);
		state.owner = ub;
		// Ownership is set before Apply, and Apply receives every render node of the unit's model.
		state.Apply(ub.model.renderNodesAll, ub.gameObject);
	}
	
	/// <summary>
	/// Walks from the end and restores each state with the given force flag. Each pass removes one
	/// entry, so a list of N states runs N times and ends empty.
	/// </summary>
	public void RestoreState(UnitBase ub, bool force = false)
	{
        ShaderStateList ssl = ub.shaderStateList;
		List<ShaderState> lstState = ssl.lstShaderState;
		
		for (int i = ssl.lstShaderState.Count - 1; i >= 0; --i)
		{
			ShaderState state = lstState[i];
			
			if (state != null)
				state.Restore(force);

			ssl.lstShaderState.Remove(state);
		}
	}
	
	/// <summary>
	/// Restores matching states but leaves them in lstShaderState; RestoreState is the method that
	/// also removes them.
	/// </summary>
	private void RestoreSinglePassState(UnitBase ub, bool force = false)
	{
		ShaderStateList ssl = ub.shaderStateList;

		for (int i = 0; i < ssl.lstShaderState.Count; ++i)
		{
			ShaderState state = ssl.lstShaderState[i];

			if (!state.IsMultiPass())
				state.Restore(force);
		}
	}

	private void RestoreMultiPassState(UnitBase ub, bool force = false)
	{
		ShaderStateList ssl = ub.shaderStateList;
		
		for (int i = 0; i < ssl.lstShaderState.Count; ++i)
		{
			ShaderState state = ssl.lstShaderState[i];
			
			if (state.IsMultiPass())
				state.Restore(force);
		}
	}
}
