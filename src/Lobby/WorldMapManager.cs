using UnityEngine;

/// <summary>
/// The world map's leader hero: the model that stands on the stage the player is up to and faces
/// the next one. isCameraWorkPlay is set while a chapter node zooms the map camera, so no other
/// node starts its own zoom meanwhile.
/// </summary>
public class WorldMapManager : ISingletonDontDestroy<WorldMapManager>
{
	public static bool isCameraWorkPlay = false;

	public GameObject leaderHero;

	protected override void OnDestroy()
	{
		isCameraWorkPlay = false;
	}

	/// <summary>
	/// Puts the hero on a stage node's position (local to the chapter map); with a waypoint it
	/// turns to face it, without one it keeps its facing.
	/// </summary>
	public void SetLeaderHeroPosition(Vector3 _localPosition, Transform _battleWaypoint)
	{
		if (leaderHero == null)
			return;

		leaderHero.transform.localPosition = _localPosition;

		if (_battleWaypoint != null)
		{
			Vector3 target = _battleWaypoint.position;
			target.y = leaderHero.transform.position.y;
			leaderHero.transform.LookAt(target);
		}
	}

	public void ShowLeaderHero(bool _show)
	{
		if (leaderHero == null)
			return;

		leaderHero.SetActive(_show);
	}
}
