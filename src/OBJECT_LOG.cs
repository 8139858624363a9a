using System;

//! 게임 Log Enum 정의 선언
//! OBJECT_LOG
public class OBJECT_LOG
{
	public enum E_OBJECT
	{
		E_NONE_OBJECT   = 0,        /// 비어 있음

		/// <summary>
		/// Upper bound for object codes, not a real object.
		/// </summary>
		E_OBJECT_MAX    = 1800,
	}
}
