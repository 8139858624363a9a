/*
 * Sets public flags when certain stages are cleared: stage 3 sets missionOpenFlag, and stage 6
 * sets missionExpFlag. Nothing here clears either flag.
 */
using UnityEngine;

/// <summary>
/// AdventurerMissionManager
/// </summary>
public class AdventurerMissionManager : ISingletonDontDestroy<AdventurerMissionManager>
{
	public bool missionOpenFlag;
	public bool missionExpFlag;

	public void OnClearStage(int stageID)
	{
		if (stageID == 3)
		{
			missionOpenFlag = true;
		}
		else if (stageID == 6)
		{
			missionExpFlag = true;
		}
	}

	/// <summary>
	/// OnDestroy
	/// </summary>
	protected override void OnDestroy()
	{
	}
}
