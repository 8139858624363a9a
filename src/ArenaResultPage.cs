/*
 * Revertible page with empty Start and Update methods, so it adds no behavior.
 */
using UnityEngine;

public class ArenaResultPage : RevertiblePage
{
	void Start()
	{
	}

	void Update()
	{
	}
}
