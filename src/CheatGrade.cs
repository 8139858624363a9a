//! CheatGrade
public class CheatGrade
{
	public enum CHEATGRADE
	{
		/// <summary>
		/// Grades rise with privilege, so a permission can be checked by comparing against a
		/// minimum grade.
		/// </summary>
		CHEAT_USER			= 0,	// 일반 사용자
		CHEAT_DEV_STAFF		= 1,
		CHEAT_DEV_CHIEF		= 2,
		CHEAT_GM_STAFF		= 3,
		CHEAT_GM_MASTER		= 4,
		CHEAT_GM_CHIEF		= 5,
		CHEAT_SUPER			= 6,	// 최고 관리자
		CHEAT_MAX			= 7,
	};
}
