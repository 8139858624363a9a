/*
 * Drives one chapter map in the adventure mode. When enabled it gathers its stage nodes and, 0.8
 * seconds later, shows the popup for any reserved clear event. These popups may move the player to
 * the next difficulty, the next chapter, or both, by updating StageManager and refreshing
 * ChapterMapPage; each path resets the clear event when it finishes. Choosing a difficulty updates
 * every node and then marks which nodes are playable.
 */
using UnityEngine;

public class Chapter : MonoBehaviour
{
	public Transform directionMark;

	/// <summary>
	/// Includes inactive children, and is gathered again each time the chapter is enabled.
	/// </summary>
	StageNode[] stageNodes = null;

	void OnEnable()
	{
		stageNodes = this.GetComponentsInChildren<StageNode>(true);

		Invoke("CheckStageClear", 0.8f);
	}

	/// <summary>
	/// Difficulty is stored in StageManager before the nodes change, because TurnOnEnabledStage
	/// reads it back from there.
	/// </summary>
	public void SelectDifficulty(StageDifficult _difficulty)
	{
		if (stageNodes == null)
		{
			stageNodes = this.GetComponentsInChildren<StageNode>(true);
			if (stageNodes == null)
			{
				return;
			}
		}

		StageManager.Difficulty = _difficulty;

		for (int i = 0; i < stageNodes.Length; ++i)
		{
			stageNodes[i].ChangeDifficulty(_difficulty);
		}

		TurnOnEnabledStage();
	}

	void CheckStageClear()
	{
		ClearEvent clearEvent = StageManager.GetClearEvent();
		//클리어 여부에 따른 팝업 연출
		OpenClearEventPopup(clearEvent);
	}

