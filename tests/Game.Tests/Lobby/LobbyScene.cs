using System;
using System.IO;
using UnityEngine;

// What the lobby tests take from the scene and the data folder: the data/ folder, and the pages that
// the Lobby scene would hold under its UI_Page root.
public static class LobbyScene
{
	public static string DataDir()
	{
		for (DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
		{
			string data = Path.Combine(d.FullName, "data");
			if (Directory.Exists(Path.Combine(data, "tdb")) && Directory.Exists(Path.Combine(data, "AssetBundle")))
				return data;
		}
		throw new DirectoryNotFoundException("data/ not found above " + AppDomain.CurrentDomain.BaseDirectory);
	}

	/// <summary>A page under the scene's UI_Page root, inactive until the game opens it.</summary>
	public static T Page<T>(string name, bool active) where T : Component
	{
		GameObject root = GameObject.Find("UI_Page") ?? new GameObject("UI_Page");
		GameObject page = new GameObject(name);
		page.SetActive(false);
		page.transform.parent = root.transform;
		T component = page.AddComponent<T>();
		page.SetActive(active);
		return component;
	}
}
