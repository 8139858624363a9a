namespace _SM_REP_UPDATE_TUTORIAL_INFO_FALG
{
    /// <summary>
    /// OK 0, INVALID_PARAM 1, ALREADY_CLEAR 2, UNKNOWN_ERROR 3.
    /// </summary>
    public enum FLAG
    {
        OK,
        // 인자 오류
        INVALID_PARAM,
        // 이미 완료한 튜토리얼
        ALREADY_CLEAR,
        // 예외
        UNKNOWN_ERROR,
    }
}
