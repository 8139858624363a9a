public class ClearEvent
{
    /// <summary>
    /// 클리어 이벤트를 플레이 할지에 대한 변수.
    /// 이미 클리어 한 스테이지라서 플레이에 영향이 없을경우 연출을 하지 않음.
    /// </summary>
    public ClearEventType eventType;
    public StageDifficult difficulty;
    public bool isReserve;

    public void Reset()
    {
        // Difficulty is left unchanged by Reset.
        eventType = ClearEventType.None;
        isReserve = false;
    }
}
