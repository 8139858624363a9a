/*
 * Runs LobbyInit on the linked StorePageManager in Awake, then removes only this loader component.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StorePageLoader : MonoBehaviour
{
	public StorePageManager S_Instance;

	private void Awake()
	{
		this.S_Instance.LobbyInit();
		UnityEngine.Object.Destroy(this);
	}
}
