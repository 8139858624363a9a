/// <summary>
/// Item slot whose Unity OnDisable callback is defined but does nothing.
/// </summary>
public class ItemSlotEventListener : BaseItemSlot
{
	void OnDisable()
	{
	}
}
