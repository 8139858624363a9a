using UnityEngine;

/// <summary>
/// Target for animation events. It plays a UI sound from an asset bundle, with the bundle set in
/// the inspector.
/// </summary>
public class AnimationEventComponent : MonoBehaviour
{
	// 배틀셋부터 쓰려면 로딩하자마자 불러지지 않을수도 있으니 프리셋으로
	public string _bundleName = string.Empty;
	/// <summary>
	/// The name says load, but it plays the named asset once as a UI sound on this object.
	/// </summary>
	private void LoadSoundBundle( string assetName )
	{
		ISingletonWithPrefab<SoundManager>.Instance.PlayOneShotByAB( _bundleName, assetName, SoundManager.SoundType.UI, gameObject);
	}
}
