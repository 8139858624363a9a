using UnityEngine;

/// <summary>
/// World map page: chapter nodes on a map. When a node is chosen the page plays a cloud effect
/// over the map while the camera zooms to the chapter.
/// </summary>
public class WorldMapPage : RevertiblePage
{
	public GameObject cloudEffect;

	/// <summary>
	/// Restarts the effect from its beginning, even when it is still showing from a last click.
	/// </summary>
	public void PlayCloudEffect()
	{
		if (cloudEffect == null)
			return;

		cloudEffect.SetActive(false);
		cloudEffect.SetActive(true);
	}
}
