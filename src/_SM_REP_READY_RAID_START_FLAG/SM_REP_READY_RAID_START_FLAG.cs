namespace _SM_REP_READY_RAID_START_FLAG
{
    public enum SM_REP_READY_RAID_START_FLAG
    {
        // 레이드 준비
        SET_READY,
        // 레이드 준비취소
        READY_CANCEL,
        // 원정대 시작
        RAID_START,
        // 아직 누군가 픽을 하지 않음
        NEED_HERO_PICK,
        // 레이드 준비 안된 유저가 있음
        NEED_MEMBER_READY,
        // 방장 아님
        NOT_LEADER,

        /// <summary>
        /// UNKNOWN_ERROR is 6, after the six named outcomes; keep it last to hold that value.
        /// </summary>
        UNKNOWN_ERROR,
        READY = SET_READY,
    }
}
