//! ConsumeItemFlag 정의 선언

public class ConsumeItemFlag
{
	/// <summary>
	/// Values are set explicitly, so reordering members keeps their numbers.
	/// </summary>
	public enum CONSUME_ITEM_FLAG
	{
		FLAG_OK			=		0,
		FLAG_EMPTY_USE_VALUE =	1,
		FLAG_INVAILD_ERROR =	2,
	}
}
