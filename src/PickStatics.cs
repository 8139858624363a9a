/*
 * Per-hero pick counter with win and loss tallies, all starting at 0.
 */
using UnityEngine;

public class PickStatics
{
	public int heroID;
	public int pickCount = 0;
	public int win = 0;
	public int lose = 0;

}
