/*
 * While this object is enabled, background music is muted and one sound from an asset bundle
 * plays. On disable, the volume saved at enable is restored. Both handlers return early when the
 * SoundManager instance is null.
 */
using UnityEngine;

public class GachaSoundCreateComponent : MonoBehaviour {

	public string 	_bundleName 						= string.Empty;
	public string 	_assetName 							= string.Empty;

	private float	_currentBGMVolume					= 0;

	void OnEnable() {
		if(ISingletonWithPrefab<SoundManager>.Instance == null)	return;
		
		_currentBGMVolume = ISingletonWithPrefab<SoundManager>.Instance.GetBGMVolume();
		
		ISingletonWithPrefab<SoundManager>.Instance.SetBGMVolume(0);
		
		ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB(
			_bundleName 
			, _assetName 
			, SoundManager.SoundType.UI 
			, this.gameObject);
	}
	
	void OnDisable() {
		if(ISingletonWithPrefab<SoundManager>.Instance == null)	return;
		
		ISingletonWithPrefab<SoundManager>.Instance.SetBGMVolume(_currentBGMVolume);
	}

}
