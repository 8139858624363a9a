// Stand-in for NGUI: NGUITools (object helpers: activate, destroy, add a child from a prefab, find a
// component in the parents, random numbers, the UI sound volume) and NGUIText.StripSymbols (drops
// the [bbcode] colour and style symbols from a text).
using System.Text;
using UnityEngine;

public static class NGUITools
{
	static float mSoundVolume = 1f;

	/// <summary>Volume of the interface sounds, 0..1.</summary>
	public static float soundVolume
	{
		get { return mSoundVolume; }
		set { mSoundVolume = Mathf.Clamp01(value); }
	}

	/// <summary>A random integer from min to max, both included.</summary>
	public static int RandomRange(int min, int max)
	{
		if (min >= max) return min;
		return Random.Range(min, max + 1);
	}

	public static void SetActive(GameObject go, bool state)
	{
		if (go != null) go.SetActive(state);
	}

	/// <summary>
	/// Destroys the object at the end of the frame; a GameObject leaves its parent at once, so the
	/// parent's layout no longer counts it.
	/// </summary>
	public static void Destroy(Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		Object.Destroy(obj);
	}

	/// <summary>
	/// A copy of the prefab (a new empty object when prefab is null) under parent, at the parent's
	/// origin with unit scale, on the parent's layer.
	/// </summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject();
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>The first T on go or one of its parents.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}

public static class NGUIText
{
	/// <summary>
	/// The text without its symbols: [rrggbb], [rrggbbaa], [aa], [-], [b] [i] [u] [s] [c] [sub]
	/// [sup] and their closing forms, [url=...] and [/url]. Other bracketed text stays.
	/// </summary>
	public static string StripSymbols(string text)
	{
		if (string.IsNullOrEmpty(text)) return text;
		StringBuilder sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] == '[')
			{
				int end = text.IndexOf(']', i + 1);
				if (end > i && IsSymbol(text.Substring(i + 1, end - i - 1)))
				{
					i = end;
					continue;
				}
			}
			sb.Append(text[i]);
		}
		return sb.ToString();
	}

	static bool IsSymbol(string s)
	{
		switch (s)
		{
			case "-": case "b": case "/b": case "i": case "/i": case "u": case "/u": case "s": case "/s":
			case "c": case "/c": case "sub": case "/sub": case "sup": case "/sup": case "/url":
				return true;
		}
		if (s.StartsWith("url=")) return true;
		if (s.Length != 2 && s.Length != 6 && s.Length != 8) return false;
		foreach (char c in s)
			if (!System.Uri.IsHexDigit(c)) return false;
		return true;
	}
}
