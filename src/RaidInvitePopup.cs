/*
 * Shows the friends who can be invited to a raid, filtered by a nickname search box.
 * DisplayInviteList first rebuilds filteredFriendList through FilteringBySearchWord, then sizes
 * the scroll list to match and fills its rows. prevSearchWord remembers the last search, so the
 * same term is not filtered twice. Opening the popup resets the friend and guild toggles and
 * redraws the list.
 */
using UnityEngine;
using System.Collections.Generic;
using ClientNetwork;

public class RaidInvitePopup : LobbyPopup
{	
	public UIInput inputNickName;

	public UIToggleEX inviteFriendToggle;
	public UIToggleEX inviteGuildMemberToggle;
	
	private UIScrollView uiScrollView;
	private DynamicScrollViewList dynamicScrollList;

	/// <summary>
	/// The search text used to build filteredFriendList. An empty string means the list holds every
	/// friend.
	/// </summary>
	private string prevSearchWord = string.Empty;
	/// <summary>
	/// Reused on each refresh and rebuilt in place by FilteringBySearchWord.
	/// </summary>
	private List<FriendManager.FriendStruct> filteredFriendList = new List<FriendManager.FriendStruct>();

	void Awake()
	{
		if(ClientGlobalDefine.clientOnly == true) {
			TestSetting();
		}
		
		uiScrollView = gameObject.GetComponentInChildren<UIScrollView>();
		dynamicScrollList = GetComponentInChildren<DynamicScrollViewList>();
	}
	
	protected override void OnEnable()
	{
		base.OnEnable();
		
		// Friends are selected and guild members unselected each time the popup opens.
		InitializeToggle();
		RefreshAll();
	}
	
	void InitializeToggle()
	{
		inviteFriendToggle.Set(true);
		inviteGuildMemberToggle.Set(false);
	}
	
	public override void RefreshAll()
	{
		base.RefreshAll();
		DisplayInviteList();
	}

	void DisplayInviteList()
	{
		FilteringBySearchWord(ref filteredFriendList);

		int itemCount = filteredFriendList.Count;
		
		// Rows are rebuilt only when none exist or the filtered count has changed.
		if(dynamicScrollList.items.Count == 0 || dynamicScrollList.itemCount != itemCount) {
			dynamicScrollList.InitScrollList(itemCount, itemCount);
		}
		
		int iParticipationCountNumber = 0;
		for(int i=0; i<dynamicScrollList.items.Count; ++i)
		{
			if(i >= itemCount) {
				dynamicScrollList.items[i].SetActive(false);
				break;
			}
			
			InviteListItem friendItem = dynamicScrollList.items[iParticipationCountNumber].GetComponent<InviteListItem>();
			if(friendItem == null) {
				continue;
			}
			FriendManager.FriendStruct friendStruct = filteredFriendList[i];
			friendItem.Set(friendStruct);
			dynamicScrollList.items[i].SetActive(true);
			iParticipationCountNumber++;
		}

		// Scrolls back to the top after the rows change, then re-lays out the table.
		uiScrollView.ResetPosition();

		dynamicScrollList.GetComponent<UITable>().Reposition();
	}
	
	void FilteringBySearchWord(ref List<FriendManager.FriendStruct> _friendList)
	{
		// An empty search box copies the whole friend list and clears prevSearchWord, so the next
		// non-empty search always filters again.
		if(inputNickName.value == string.Empty) {
			_friendList.Clear();
			
			for(int i=0; i<FriendManager.List_MyFriendList.Count; ++i) {
				FriendManager.FriendStruct friend = FriendManager.List_MyFriendList[i];
				_friendList.Add (friend);
			}

			prevSearchWord = string.Empty;
			return;
		}
		
		// When the term matches prevSearchWord, the list is left as it is.
		if(inputNickName.value != prevSearchWord)
		{
			_friendList.Clear();
			
			for(int i=0; i<FriendManager.List_MyFriendList.Count; ++i) {
				FriendManager.FriendStruct friend = FriendManager.List_MyFriendList[i];

				// Friends whose n64HiveVID is zero are left out of search results, though they do
				// appear in the unfiltered list.
				if(friend.n64HiveVID == 0) {
					continue;
				}

				// The match ignores case and looks for the term anywhere in the name. For example,
				// "ab" matches "Cabin".
				string keyword = inputNickName.value.ToLower();
				string nickname = friend.strUserNickName.ToLower();
				if(nickname.Contains(keyword) == true) {
					_friendList.Add (friend);
				}
			}
			
			prevSearchWord = inputNickName.value;
		}
	}
	
	/// <summary>
	/// Redraws only when the search text differs from the last one used.
	/// </summary>
	public void OnClickFindButton()
	{
		if(inputNickName.value != prevSearchWord) {
			DisplayInviteList();
		}
	}
	
	public void OnTabInviteFriend()
	{
		
	}
	
	public void OnTabInviteGuildMember()
	{
		
	}
	
	public void TestSetting()
	{
		
	}
}
