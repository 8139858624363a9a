//! 출석부 정보 타입
public class AttendanceType
{
    public enum ATTENDANCE_TYPE
    {
		NONE					= 0			,		///< NONE 값
		NEW_ACCOUNT				= 1			,		///< 신규 유저용 출석부
		ACTIVE_ACCOUNT			= 2			,		///< 일반 유저용 출석부
		DORMANT_ACCOUNT			= 3			,		///< 휴면 유저용 출석부
        /// <summary>
        /// Implicitly 4, one past the last type.
        /// </summary>
        MAX
    }
}
