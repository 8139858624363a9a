using UnityEngine;

/// <summary>
/// One stage circle on a chapter of the world map. stageID is the stage's number in its chapter
/// (set on the map); stageUniqueID is the stage table row for the difficulty now shown, so it
/// changes with ChangeDifficulty. Clicking a playable stage opens the stage info popup.
/// </summary>
public class StageNode : MonoBehaviour
{
	public int stageID;
	public int stageUniqueID;

	private GameObject stageInfoPopup;

	void Awake()
	{
		stageInfoPopup = UIPageManager.GetPage("StageInfoPopup", "UI_Popup");
		stageUniqueID = ClientTableDataBaseDefine.Stage.GetStageUniqueID(StageManager.Chapter, stageID, StageManager.Difficulty);
	}

	public void ChangeDifficulty(StageDifficult _difficulty)
	{
		stageUniqueID = ClientTableDataBaseDefine.Stage.GetStageUniqueID(StageManager.Chapter, stageID, _difficulty);
	}

	public void OnClick()
	{
		if (StageManager.IsPlayableStage(StageManager.Difficulty, stageUniqueID))
		{
			StageManager.StageUniqueID = stageUniqueID;

			if (stageInfoPopup != null)
				stageInfoPopup.SetActive(true);
		}
		else
		{
			Main.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_NotEnterableYet"));
		}
	}
}
