// Stand-in for iTween's path component (iTweenPath): a named list of points placed on an object;
// GetPath returns the points of the enabled path with that name (names compared without case).
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	static readonly Dictionary<string, iTweenPath> paths = new Dictionary<string, iTweenPath>();

	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	void OnEnable()
	{
		if (!string.IsNullOrEmpty(pathName)) paths[pathName.ToLowerInvariant()] = this;
	}

	void OnDisable()
	{
		iTweenPath registered;
		if (!string.IsNullOrEmpty(pathName) && paths.TryGetValue(pathName.ToLowerInvariant(), out registered) && registered == this)
		{
			paths.Remove(pathName.ToLowerInvariant());
		}
	}

	/// <summary>The points of the named path, or null (logged) when there is none.</summary>
	public static Vector3[] GetPath(string requestedName)
	{
		iTweenPath path;
		if (requestedName != null && paths.TryGetValue(requestedName.ToLowerInvariant(), out path) && path != null)
		{
			return path.nodes.ToArray();
		}
		Debug.LogWarning("iTweenPath: no path named '" + requestedName + "'");
		return null;
	}
}
