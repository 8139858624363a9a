//! 개별 팀에서 역할에 대한 타입
//! 멤버 타입
public class TeamMember
{
	public enum FLAG
	{
		LEADER			= 0, //! 팀 리더
		MASTER			= LEADER,
		RAID_PLAYER1	= LEADER,
		MEMBER1			= 1, //! 팀원 1
		NON_USER		= 2, //! NonUser 는 서버에대만 사용하고, 다른쪽에서는 사용할수 없다.
        /// <summary>
        /// Implicitly 3, one past NON_USER.
        /// </summary>
        MAX
	}
}
