/*
 * Marks a lobby spawn point with its speech object and its animation names.
 */
using UnityEngine;

public class SpawnPointInLobby : MonoBehaviour
{
	public GameObject speechObj;

	public string defaultAnimation;

	public string socialAnimation;

	private void Start()
	{
	}
}
