using System;

//! 게임 Log Enum 정의 선언
//! VERB_LOG
public class VERB_LOG
{
	public enum E_VERB
	{
		/// <summary>
		/// E_VERB_MAX of 20 bounds the verb codes; 4 is unused.
		/// </summary>
		E_NONE_VERB		= 0,			/// 비어 있음

		E_LOGIN_VERB	= 1,			/// 로그인
		E_LOGOUT_VERB	= 2,			/// 로그아웃
		E_CREATE_VERB	= 3,			/// 생성함
		E_GET_VERB		= 5,			/// 획득함
		E_CONSUME_VERB  = 6,            /// 소비함

		E_VERB_MAX		= 20,
	}
}
