/// <summary>
/// 모험가 협회 퀘스트
/// </summary>
public class AdventurerAssociationQuest
{
    public int uniqueID;
    public int questUID;
    public TimeRecord updateTime;
    public sbyte isComplete;
    public int group;
    public bool isLock = true;
}
