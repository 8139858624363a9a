/// <summary>
/// Plain data record for one acquire source of an item: acquire type, difficulty, stage id, item id
/// and an open flag.
/// </summary>
public class ObtainPlaceInfo
{
    public TypeACQUIRETYPE.ACQUIRE_TYPE type;
    public StageDifficult difficulty;   // 어느난이도
    public int stageID;                 // 어떤 스테이지에서
    public int itemID;                  // 몇번
    public bool isOpend;
    public ObtainPlaceInfo()
    {
    }
}