	/// <summary>
	/// Only reserved events are handled. NextDifficulty shows its popup at once; NextChapter and
	/// Both first ask for confirmation.
	/// </summary>
	void OpenClearEventPopup(ClearEvent _clearEvent)
	{
		if (_clearEvent == null || !_clearEvent.isReserve)
		{
			return;
		}

		if (_clearEvent.eventType == ClearEventType.NextDifficulty)
		{
			OpenNextDifficultyPopup();
		}
		else if (_clearEvent.eventType == ClearEventType.NextChapter || _clearEvent.eventType == ClearEventType.Both)
		{
			ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), Localization.Get("msg_OpenNextChapter")
														, new ClientGlobalDefine.OnEvent(OnConfirmOpenNextChapterPopup));
		}
	}

	/// <summary>
	/// For Both, the difficulty popup opens after 0.5 seconds. Since the type is not
	/// NextDifficulty, that popup then calls NextChapter and resets the event, so the player gets
	/// both notices before moving on.
	/// </summary>
	void OnConfirmOpenNextChapterPopup()
	{
		ClearEvent clearEvent = StageManager.GetClearEvent();
		if (clearEvent == null)
		{
			return;
		}

		//다음 위치가 난이도일 경우 클리어 이벤트가 예약된 것이 다음 챕터까지이면 난이도 처리를 먼저 해준다.
		if (clearEvent.isReserve && clearEvent.eventType == ClearEventType.Both)
		{
			Invoke("OpenNextDifficultyPopup", 0.5f);
		}
		else
		{
			NextChapter();

			clearEvent.Reset();
		}
	}

	void NextChapter()
	{
		// For example, chapter 3 moves to chapter 4 at Normal only if the chapter table has
		// chapter 4; otherwise nothing changes.
		int nextChapter = StageManager.Chapter + 1;
		if (ClientTableDataBaseDefine.Chapter.Check(nextChapter))
		{
			StageManager.Chapter = nextChapter;
			StageManager.Difficulty = StageDifficult.Normal;
			ChapterMapPage.Instance.RefreshAll();
		}
	}

	void OpenNextDifficultyPopup()
	{
		ClearEvent clearEvent = StageManager.GetClearEvent();
		if (clearEvent == null)
		{
			return;
		}

		// The difficulty name is filled only for Elite or Myth. Any other value leaves it empty in
		// the message.
		string diff = string.Empty;
		if( clearEvent.difficulty == StageDifficult.Elite )
		{
			diff = Localization.Get("Elite Mode");
		}
		else if (clearEvent.difficulty == StageDifficult.Myth)
		{
			diff = Localization.Get("Myth Mode");
		}

		string chapter = ClientGameDefine.GetChapterString(StageManager.Chapter);
		string message = string.Format(Localization.Get("msg_OpenNextDifficulty"), chapter, diff);
		ISingletonDontDestroy<Main>.Instance.PopupDialogDefault(PopupDialog.Type.ConfirmButton, Localization.Get("Notice"), message);

		if (clearEvent.eventType == ClearEventType.NextDifficulty)
		{
			NextDifficulty(clearEvent);
		}
		else
		{
			NextChapter();
		}

		clearEvent.Reset();
	}

	//다음 난이도 처리
	void NextDifficulty(ClearEvent _clearEvent)
	{
		if (_clearEvent == null)
		{
			return;
		}

		// Only Elite and Myth switch the difficulty. Any other value just refreshes the map.
		if (_clearEvent.difficulty == StageDifficult.Elite)
		{
			SelectDifficulty(StageDifficult.Elite);
		}
		else if (_clearEvent.difficulty == StageDifficult.Myth)
		{
			SelectDifficulty(StageDifficult.Myth);
		}

		ChapterMapPage.Instance.RefreshAll();
	}

	void TurnOnEnabledStage()
	{
		if (stageNodes == null)
		{
			return;
		}

		for (int i = 0; i < stageNodes.Length; ++i)
		{
			if (stageNodes[i] == null)
			{
				continue;
			}

			int stageUnique = ClientTableDataBaseDefine.Stage.GetStageUniqueID(StageManager.Chapter, stageNodes[i].stageID, StageManager.Difficulty);
			// The first node is always shown active. The others are active only when StageManager
			// reports them playable at the current difficulty.
			if (StageManager.IsPlayableStage(StageManager.Difficulty, stageNodes[i].stageUniqueID ) || i == 0)
			{
				SetActiveNode(stageNodes[i], true);
			}
			else
			{
				SetActiveNode(stageNodes[i], false);
			}
		}
	}

	/// <summary>
	/// An active node uses the clear circle sprite on both its button and its sprite. An inactive
	/// node gets an empty sprite name.
	/// </summary>
	void SetActiveNode(StageNode _stageNode, bool _active)
	{
		if (_stageNode == null)
		{
			return;
		}

		UIButton button = _stageNode.gameObject.GetComponent<UIButton>();
		if (button != null)
		{
			if (_active)
			{
				button.normalSprite = "Lobby_clear_circle";
			}
			else
			{
				button.normalSprite = string.Empty;
			}
		}

		UISprite sprite = _stageNode.gameObject.GetComponent<UISprite>();
		if (sprite != null)
		{
			if (_active)
			{
				sprite.spriteName = "Lobby_clear_circle";
			}
			else
			{
				sprite.spriteName = string.Empty;
			}
		}

	}

	/// <summary>
	/// Indices past the last node are clamped. For example, with 5 nodes, index 7 becomes 4, which
	/// uses the last node's position and no waypoint. Otherwise the next node's ModelLookAt child
	/// is the waypoint. The leader hero is hidden once the chapter is cleared at the current
	/// difficulty.
	/// </summary>
	void SetLeaderHeroPosition( int stageIndex )
	{
		
		if (stageNodes == null || stageNodes.Length < 1)
		{
			return;
		}

		//인덱스가 끝 단계일 경우 가장 끝에 위치한 stageNode와 동일하게 처리
		if (stageIndex >= stageNodes.Length)
		{
			stageIndex = stageNodes.Length - 1;
		}

		//해당 스테이지가 클리어 상태일 경우 참여 주인공을 표시하지 않는다.
		int chapter = StageManager.Chapter;
		StageDifficult difficulty = StageManager.Difficulty;
		bool isClearAll = StageManager.IsClearChapterAndDifficulty(chapter, difficulty);

		if (ISingletonDontDestroy<WorldMapManager>.Instance != null)
		{
			//다음 스테이지가 있다면 해당 스테이지의 전투 시 참여 위치 구하기
			if (stageIndex + 1 < stageNodes.Length)
			{
				//다음 스테이지의 ModelLookAt 받아오기
				Transform battleWaypoint = stageNodes[stageIndex + 1].transform.FindChild("ModelLookAt");
				ISingletonDontDestroy<WorldMapManager>.Instance.SetLeaderHeroPosition( stageNodes[stageIndex].transform.localPosition, battleWaypoint );
			}
			else
			{
				ISingletonDontDestroy<WorldMapManager>.Instance.SetLeaderHeroPosition( stageNodes[stageIndex].transform.localPosition, null );
			}

			ISingletonDontDestroy<WorldMapManager>.Instance.ShowLeaderHero( !isClearAll );
		}		
	}
	
}
