/*
 * Holds the NGUI labels for a chat line's user name and text, plus one color for each message
 * kind.
 */
using UnityEngine;

public class ChatListItem : MonoBehaviour {

	//Label 2개가 들어갑니다. 하나는 Username,다른하나는 채팅내용
	public UILabel _text;
	public UILabel _userName;
	public Color _ChannelChatColor;
	public Color _WhisperColor;
	public Color _SystemMsgColor;
	public Color _UserTipColor;
	public Color _NoticeColor;
	public Color _EverybodyColor;

	public void OnPopupUserInfo()

	{
	}


}
