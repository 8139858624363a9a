//! 아이템 임시 상태 값
public class ItemTempState
{
	public enum ITEM_TEMP_STATE
	{
		NONE			= 0,
        NEW_ITEM        = 1,
		/// <summary>
		/// Implicitly 2, one past the last state.
		/// </summary>
		MAX
	}
}
