/*
 * References the chat list label and the user, item and hero info popups.
 */
using UnityEngine;

public class ChattingListBBCode : MonoBehaviour {

	public UILabel _MyList;
	public FriendsUserInfoPopupManager _UserInfoObject;
	//클릭가능아이템
	public ChatItemInfo _ChatItemInfo;
	//클릭가능 영웅
	public ChatHeroInfo _ChatHeroInfo;
}
