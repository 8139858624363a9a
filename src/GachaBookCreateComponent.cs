/*
 * Loads a book prefab from an asset bundle each time this object is enabled, parents it here and
 * sets its book materials. SetBookData has to be called before the object is enabled, because the
 * load callback reads the stored flags and passes them to BookController to choose normal or
 * unique materials. Each enable and disable first destroys an earlier instance, which it finds by
 * name prefix.
 */
using UnityEngine;

public class GachaBookCreateComponent : MonoBehaviour {
	
	public string _bundleName = string.Empty;
	public string _assetName = string.Empty;

	public ABLoadingType				_abLoadingType			= ABLoadingType.Lobby;
	public SafeInstantiater.InstantiateType 	_instantiateType		= SafeInstantiater.InstantiateType.Effect;

	private bool[]						_bookUnique				= null;
	private bool						_mainBookUnique			= false;

	public void SetBookData(bool[] bookUnique, bool isMainBookUnique) {
		_bookUnique				= bookUnique;
		_mainBookUnique			= isMainBookUnique;
	}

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
				// InstanceCallBack renames the loaded object to _assetName so this prefix test
				// finds it. Only the first matching child is destroyed.
				if(child.name.StartsWith(_assetName)) {
					Destroy(child);
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// This is passed to DoLoadCoroutine as the load callback. obj is cast to GameObject, and the
	/// local transform is reset so the model sits at this object's origin on its layer. When
	/// _bookUnique is null, only the main book material is set.
	/// </summary>
	private bool InstanceCallBack(Object obj, string abName) {
		GameObject go		= obj as GameObject;
		
		go.name				= _assetName;
		go.transform.parent = this.transform;
		go.transform.localPosition	= Vector3.zero;
		go.transform.localScale		= Vector3.one;
		go.transform.localRotation	= Quaternion.identity;
		ClientGameDefine.Setlayer(go, this.gameObject.layer);

		BookController bookController = go.GetComponent<BookController>();
		if(bookController != null) {
			if(_bookUnique != null) {
				for( int i = 0 ; i < _bookUnique.Length ; i++) {
					bookController.SetMaterial(i, _bookUnique[i]);
				}
			}
			bookController.SetMainMaterial(_mainBookUnique);
		}
		return true;
	}
}
