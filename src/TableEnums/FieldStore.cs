// Column indexes of the Store tables: each FieldXxx.FIELD value is a 0-based column of the table file
// data/tdb/Store/<Table>.txt (named after its TDB_TABLE_INDEX_FLAG).

/// <summary>
/// Columns of Store/Store. Column 0, the store tab, is read by number.
/// </summary>
public static class FieldStore
{
	public enum FIELD
	{
		ATLAS_NAME = 1,
		ATLAS_NUM,
		CHAR_OR_PART,
		COOLTIME_YN,
		COST1_VALUE1,
		COST_TYPE1,
		COST_TYPE3,
		enInvenExpansion,
		enTarget,
		ePurchaseRestrictedType,
		INVEN_EXPANSION_TYPE,
		LIMIT_COUNT,
		LIMIT_YN,
		PRODUCT_ID,
		SHOP_ITEM_NAME,
	}
}

/// <summary>
/// Columns of Store/Hero_Unlock.
/// </summary>
public static class FieldHeroUnlock
{
	public enum FIELD
	{
	}
}

/// <summary>
/// Columns of Store/Hero_Unlock_Info.
/// </summary>
public static class FieldHeroUnlockInfo
{
	public enum FIELD
	{
	}
}

/// <summary>
/// Columns of Store/Gacha_Store.
/// </summary>
public static class FieldGachaStore
{
	public enum FIELD
	{
		PRICE_TYPE,
		PRICE_COST,
		EX_BUY_COM_COST_TYPE,
		EX_BUY_COM_COST_VALUE,
	}
}
