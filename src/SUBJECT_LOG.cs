using System;

//! 게임 Log Enum 정의 선언
//! SUBJECT_LOG
public class SUBJECT_LOG
{
	public enum E_SUBJECT
	{
		/// <summary>
		/// Values are sparse; the gaps are unused codes below E_SUBJECT_MAX.
		/// </summary>
		E_NONE_SUBJECT          = 0,
		E_USER_SUBJECT          = 1,    /// 사용자
		E_ADMIN_SUBJECT         = 3,    /// 관리자

		E_CASH_SUBJECT          = 11,   /// 가드돈
		E_MONEY_SUBJECT         = 14,   /// 겔드

		E_SUBJECT_MAX           = 70,
	}
}
