/*
 * Lists the adventurer quests of the selected group in a reusable scroll list. Enabling the page
 * resets the group to 1, and selecting a group or a difficulty tab re-renders the list.
 * DisplayQuestList creates the items once to match the quest count, hides all of them, fills cards
 * from the start with the quests whose group matches, and then repositions the table.
 */
using UnityEngine;
using System.Collections.Generic;

public class AdventurerRequestPage : RevertiblePage
{
	public DynamicScrollViewList questGroupScrollList;
	public DynamicScrollViewList questScrollList;
	private StageDifficult difficultyTab;

	private int selectGroup = 1;

	protected override void OnEnable()
	{
		base.OnEnable();
		selectGroup = 1;
		RefreshAll();
	}

	public override void RefreshAll()
	{
		base.RefreshAll();

		DisplayQuestGroup();
		DisplayQuestList();
	}

	void DisplayQuestGroup()
	{
		questGroupScrollList.GetComponent<UIGrid>().Reposition();
	}

	void OnSelectGroup(GameObject _gameObject)
	{
		AdventureQuestGroup questGroup = _gameObject.GetComponent<AdventureQuestGroup>();
		if (questGroup == null)
		{
			return;
		}

		selectGroup = questGroup.GroupID;
		RefreshAll();
	}

	void DisplayQuestList()
	{
		if (questScrollList == null)
		{
			return;
		}

		System.Collections.Generic.Dictionary<int, AdventurerAssociationQuest> list = AdventurerAssociationManager.Instance.GetQuestList();
		if (list == null)
		{
			return;
		}

		// Example: with 12 quests and no items yet, 12 items are created. Once items exist, the
		// list is not rebuilt even if the quest count changes later.
		if ((questScrollList.items.Count == 0) && (questScrollList.itemCount != list.Count))
		{
			//이 경우 쌓인게 없으므로, 목록 만큼 쌓아준다.
			questScrollList.InitScrollList(list.Count, list.Count);
		}

		// Hiding every item first removes cards left over from the previously selected group.
		for (int i = 0; i < questScrollList.items.Count; i++)
		{
			questScrollList.items[i].SetActive(false);
		}

		int n = 0;

		foreach (KeyValuePair<int, AdventurerAssociationQuest> record in list)
		{
			// n counts the items already filled, so the loop stops when every item is in use.
			if (n >= questScrollList.itemCount)
			{
				break;
			}

			if (record.Value.group != selectGroup)
			{
				continue;
			}

			questScrollList.items[n].SetActive(true);

			AdventureRequestCard card = questScrollList.items[n].GetComponent<AdventureRequestCard>();
			// When an item has no card, it stays active but n does not advance, so the next
			// matching quest reuses the same item.
			if (card == null)
			{
				continue;
			}

			card.Display(record.Key);
			n++;
		}

		questScrollList.GetComponent<UITable>().Reposition();
	}

	public void OnNormalTab()
	{
		difficultyTab = StageDifficult.Normal;
		RefreshAll();
	}
	public void OnEliteTab()
	{
		difficultyTab = StageDifficult.Elite;
		RefreshAll();
	}
	public void OnMythTab()
	{
		difficultyTab = StageDifficult.Myth;
		RefreshAll();
	}
}
