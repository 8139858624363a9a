//! User의 상태값
public class UserState
{
	public enum USER_STATUS
	{
		/// <summary>
		/// Values rise in connection order, so a state can be checked as "at least" an earlier
		/// stage.
		/// </summary>
		CLIENT_NONE							=		0,		// 클라이언트의 초기 상태
		CLIENT_CONNECT						=		1,		// 클라이언트가 서버에 연결된 상태
		CLIENT_CHECK_VERSION				=		2,		// 클라이언트의 버전이 확인된 상태
		CLIENT_CHECK_DUPLICATE_USER			=		3,		// 같은 유저가 있는지 확인 체크 상태
		CLIENT_LOGIN						=		4,		// 클라이언트가 로그인 (Account) 상태
		CLIENT_LOADING_WAIT					=		5,		// 클라이언트가 로딩 상태
		CLIENT_LOADING_COMPLETE				=		6,		// 클라이언트가 게임 로딩 완료 상태
	}
}
