/*
 * Lists raid invite mails in a scroll list and shows an unread-to-total counter. Each row is a
 * RaidMailListItem, which calls back into RefreshAll and AllMailClose when it is opened, deleted
 * or toggled. Opening the popup collapses every row before it redraws.
 */
using UnityEngine;
using System.Collections.Generic;
using ClientNetwork;

public class RaidInviteMailPopup : LobbyPopup
{	
	public UILabel countLabel;

	private DynamicScrollViewList dynamicScrollList;
	
	void Awake()
	{
		dynamicScrollList = GetComponentInChildren<DynamicScrollViewList>();
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		AllMailClose();
		RefreshAll();
	}
	
	public override void RefreshAll()
	{
		base.RefreshAll();

		// Mail data and the unread count both come from RaidManager on every refresh, so rows show
		// the latest list after a deletion.
		List<RaidMailData> mailList = RaidManager.GetMailList();

		int itemCount = mailList.Count;
		int unreadCount = RaidManager.GetUnreadMailCount();

		// Shows unread mails over all mails. For example, 2 unread out of 5 shows "2/5".
		countLabel.text = unreadCount.ToString() + "/" + itemCount.ToString();

		// The row objects are rebuilt only when none exist yet or the mail count has changed.
		// Otherwise the existing rows are refilled in place.
		if(dynamicScrollList.items.Count == 0 || dynamicScrollList.itemCount != itemCount) {
			dynamicScrollList.InitScrollList(itemCount, itemCount);
		}

		for(int i=0; i<dynamicScrollList.items.Count; ++i)
		{
			if(i >= itemCount) {
				dynamicScrollList.items[i].SetActive(false);
				break;
			}

			RaidMailListItem item = dynamicScrollList.items[i].GetComponent<RaidMailListItem>();
			if(item == null) {
				continue;
			}
			
			// Passes this popup to the row, so its buttons can refresh and collapse the list.
			item.Set(mailList[i], this);
			dynamicScrollList.items[i].SetActive(true);
		}
		
		// Re-lays out the table after rows are shown or hidden, so opened or removed rows don't
		// leave gaps or overlaps.
		dynamicScrollList.GetComponent<UITable>().Reposition();
	}
	
	/// <summary>
	/// Collapses every row. The first row's UITopOnClick also re-arranges the list after the rows
	/// close.
	/// </summary>
	public void AllMailClose()
	{
		for(int i=0; i<dynamicScrollList.items.Count; ++i)
		{
			RaidMailListItem item = dynamicScrollList.items[i].GetComponent<RaidMailListItem>();
			if(item == null) {
				continue;
			}

			item.SetOpen(false);
			
			if(i == 0) {
				UITopOnClick topOnClick = dynamicScrollList.items[i].GetComponent<UITopOnClick>();
				if(topOnClick != null) {
					topOnClick.DoArrange();
				}
			}
		}
	}
}
