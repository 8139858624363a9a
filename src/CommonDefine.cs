internal class CommonDefine
{
	/// <summary>
	/// Display cap on gold, eight nines.
	/// </summary>
	public static int maxGold = 99999999;	// maxGold는 aint::int로 만들어진 Int32Data에서 최대치가 4억이라서 표시를 99999999로 제한함. 만약 Gold가 공유되는 Data가 2개 이상이면 서버 수정 필요
	public static int maxStackableItemCount = 999;	// 표시를 999개로 제한함. Item 개수를 조절하는 등의 변경사항이 있을 경우 중국에서 변경했는지 확인해서 수정해야함
}
