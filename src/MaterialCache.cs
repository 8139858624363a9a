/*
 * Pools copies of one prefab material, each paired with an in-use flag; free copies are reused
 * before new ones are made, and Active frees or reclaims one by instance ID.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MaterialCache {

	public Material m_Prefab;

	public int m_CacheSize;

	List<KeyVal<bool,Material>> m_Objects = new List<KeyVal<bool,Material>>();

	public MaterialCache () {

	}

	public Material Initialize () {
		Material material = null;

		for(int i = 0 ; i < m_CacheSize; ++i){
			material = AddObject(false);
		}
		// Returns only the last copy made, or null when m_CacheSize is zero or less.
		return material;
	}


	public Material GetNextObjectInCache () {
		
		Material result = null;

		for (int i = 0; i < m_Objects.Count; ++i) {
			if (m_Objects [i].active==false) {
				result = m_Objects [i].Value;
				m_Objects [i].active = true;
				break;
			}
		}
		// No free entry was found, so the pool grows by one copy already marked in use.
		if (result == null) {
			result = AddObject (true);
		}
		return result;
	}	

	Material AddObject ( bool active ) {
		Material newItemObject = new Material(m_Prefab);
		KeyVal<bool,Material> keyVal = new KeyVal<bool,Material>(active, newItemObject);
		// The suffix is the index the entry is about to take, so the third copy ends in _2.
		newItemObject.name=newItemObject.name+"_"+m_Objects.Count;
		m_Objects.Add (keyVal);
		return keyVal.Value;
	}

	public void DestroyCache () {
		// Destroy All objects, and reset pool variables :
		for (int i = 0; i < m_Objects.Count; ++i) {
			MonoBehaviour.Destroy(m_Objects[i].Value);
		}
		m_Objects.Clear ();
	}

	public void Active( Material m , bool active ) {
		for(int i = 0 ; i < m_Objects.Count; i++){
			// A material not held in this pool changes nothing.
			if (m_Objects [i].Value.GetInstanceID () == m.GetInstanceID ()) {
				m_Objects [i].active = active;
				break;
			}
		}
	}
}
