//! 기간제 상점 아이템 구매 상태
public class StoreBuyItemState
{
	public enum FLAG
	{
		// 구매하지 않음
		NONE		= 0,

		// 구매하여 기간이 남음
		BUY			= 1,

		// 기간이 끝남
		EXPIRE		= 2,

		MAX
	}
}
