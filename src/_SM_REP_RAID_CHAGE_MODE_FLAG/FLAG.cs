namespace _SM_REP_RAID_CHAGE_MODE_FLAG
{
	/// <summary>
	/// 레이드 모드체인지
	/// </summary>
	public enum FLAG
	{
		/// <summary>
		/// 공개방전환됨
		/// </summary>
		CHAGED_PUBLIC_ROOM,
		/// <summary>
		/// 참가중인 유저는 강퇴됨(그룹가입)
		/// </summary>
		MEMBER_FORCE_OUT,
		/// <summary>
		/// 존재하지 않는 방
		/// </summary>
		INVALID_ROOM,
		/// <summary>
		/// 방장 아님
		/// </summary>
		NOT_LEADER,
		/// <summary>
		/// 강퇴당했는데 방에 유저없음
		/// </summary>
		MEMBER_EMPTY,
		/// <summary>
		/// 기타 에러
		/// </summary>
		UNKNOWN_ERROR,
		SUCCESS = CHAGED_PUBLIC_ROOM
	}
}
