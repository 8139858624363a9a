namespace _SM_REP_START_STAGE_ADVENTURE_INFO_FLAG
{
    /// <summary>
    /// SM_REP_START_STAGE_ADVENTURE_INFO
    /// </summary>
    public enum FLAG
    {
        /// <summary>
        /// 정상 종료
        /// </summary>
        OK,
        /// <summary>
        /// 모험이 시작되지 않은 상태, 모험 시작 시기에는 나타나지 않아 따로 처리를 하지 않음.
        /// </summary>
        NOT_STARTED_ADVENTURE_INDEX,
        /// <summary>
        /// 모험 인덱스가 유효하지 않음
        /// </summary>
        INVALID_ADVENTURE_INDEX,
        /// <summary>
        /// 해당 모험인덱스에 해당하는 ObjectType이 없음
        /// </summary>
        INVALID_ADVENTURE_OBJECT_TYPE,
        /// <summary>
        /// 스테이지 인덱스가 일치하지 않음
        /// </summary>
        INVALID_STAGE_INDEX,
        /// <summary>
        /// 이미 완료된 모험
        /// </summary>
        ALREADY_COMPLETED,
        /// <summary>
        /// 스테이지 시작에 필요한 아이템이 없음
        /// </summary>
        NEED_TICKET,
        /// <summary>
        /// 알 수 없는 오류(예외나 다른 오류 발생)
        /// </summary>
        UNKNOWN_ERROR,
    }
}
