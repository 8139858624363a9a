/// <summary>
/// One reward entry: reward type, index, count and a bTresureBoxBonus flag.
/// </summary>
public struct NetworkRewardItemInfo
{
	public TypeREWARDTYPE.REWARD_TYPE byRewardType;

	public ushort wRewardIndex;

	public uint nRewardCount;

	public bool bTresureBoxBonus;
}
