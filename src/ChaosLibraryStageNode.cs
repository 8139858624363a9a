/*
 * One stage button on the chaos library map. Set records the stage and chapter, reads the stage
 * number, and shows exactly one of three states: cleared takes priority over current, and locked
 * is the fallback. OnClick then ignores locked stages, warns on cleared ones, and opens the shared
 * info popup for the current one.
 */
using UnityEngine;
using System;

public class ChaosLibraryStageNode : MonoBehaviour
{
	private enum StageState
	{
		Progress,
		Lock,
		Clear
	};

	public UILabel		stageLabel;
	public GameObject	progressState;
	public GameObject	lockState;
	public GameObject	clearState;

	private ChaosLibraryStageInfoPopup	stageInfoPopup;
	private StageState	stageState;
	private int			parentChapter;
	private int			stageUniqueID;
	private int			stageID;


	public void Set(int _stageUniqueID, int _chapter, ChaosLibraryStageInfoPopup _stageInfoPopup)
	{
		parentChapter = _chapter;
		stageUniqueID = _stageUniqueID;
		stageID = ClientTableDataBaseDefine.Stage.GetIntColumn(stageUniqueID, FieldStageInfo.FIELD.NUMBER);
		stageInfoPopup = _stageInfoPopup;

		// ui setting
		if (progressState == null || lockState == null || clearState == null)
		{
			// Missing state objects leave the label and stageState unchanged.
			return;
		}

		progressState.SetActive(false);
		lockState.SetActive(false);
		clearState.SetActive(false);

		stageLabel.text = stageID.ToString();
		
		// 보여줄 state 선택
		if (StageManager.IsClearedStage(stageUniqueID, TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE.CHAOS_LIBRARY) == true)
		{
			stageState = StageState.Clear;
			clearState.SetActive(true);
		}
		else if (IsCurrentStage() == true)
		{
			stageState = StageState.Progress;
			progressState.SetActive(true);
		}
		else
		{
			stageState = StageState.Lock;
			lockState.SetActive(true);
		}
	}

	private bool IsCurrentStage()
	{
		// The next stage is one past the last cleared in this chapter, or stage 1 if nothing is
		// cleared or the last clear lies in another chapter; after stage 20 no stage is current. A
		// last cleared stage of 7 makes stage 8 current.
		int lastClearedStageUniqueID = ClientTableDataBaseDefine.Stage.GetLastClearedStageUniqueID(TypeSTAGESTAGEINFOMODE.STAGE_STAGE_INFO_MODE.CHAOS_LIBRARY, parentChapter);
		int nextStageID = 0;
		if (lastClearedStageUniqueID != 0)
		{
			nextStageID = ClientTableDataBaseDefine.Stage.GetIntColumn(lastClearedStageUniqueID, FieldStageInfo.FIELD.NUMBER);
			int clearedChapter = ClientTableDataBaseDefine.Stage.GetIntColumn(lastClearedStageUniqueID, FieldStageInfo.FIELD.CHAPTER);
			if (parentChapter == clearedChapter)
			{
				nextStageID = ClientTableDataBaseDefine.Stage.GetIntColumn(lastClearedStageUniqueID, FieldStageInfo.FIELD.NUMBER);
				if (nextStageID == 20)
				{
					return false;
				}
				nextStageID++;
			}
			else
			{
				nextStageID = 1;
			}
		}
		else
		{
			// 클리어한 스테이지가 없으면 첫번째 스테이지를 활성화
			nextStageID = 1;
		}

		if (stageID == nextStageID)
		{
			return true;
		}

		return false;
	}


	public void OnClick()
	{
		// Nodes holding unique id 0, including ones never given a stage, do nothing.
		if (stageUniqueID == 0)
		{
			return;
		}

		// 잠긴 스테이지
		if (stageState == StageState.Lock)
		{
			return;
		}

		// 클리어한 스테이지
		if (stageState == StageState.Clear)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Warning"), Localization.Get("msg_Already_Completed"));
			return;
		}

		if (stageInfoPopup != null)
		{
			stageInfoPopup.Set(parentChapter, stageUniqueID);
		}
	}
}
