namespace _SM_REP_RAID_MATCH_FLAG
{
    // 원정대 매칭
    // 사유
    public enum FLAG
    {
        // 준비대기
        SEARCH_WAIT,    
        // 레디 완료
        SET_READY,      
        // 방을 찾을 수 없다. 
        CANT_FIND_ROOM,
        // 방에 꽉참
        ALREADY_FULL,   
        // 사용자 할당 실패
        USER_ASSGIN_FAIL,
        // 스테이지 인덱스 에러
        INVALID_STAGE,
        // 밴됨
        BAN,
        // key가 부족
        NOT_ENOUHT_KEY,
        // db error 포함
        UNKNOWN_ERROR,
    }
}
