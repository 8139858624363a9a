/*
 * Object pooling. Each ObjectCache owns the instances of one prefab, created inactive through
 * SafeInstantiater, and SpawnPool keeps the list of caches behind a static Instance. Spawn finds
 * or creates the cache for a prefab, takes an inactive instance, places it and starts it, by
 * replaying it as an effect or by activating it. Disable returns an instance by deactivating it.
 * Awake must run before the static calls, which return null without Instance, while Disable then
 * destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ObjectCache
{
	public GameObject m_Prefab;
	/// <summary>
	/// Set in Initialize; decides how GetNextObjectInCache and SpawnPool.Play start an instance.
	/// </summary>
	private SafeInstantiater.InstantiateType instanceType;
	private List<GameObject> m_Objects = new List<GameObject>();
	
	public int                  m_CacheSize;
	public Transform            m_ParentGroup;

	public ObjectCache() { }

	public SafeInstantiater.InstantiateType InstanceType
	{
		get { return instanceType; }
	}

	/// <summary>
	/// Creates m_CacheSize inactive instances and returns the last one created, or null when the
	/// size is zero or that last creation failed.
	/// </summary>
	public GameObject Initialize(SafeInstantiater.InstantiateType _instanceType = SafeInstantiater.InstantiateType.Effect)
	{
		instanceType = _instanceType;

		GameObject firstEntity = null;
		for ( int cnt = 0; cnt < this.m_CacheSize; cnt++ )
		{
			firstEntity = AddObject();
		}
		return firstEntity;
	}

	/// <summary>
	/// Reuses the first inactive instance and starts it only when _play is true. If all are active,
	/// a new instance is added and returned still inactive, whatever _play says, so the pool grows
	/// without limit.
	/// </summary>
	public GameObject GetNextObjectInCache(bool _play = true)
	{
		GameObject obj = null;
		// Check for inactive objects to reuse
		for ( int i = 0; i < m_Objects.Count; i++ )
		{
			if (!m_Objects[i].activeSelf)
			{
				obj = m_Objects[i];

				if (_play)
				{
					if (instanceType == SafeInstantiater.InstantiateType.Effect)
                        NsEffectManager.RunReplayEffect(obj, true);
					else
						obj.SetActive( true );
				}

				break;
			}
		}

		// If we get here, there are no more objects to reuse in the cache...
		if ( obj == null )
		{
            obj = AddObject();
		}

		return obj;
	}

	private GameObject AddObject()
	{
        // Returns null without a report when no SafeInstantiater exists. A missing prefab or a
        // failed instantiation is reported to Bugsnag and also yields null.
        if ( ISingletonDontDestroy<SafeInstantiater>.Instance == null )
        {
            return null;
        }

		if ( this.m_Prefab == null )
		{
			Bugsnag.Notify( new System.InvalidOperationException( string.Format( "{0} : {1}", "Dev Error Test", "m_Prefab == null" ) ) );

			return null;
		}

		GameObject obj = null;
		obj = ISingletonDontDestroy<SafeInstantiater>.Instance.SafeInstantiate( this.m_Prefab, instanceType) as GameObject;

		if ( obj == null )
		{
			Bugsnag.Notify( new System.InvalidOperationException( string.Format( "{0} : {1}", "Dev Error Test", "obj == null_prefabName : " + m_Prefab.name ) ) );

			return null;
		}

		obj.SetActive( false );
        // The suffix is the list count before adding, so the fourth instance gets _3.
        obj.name = obj.name + "_" + m_Objects.Count;
		if ( m_ParentGroup != null )
			obj.transform.parent = m_ParentGroup;
		m_Objects.Add( obj );

		return obj;
	}
	
	public void DestroyCache()
	{
		for ( int cnt = 0; cnt < m_Objects.Count; cnt++ )
		{
			UnityEngine.MonoBehaviour.Destroy(m_Objects[cnt]);
		}
		m_Objects.Clear();
	}
}

public class SpawnPool : MonoBehaviour
{
	public static SpawnPool Instance;
	
	public List<ObjectCache>    m_Caches = new List<ObjectCache>();

	Dictionary<GameObject, bool> m_ActiveCachedObjects;
	
	/// <summary>
	/// Each configured cache without a parent gets a group object named after its prefab under the
	/// pool. The summed cache sizes only presize the active-object map.
	/// </summary>
	private void Awake()
	{
		Instance = this;

		int nTotalCache = 0;
		for ( int cnt = 0; cnt < this.m_Caches.Count; cnt++ )
		{
			if ( this.m_Caches[cnt].m_ParentGroup == null )
			{
				GameObject groupObject = new GameObject( this.m_Caches[cnt].m_Prefab.name + "_Group" );
                groupObject.transform.parent = Instance.transform;
				this.m_Caches[cnt].m_ParentGroup = groupObject.transform;
			}
        
			this.m_Caches[cnt].Initialize(SafeInstantiater.InstantiateType.Effect);
            nTotalCache += this.m_Caches[cnt].m_CacheSize;
		}

        m_ActiveCachedObjects = new Dictionary<GameObject, bool>(nTotalCache);
	}
	
	/// <summary>
	/// Destroys every pooled instance and clears Instance. After this the static calls return null
	/// and Disable destroys objects directly.
	/// </summary>
	public void Destroy()
	{
		for ( int cnt = 0; cnt < this.m_Caches.Count; cnt++ )
		{
			this.m_Caches[cnt].DestroyCache();
		}
		m_Caches.Clear();
        m_ActiveCachedObjects.Clear();

        Instance = null;
	}

	/// <summary>
	/// Returns the cache for prefab, creating one when none matches; if several match, the last one
	/// wins. position, rotation and parent are used only for a new cache, to place its last created
	/// instance and to group it.
	/// </summary>
	public static ObjectCache InstantiatePrefab( GameObject prefab, Vector3 position, Quaternion rotation, int cacheSize  = 1, Transform parent = null )
	{
		if ( Instance == null || prefab == null ) return null;
		
		ObjectCache foundCache = null;
		for ( int cnt = 0; cnt < Instance.m_Caches.Count; cnt++ )
		{
			if ( Instance.m_Caches[cnt].m_Prefab == prefab )
			{
				foundCache = Instance.m_Caches[cnt];
			}
		}
		
		if ( foundCache == null ) // haven't found the cache that store this object
		{
			if ( parent == null )
			{
				parent = new GameObject(prefab.name + "_Group") {
					transform = {parent = Instance.transform}
				}.transform;
			}
			
			foundCache = new ObjectCache();
			foundCache.m_Prefab = prefab;
			foundCache.m_CacheSize = cacheSize;
			foundCache.m_ParentGroup = parent;
            GameObject newObject = foundCache.Initialize(SafeInstantiater.InstantiateType.Effect);
            newObject.transform.position = position;
            newObject.transform.rotation = rotation;

			Instance.m_Caches.Add( foundCache );
		}
		
		return foundCache;
	}

    /// <summary>
    /// Always makes a new one-instance cache, even when prefab is already pooled. It registers the
    /// cache with the pool and returns its instance inactive.
    /// </summary>
    public static GameObject InstantiatePrefabNoCache( GameObject prefab, Transform parent )
    {
        if ( Instance == null || prefab == null )
            return null;

        ObjectCache foundCache = null;
        foundCache = new ObjectCache();
        foundCache.m_Prefab = prefab;
        foundCache.m_CacheSize = 1;
        foundCache.m_ParentGroup = parent;
        GameObject newObject = foundCache.Initialize(SafeInstantiater.InstantiateType.Effect);

        Instance.m_Caches.Add(foundCache);

        return newObject;
    }
	
	public static GameObject Spawn( GameObject prefab, Vector3 position, Quaternion rotation, Transform parent = null )
	{
		if ( Instance == null ) return null;
		
		ObjectCache cache = InstantiatePrefab( prefab, position, rotation, 1, parent );
		
		if (cache == null)
			return null;

		// The instance is taken without starting it, so it is moved first and then started at its
		// new place.
		GameObject obj = cache.GetNextObjectInCache(false);
		obj.transform.position = position;
		obj.transform.rotation = rotation;

		Play(cache, obj);

        // Records the instance as active. Entries are flipped to false only by Disable and removed
        // only by Destroy.
        Instance.m_ActiveCachedObjects[obj] = true;
		
		return obj;
	}

	public static void Play( ObjectCache _cache, GameObject _obj )
	{
		if ( _cache.InstanceType == SafeInstantiater.InstantiateType.Effect )
			NsEffectManager.RunReplayEffect( _obj, true );
		else 
			_obj.SetActive( true );
	}

	/// <summary>
	/// With a pool, the object is deactivated either way and, if tracked, marked inactive; without
	/// a pool it is destroyed.
	/// </summary>
	public static void Disable( GameObject obj )
	{
		if (Instance)
		{
			if (Instance.m_ActiveCachedObjects.ContainsKey(obj))
			{
				obj.SetActive(false);
				Instance.m_ActiveCachedObjects[obj] = false;
			}
			else
            {
                obj.SetActive(false);
            }
		}
		else
		{
			Destroy( obj );
		}
	}
}
