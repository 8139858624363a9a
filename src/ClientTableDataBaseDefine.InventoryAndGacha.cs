/*
 * Reads item table rows from the client TDB. GetNextSlot finds the next inventory expansion step
 * for unit, relic or material inventories and returns either its cost or its slot value. Gacha
 * offers typed column reads by row UID.
 */
using UnityEngine;

public partial class ClientTableDataBaseDefine
{
    public partial class Inven_Slot_Expansion
    {
        /// <summary>
        /// Returns -1 when the type is unknown, when the next step lies past the table's last
        /// record, or when Check rejects the ID; CostValueReturn selects the cost column instead of
        /// the value column.
        /// </summary>
        public static int GetNextSlot(TypeINVENEXPANSION.INVEN_EXPANSION MyExpansionType, bool CostValueReturn = false)
        {
            switch (MyExpansionType)
            {
                case TypeINVENEXPANSION.INVEN_EXPANSION.UNIT:
                    {
                        // The next step is the current slot count ID plus one: a current ID of 3
                        // makes row 4 next, which is read when the table has 4 records and gives
                        // -1 when it has 3.
                        int ExpansionID = ISingletonDontDestroy<AcquiredUnitList>.Instance.CurrentSlotCountID + 1;
                        if (ExpansionID > TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Inven_Slot_Expansion))
                            return -1;

                        if (Check(ExpansionID))
                        {
                            if (CostValueReturn)
                                return GetintColumn(ExpansionID, FieldInvenSlotExpansion.FIELD.UNIT_COST);
                            else
                                return GetintColumn(ExpansionID, FieldInvenSlotExpansion.FIELD.UNIT_VALUE);
                        }
                    }
                    break;
                case TypeINVENEXPANSION.INVEN_EXPANSION.RELIC:
                    {
                        int ExpansionID = ISingletonDontDestroy<ItemDataManager>.Instance.CurrentSlotCountID + 1;
                        if (ExpansionID > TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Inven_Slot_Expansion))
                            return -1;

                        if (Check(ExpansionID))
                        {
                            if (CostValueReturn)
                                return GetintColumn(ExpansionID, FieldInvenSlotExpansion.FIELD.RELIC_COST);
                            else
                                return GetintColumn(ExpansionID, FieldInvenSlotExpansion.FIELD.RELIC_VALUE);
                        }
                    }
                    break;
                case TypeINVENEXPANSION.INVEN_EXPANSION.MATERIAL:
                    {
                        int ExpansionID = ISingletonDontDestroy<ItemDataMaterialManager>.Instance.CurrentSlotCountID + 1;
                        if (ExpansionID > TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Inven_Slot_Expansion))
                            return -1;

                        if (Check(ExpansionID))
                        {
                            if (CostValueReturn)
                                return GetintColumn(ExpansionID, FieldInvenSlotExpansion.FIELD.MATERIAL_COST);
                            else
                                return GetintColumn(ExpansionID, FieldInvenSlotExpansion.FIELD.MATERIAL_VALUE);
                        }
                    }
                    break;
            }
            return -1;
        }
    }
    public class Gacha
    {
        /// <summary>
        /// All Gacha lookups read the Item_Gacha table of the item TDB.
        /// </summary>
        public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Item;
        public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Gacha;

        /// <summary>
        /// IDs of zero or below are rejected without a table lookup; otherwise a row counts as
        /// existing when it has at least one column.
        /// </summary>
        public static bool Check(int _ID)
        {
            if (_ID <= 0)
                return false;

            int rowCount = (int)TDB.GetColumnCountByUID(path, table, (uint)_ID);
            if (rowCount > 0)
                return true;

            return false;
        }

        public static int GetintColumn(int uid, FieldGacha.FIELD type)
        {
            // The stored value is unsigned, so anything above int.MaxValue comes back negative
            // after the cast.
            uint value = TDB.GetColumnIntValueByUID(path, table, (uint)uid, (uint)type);
            return (int)value;
        }

        public static float GetFloatColumn(int uid, FieldGacha.FIELD type)
        {
            float value = TDB.GetColumnFloatValueByUID(path, table, (uint)uid, (uint)type);
            return (float)value;
        }

        /// <summary>
        /// With localKey set, the stored text is treated as a localization key and its translation
        /// is returned.
        /// </summary>
        public static string GetStringColumn(int uid, FieldGacha.FIELD type, bool localKey = false)
        {
            TDBLoader.StringClass value = TDB.GetColumnStrValueByUID(path, table, (uint)uid, (uint)type);
            if (localKey) return Localization.Get(value.m_string);
            return (string)value.m_string;
        }
    }
}
