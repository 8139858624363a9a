//! 출석부 정보 상태 타입
public class AttendanceState
{
	public enum ATTENDANCE_STATE
	{
        NONE = 0, ///< NONE 값
        CHECK_OK = 1, ///< 출석 체크 완료
        ALREADY_CHECKED = 2, ///< 이미 출석 체크됨
        /// <summary>
        /// Implicitly 3, one past the last state.
        /// </summary>
        MAX
    }
}
