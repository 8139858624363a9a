//! 계정 체크 타입 정보
public class CheckAccountType
{
    public enum CHECK_TYPE
    {
		/// <summary>
		/// The entries after this one are implicitly 2, 3 and 4.
		/// </summary>
		CHECK_ACCOUNT = 1,		///< 아이디 만으로 Check
		LOGIN,					///< 서버에 최초 로그인
		RELOGIN,				///< 서버와 기존 연결이 끊어진 후 다시 연결하는 상황
		CREATE					///< 캐릭터 생성등의 이유로 다시 Check
    };
}
