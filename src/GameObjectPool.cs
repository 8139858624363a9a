/*
 * Keeps GameObjects by string key with a reference count per key. Add stores the object on the
 * first call for a key and only raises the count on later calls, ignoring the object passed then.
 * RemoveGameObject lowers the count and drops the entry once it reaches zero or below.
 * GetGameObject and GetReferenceCount return null or 0 for unknown keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectPool {
	Dictionary<string, GameObjectInfo> gameObjectInfoDictionary = new Dictionary<string, GameObjectInfo>();

	public GameObjectPool() {
	}

	public void Add(string key, GameObject obj) {
		if(gameObjectInfoDictionary.ContainsKey(key)) {
			GameObjectInfo go = gameObjectInfoDictionary[key];
			go.referenceCount++;
		} else {
			GameObjectInfo go = new GameObjectInfo();
			go.referenceCount = 1;
			go.gameObject = obj;
			gameObjectInfoDictionary.Add(key, go);
		}
	}

	public void IncreaseReferenceCount(string key) {
		if(gameObjectInfoDictionary.ContainsKey(key)) {
			GameObjectInfo go = gameObjectInfoDictionary[key];
			go.referenceCount++;
		}
	}

	public int GetReferenceCount(string key) {
		if(gameObjectInfoDictionary.ContainsKey(key)) {
			GameObjectInfo go = gameObjectInfoDictionary[key];
			return go.referenceCount;
		}
		return 0;
	}
	
	public GameObject GetGameObject(string key) {
		if(gameObjectInfoDictionary.ContainsKey(key)) {
			GameObjectInfo go = gameObjectInfoDictionary[key];
			return go.gameObject;
		}
		return null;
	}
	
	public void RemoveGameObject(string key) {
		if(gameObjectInfoDictionary.ContainsKey(key)) {

            GameObjectInfo go = gameObjectInfoDictionary[key];
			go.referenceCount--;

			// Only the dictionary entry is dropped; the GameObject itself is left untouched.
			if(go.referenceCount <= 0) {
				gameObjectInfoDictionary.Remove(key);
			}
		}
	}

	public void Clear()
	{
		gameObjectInfoDictionary.Clear();
	}

	public class GameObjectInfo {
		public int referenceCount;
		public GameObject gameObject;
	}
}
