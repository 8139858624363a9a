//! 채팅 옵션 타입
//! 옵션 타입 정보
public class Chat_Type
{
	public enum CHAT_TYPE
	{
		NORMAL = 1,						// 일반 채팅
		ALL = 2,						// 전체 채팅
		/// <summary>
		/// Value 11 is a system message type, kept apart from the user chat types 1 and 2.
		/// </summary>
		GET_OVERLIMIT_ONEMORE = 11,		// 보상을 받을 수 없습니다 채팅
	}
}
