/*
 * A quest card that shows one of three state objects for a quest, and marks the quest as selected
 * when clicked unless it is locked. Display starts from Ready, switches to Complete if the quest
 * is cleared, and then to Lock if the quest is locked. The lock check comes last, so a quest that
 * is both cleared and locked shows as locked.
 */
using UnityEngine;

public class AdventureRequestCard : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel shoesCountLabel;
	public UISprite npcSprite;
	public UISprite bookSprite;
	
	public GameObject readyState; // 단순히 클리어 상태만 보여줌.
	public GameObject completeState;
	public GameObject lockState; // 미개봉. 다음 퀘스트가 있으나. 이전 퀘스트를 클리어하지 못했음. (단 3성 확률 존재.)

	private int questID;
	private State state;

	public void SetState(State _state)
	{
		state = _state;
		// Hiding all three first leaves exactly one state object visible for each enum value.
		readyState.SetActive(false);
		completeState.SetActive(false);
		lockState.SetActive(false);

		if (_state == State.Ready)
		{
			readyState.SetActive(true);
		}
		else if(_state == State.Complete)
		{
			completeState.SetActive(true);
		}
		else if(_state == State.Lock)
		{
			lockState.SetActive(true);
		}
	}

	public enum State
	{
		Ready,
		Complete,
		Lock,
	}

	public void Display(int _questID)
	{
		questID = _questID;
		DisplayName(_questID);
		DisplayKeyCount(_questID);

		State s = State.Ready;
		if(AdventurerAssociationManager.Instance.IsClearedQuest(_questID))
		{
			// 클리어 체크
			s = State.Complete;
		}
		// This check overrides the Complete result from the cleared check above.
		if(AdventurerAssociationManager.Instance.IsLockedQuest(_questID))
		{
			// 잠금 체크
			s = State.Lock;
		}

		SetState(s);
	}

	void DisplayName(int _questID)
	{
	}

	void DisplayKeyCount(int _questID)
	{
	}

	public void OnClick()
	{
		// Clicks on a locked card leave SelectQuestID unchanged.
		if (state == State.Lock)
		{
			return;
		}

		AdventurerAssociationManager.Instance.SelectQuestID = questID;
	}
}
