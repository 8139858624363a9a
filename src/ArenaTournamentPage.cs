/*
 * Revertible page whose OnEnable only runs the base behavior.
 */
using UnityEngine;

public class ArenaTournamentPage : RevertiblePage
{
	protected override void OnEnable()
	{
		base.OnEnable();
	}
}
