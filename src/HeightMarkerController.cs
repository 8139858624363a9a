using UnityEngine;

public class HeightMarkerController : MonoBehaviour {
	
	public GameObject _defaultMarker = null;
	public GameObject _upMarker = null;
	
	// Use this for initialization
	void Awake () {
		if(_defaultMarker != null)
		{
			_defaultMarker.SetActive(true);
		}

		if(_upMarker != null)
		{
			_upMarker.SetActive(false);
		}
	}

	/// <summary>
	/// UP shows the up marker; every other flag shows the default one that Awake shows.
	/// </summary>
	public void SetHeightMarker(BattleCoreDll.PublicCore_HeightCheckFlag heightCheckFlag)
	{
		switch(heightCheckFlag)
		{
		case BattleCoreDll.PublicCore_HeightCheckFlag.UP:
			{
				if(_defaultMarker != null)
				{
					_defaultMarker.SetActive(false);
				}
				if(_upMarker != null)
				{
					_upMarker.SetActive(true);
				}

			}break;
		default:
			{
				if(_defaultMarker != null)
				{
					_defaultMarker.SetActive(true);
				}
				if(_upMarker != null)
				{
					_upMarker.SetActive(false);
				}
				
			}break;
		}

	}
}
