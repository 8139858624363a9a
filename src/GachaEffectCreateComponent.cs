/*
 * Loads an effect prefab from an asset bundle whenever this object is enabled. It attaches the
 * prefab under this transform with identity local placement and this object's layer. Disabling
 * removes it. The flow matches GachaBookCreateComponent but sets no materials.
 */
using UnityEngine;

public class GachaEffectCreateComponent : MonoBehaviour {
	
	public string _bundleName = string.Empty;
	public string _assetName = string.Empty;

	public ABLoadingType				_abLoadingType			= ABLoadingType.Lobby;
	public SafeInstantiater.InstantiateType 	_instantiateType		= SafeInstantiater.InstantiateType.Effect;

	void OnEnable() {		
		ClearObject();

		StartCoroutine( ISingletonDontDestroy<AssetBundleManager>.Instance.DoLoadCoroutine( _bundleName, _assetName, new ABFunction( InstanceCallBack ), _instantiateType, true, _abLoadingType ) ); 
	}
	
	void OnDisable() {		
		ClearObject();
	}
	
	private void ClearObject() {
		if(transform.childCount > 0 ) {
			for(int i = 0 ; i < transform.childCount ; i++ ) {
				GameObject child = transform.GetChild(i).gameObject;
				// The loaded instance is renamed to _assetName in InstanceCallBack, so it matches
				// here. Only the first match is destroyed.
				if(child.name.StartsWith(_assetName)) {
					Destroy(child);
					break;
				}
			}
		}
	}
	
	private bool InstanceCallBack(Object obj, string abName) {
		GameObject go		= obj as GameObject;
		
		go.name				= _assetName;
		go.transform.parent = this.transform;
		go.transform.localPosition	= Vector3.zero;
		go.transform.localScale		= Vector3.one;
		go.transform.localRotation	= Quaternion.identity;

		ClientGameDefine.Setlayer(go, this.gameObject.layer);
		return true;
	}
}
