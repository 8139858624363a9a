namespace _SM_REP_INVENTORY_ITEM_ENCHANT
{
	/// <summary>
	/// One-byte result of SM_REP_INVENTORY_ITEM_ENCHANT; ItemDataManager takes 0 as success.
	/// </summary>
	public enum SM_REP_INVENTORY_ITEM_ENCHANT
	{
		OK,
		NOT_MONEY,
		UNKNOWN_ERROR
	}
}
