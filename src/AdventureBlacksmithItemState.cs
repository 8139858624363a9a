//! 모험섬 대장간에서 아이템 대장간 메뉴 아이템
public class AdventureBlacksmithItemState
{
	public enum FLAG
	{
		EQUIP	= 0,
		INVEN	= 1,
        /// <summary>
        /// Implicitly 2, one past INVEN.
        /// </summary>
        MAX
	}
}
