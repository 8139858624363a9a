using System.Collections.Generic;
using UnityEngine;

public partial class ClientTableDataBaseDefine
{
	public class LOADINGSCREEN
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Account;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_LOADINGSCREEN;
		
		public static int GetintColumn(int uid, FieldLOADINGSCREEN.FIELD type)
		{
#if BMGAME_USE_SMALL_MEMORY
			return (int)TDB.BMOnlyND_GetColumnIntValueByUID_Page(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_LOADINGSCREEN, (uint)uid, (uint)(int)type);
#else
			return (int)TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_LOADINGSCREEN, (uint)uid, (uint)(int)type);
#endif
		}

		public static string GetStringColumn(int uid, FieldLOADINGSCREEN.FIELD type, bool localKey = false)
		{
			string outStr;
#if BMGAME_USE_SMALL_MEMORY
			outStr = TDB.BMOnlyND_GetColumnStrValueByUID_Page(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_LOADINGSCREEN, (uint)uid, (uint)(int)type).m_string;
#else
			outStr = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_LOADINGSCREEN, (uint)uid, (uint)(int)type).m_string;
#endif
			if (localKey)
			{
				return Localization.Get(outStr);
			}
			return outStr;
		}
		public static void GetList(TypeLOADING.LOADING _type, ref List<string> _list)
		{
			uint count = TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_LOADINGSCREEN);
			for (uint i = 0; i < count; i++)
			{
#if BMGAME_USE_SMALL_MEMORY
				TypeLOADING.LOADING type = (TypeLOADING.LOADING)(int)TDB.BMOnlyND_GetColumnIntValueByArrayIndex_Page(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_LOADINGSCREEN, i, (uint)(int)FieldLOADINGSCREEN.FIELD.TYPE);
				if (_type == type)
				{
					string path = TDB.BMOnlyND_GetColumnStrValueByArrayIndex_Page(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_LOADINGSCREEN, i, (uint)(int)FieldLOADINGSCREEN.FIELD.PATH).m_string;
				    _list.Add(path);
				}
#else
				TypeLOADING.LOADING type = (TypeLOADING.LOADING)(int)TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_LOADINGSCREEN, i, (uint)(int)FieldLOADINGSCREEN.FIELD.TYPE);
				if (_type == type)
				{
					string path = TDB.GetColumnStrValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_LOADINGSCREEN, i, (uint)(int)FieldLOADINGSCREEN.FIELD.PATH).m_string;
				    _list.Add(path);
				}
#endif
			}
		}
	}
	public class TIPLIST
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Account;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_TIPLIST;
		
		public static int GetintColumn(int uid, FieldTIPLIST.FIELD type)
		{
#if BMGAME_USE_SMALL_MEMORY
			return (int)TDB.BMOnlyND_GetColumnIntValueByUID_Page(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_TIPLIST, (uint)uid, (uint)(int)type);
#else
			return (int)TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_TIPLIST, (uint)uid, (uint)(int)type);
#endif
		}

		public static string GetStringColumn(int uid, FieldTIPLIST.FIELD type, bool localKey = false)
		{
			string outStr;
#if BMGAME_USE_SMALL_MEMORY
			outStr = TDB.BMOnlyND_GetColumnStrValueByUID_Page(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_TIPLIST, (uint)uid, (uint)(int)type).m_string;
#else
			outStr = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_TIPLIST, (uint)uid, (uint)(int)type).m_string;
#endif
			if (localKey)
			{
				return Localization.Get(outStr);
			}
			return outStr;
		}
		public static void GetList(TypeLOADING.LOADING _type, ref List<string> _list)
		{
			uint count = TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_TIPLIST);
			for (uint i = 0; i < count; i++)
			{
#if BMGAME_USE_SMALL_MEMORY
				TypeLOADING.LOADING type = (TypeLOADING.LOADING)(int)TDB.BMOnlyND_GetColumnIntValueByArrayIndex_Page(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_TIPLIST, i, (uint)(int)FieldTIPLIST.FIELD.TYPE);
				if (_type == type)
				{
					string desc = TDB.BMOnlyND_GetColumnStrValueByArrayIndex_Page(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_TIPLIST, i, (uint)(int)FieldTIPLIST.FIELD.DESC).m_string;
				    _list.Add(desc);
				}
#else
				TypeLOADING.LOADING type = (TypeLOADING.LOADING)(int)TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_TIPLIST, i, (uint)(int)FieldTIPLIST.FIELD.TYPE);
				if (_type == type)
				{
					string desc = TDB.GetColumnStrValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_TIPLIST, i, (uint)(int)FieldTIPLIST.FIELD.DESC).m_string;
				    _list.Add(desc);
				}
#endif
			}
		}
	}
	public class ContentsOpen
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Account;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Contents_Open;
		public static bool Check(int uid)
		{
			if (uid <= 0)
				return false;

#if BMGAME_USE_SMALL_MEMORY
			int result = (int)TDB.BMOnlyND_GetColumnCountByUID_Page(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Contents_Open, (uint)uid);
#else
            int result = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Contents_Open, (uint)uid);
#endif
            if (result > 0)
			{
				return true;
			}
			return false;
		}
		
		public static int GetIntColumn(int uid, FieldContentsOpen.FIELD type)
		{
#if BMGAME_USE_SMALL_MEMORY
			return (int)TDB.BMOnlyND_GetColumnIntValueByUID_Page(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Contents_Open, (uint)uid, (uint)(int)type);
#else
			return (int)TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Contents_Open, (uint)uid, (uint)(int)type);
#endif
		}
		
		public static string GetStringColumn(int uid, FieldContentsOpen.FIELD type, bool localKey = false)
		{
			string outStr;
#if BMGAME_USE_SMALL_MEMORY
			outStr = TDB.BMOnlyND_GetColumnStrValueByUID_Page(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Contents_Open, (uint)uid, (uint)(int)type).m_string;
#else
			outStr = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Contents_Open, (uint)uid, (uint)(int)type).m_string;
#endif
			if (localKey)
			{
				return Localization.Get(outStr);
			}
			return outStr;
		}

		public static int GetUniqueIDByStageID(int _stageID)
		{
			uint count = TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Contents_Open);
			for (uint i = 0; i < count; i++)
			{
#if BMGAME_USE_SMALL_MEMORY
				uint stageID = TDB.BMOnlyND_GetColumnIntValueByArrayIndex_Page(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Contents_Open, i, (uint)FieldContentsOpen.FIELD.STAGE_ID);
#else
                uint stageID = TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Contents_Open, i, (uint)FieldContentsOpen.FIELD.STAGE_ID);
#endif
                if (_stageID == stageID)
				{
					return (int)i+1;
				}
			}
			return 0;
		}
		public static int GetUniqueIDByAccountLevel(int _level)
		{
			uint count = TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Contents_Open);
			for (uint i = 0; i < count; i++)
			{
#if BMGAME_USE_SMALL_MEMORY
				uint level = TDB.BMOnlyND_GetColumnIntValueByArrayIndex_Page(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Contents_Open, i, (uint)FieldContentsOpen.FIELD.LEVEL);
#else
                uint level = TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Contents_Open, i, (uint)FieldContentsOpen.FIELD.LEVEL);
#endif
                if (_level == level)
				{
					return (int)i+1;
				}
			}
			return 0;
		}
		public static int GetUniqueIDByContents(TypeCONTENTS.CONTENTS _contents)
		{
			uint count = TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Contents_Open);
			for (uint i = 0; i < count; i++)
			{
#if BMGAME_USE_SMALL_MEMORY
				TypeCONTENTS.CONTENTS contents = (TypeCONTENTS.CONTENTS)(int)TDB.BMOnlyND_GetColumnIntValueByArrayIndex_Page(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Contents_Open, i, (uint)FieldContentsOpen.FIELD.CONTENTS);
#else
                TypeCONTENTS.CONTENTS contents = (TypeCONTENTS.CONTENTS)(int)TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Account, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Account_Contents_Open, i, (uint)FieldContentsOpen.FIELD.CONTENTS);
#endif
                if (_contents == contents)
				{
					return (int)i+1;
				}
			}
			return 0;
		}
		public static bool IsOpenableContents(TypeCONTENTS.CONTENTS _contents, int _lastClearedStageID, int _accountLevel)
		{
			int uniqueID = GetUniqueIDByContents(_contents);
			int stageID = GetIntColumn(uniqueID, FieldContentsOpen.FIELD.STAGE_ID);
            int level = GetIntColumn(uniqueID, FieldContentsOpen.FIELD.LEVEL);
			if (_lastClearedStageID >= stageID && _accountLevel >= level)
			{
				return true;
			}
			return false;
		}
	}
}
public partial class ClientTableDataBaseDefine
{
	public class Material
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Item;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Material;
		public static bool Check(int uid)
		{
			if (uid <= 0)
				return false;

#if BMGAME_USE_SMALL_MEMORY
			int result = (int)TDB.BMOnlyND_GetColumnCountByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Material, (uint)uid);
#else
			int result = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Material, (uint)uid);
#endif
			if (result > 0)
			{
				return true;
			}
			return false;
		}
		
		public static int GetintColumn(int uid, FieldMaterial.FIELD type)
		{
#if BMGAME_USE_SMALL_MEMORY
			return (int)TDB.BMOnlyND_GetColumnIntValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Material, (uint)uid, (uint)(int)type);
#else
			return (int)TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Material, (uint)uid, (uint)(int)type);
#endif
		}
		
		public static float GetFloatColumn(int uid, FieldMaterial.FIELD type)
		{
#if BMGAME_USE_SMALL_MEMORY
            float result = TDB.BMOnlyND_GetColumnFloatValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Material, (uint)uid, (uint)(int)type);
#else
            float result = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Material, (uint)uid, (uint)(int)type);
#endif
            return result;
		}
		
		public static string GetStringColumn(int uid, int type, bool localKey = false)
		{
			return GetStringColumn(uid, (FieldMaterial.FIELD)type, localKey);
		}

		public static string GetStringColumn(int uid, FieldMaterial.FIELD type, bool localKey = false)
		{
			string outStr;
#if BMGAME_USE_SMALL_MEMORY
			outStr = TDB.BMOnlyND_GetColumnStrValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Material, (uint)uid, (uint)(int)type).m_string;
#else
			outStr = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Material, (uint)uid, (uint)(int)type).m_string;
#endif
			if (localKey)
			{
				return Localization.Get(outStr);
			}
			return outStr;
		}
        
        public static int GetItemID(TypeMATERIALTYPE.MATERIAL_TYPE type)
        {
            uint totalCount = TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Material);
            for (int i = 0; i < totalCount; ++i)
            {
#if BMGAME_USE_SMALL_MEMORY
                uint itemType = TDB.BMOnlyND_GetColumnIntValueByArrayIndex_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Material, (uint)i, (uint)(int)FieldMaterial.FIELD.TYPE);
#else
                uint itemType = TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Material, (uint)i, (uint)(int)FieldMaterial.FIELD.TYPE);
#endif
                if (itemType == (int)type)
                {
#if BMGAME_USE_SMALL_MEMORY
					int uid = (int)TDB.BMOnlyND_GetRecordUIDByArrayIndex_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Material, (uint)i);
#else
                    int uid = (int)TDB.GetRecordUIDByArrayIndex(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Material, (uint)i);
#endif

                    if (Check(uid))
                        return uid;
                    else
                        return -1;
                }
            }
            return -1;
        }
	}
	public class Equipment
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Item;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment;
		public static bool Check(int uid)
		{
			if (uid <= 0)
				return false;

#if BMGAME_USE_SMALL_MEMORY
			int result = (int)TDB.BMOnlyND_GetColumnCountByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment, (uint)uid);
#else
            int result = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment, (uint)uid);
#endif
            if (result > 0)
			{
				return true;
			}
			return false;
		}
		
		public static int GetintColumn(int uid, FieldEquipment.FIELD type)
		{
#if BMGAME_USE_SMALL_MEMORY
			return (int)TDB.BMOnlyND_GetColumnIntValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment, (uint)uid, (uint)(int)type);
#else
			return (int)TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment, (uint)uid, (uint)(int)type);
#endif
		}
		
		public static float GetFloatColumn(int uid, FieldEquipment.FIELD type)
		{
#if BMGAME_USE_SMALL_MEMORY
            float result = TDB.BMOnlyND_GetColumnFloatValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment, (uint)uid, (uint)(int)type);
#else
            float result = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment, (uint)uid, (uint)(int)type);
#endif
            return result;
		}
		
		public static string GetStringColumn(int uid, FieldEquipment.FIELD type, bool localKey = false)
		{
			string outStr;
#if BMGAME_USE_SMALL_MEMORY
			outStr = TDB.BMOnlyND_GetColumnStrValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment, (uint)uid, (uint)(int)type).m_string;
#else
			outStr = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment, (uint)uid, (uint)(int)type).m_string;
#endif
			if (localKey)
			{
				return Localization.Get(outStr);
			}
			return outStr;
		}
        
        public static int GetItemID(TypeEQUIPTYPE.EQUIP_TYPE type)
        {
            uint totalCount = TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment);
            for (int i = 0; i < totalCount; ++i)
            {
#if BMGAME_USE_SMALL_MEMORY
                uint itemType = TDB.BMOnlyND_GetColumnIntValueByArrayIndex_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment, (uint)i, (uint)(int)FieldEquipment.FIELD.TYPE);
#else
                uint itemType = TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment, (uint)i, (uint)(int)FieldEquipment.FIELD.TYPE);
#endif
                if (itemType == (int)type)
                {
#if BMGAME_USE_SMALL_MEMORY
					int uid = (int)TDB.BMOnlyND_GetRecordUIDByArrayIndex_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment, (uint)i);
#else
                    int uid = (int)TDB.GetRecordUIDByArrayIndex(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment, (uint)i);
#endif
                    if (Check(uid))
                        return uid;
                    else
                        return -1;
                }
            }
            return -1;
        }
    }
	public class EquipmentEnchant
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Item;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Enchant;
		public static bool Check(int uid)
		{
			if (uid <= 0)
				return false;

#if BMGAME_USE_SMALL_MEMORY
			int result = (int)TDB.BMOnlyND_GetColumnCountByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Enchant, (uint)uid);
#else
            int result = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Enchant, (uint)uid);
#endif
            if (result > 0)
			{
				return true;
			}
			return false;
		}
		
		public static int GetintColumn(int uid, FieldEquipmentEnchant.FIELD type)
		{
#if BMGAME_USE_SMALL_MEMORY
			return (int)TDB.BMOnlyND_GetColumnIntValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Enchant, (uint)uid, (uint)(int)type);
#else
			return (int)TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Enchant, (uint)uid, (uint)(int)type);
#endif
		}
		
		public static float GetFloatColumn(int uid, FieldEquipmentEnchant.FIELD type)
		{
#if BMGAME_USE_SMALL_MEMORY
            float result = TDB.BMOnlyND_GetColumnFloatValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Enchant, (uint)uid, (uint)(int)type);
#else
            float result = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Enchant, (uint)uid, (uint)(int)type);
#endif
            return result;
		}
		
		public static string GetStringColumn(int uid, FieldEquipmentEnchant.FIELD type, bool localKey = false)
		{
			string outStr;
#if BMGAME_USE_SMALL_MEMORY
			outStr = TDB.BMOnlyND_GetColumnStrValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Enchant, (uint)uid, (uint)(int)type).m_string;
#else
			outStr = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Enchant, (uint)uid, (uint)(int)type).m_string;
#endif
			if (localKey)
			{
				return Localization.Get(outStr);
			}
			return outStr;
		}
        
        public static int GetNeedExpNextLevel(int equipmentUID, int level)
        {
		    TypeEQUIPTYPE.EQUIP_TYPE equip_type = (TypeEQUIPTYPE.EQUIP_TYPE)ClientTableDataBaseDefine.Equipment.GetintColumn(equipmentUID, FieldEquipment.FIELD.TYPE);
            int rank = ClientTableDataBaseDefine.Equipment.GetintColumn(equipmentUID, FieldEquipment.FIELD.RANK);
            if (rank < (int)TypeRANKTYPE.RANK.B || rank > (int)TypeRANKTYPE.RANK.G)
                return -1;

            switch (equip_type)
			{
			case TypeEQUIPTYPE.EQUIP_TYPE.WEAPON:
				switch (rank)
				{
				case (int)TypeRANKTYPE.RANK.B: 
					return GetintColumn(level, FieldEquipmentEnchant.FIELD.NEEDEXP_WEAPON_B);
				case (int)TypeRANKTYPE.RANK.A: 
					return GetintColumn(level, FieldEquipmentEnchant.FIELD.NEEDEXP_WEAPON_A);
				case (int)TypeRANKTYPE.RANK.S: 
					return GetintColumn(level, FieldEquipmentEnchant.FIELD.NEEDEXP_WEAPON_S);
				case (int)TypeRANKTYPE.RANK.SS: 
					return GetintColumn(level, FieldEquipmentEnchant.FIELD.NEEDEXP_WEAPON_SS);
				case (int)TypeRANKTYPE.RANK.SSS: 
					return GetintColumn(level, FieldEquipmentEnchant.FIELD.NEEDEXP_WEAPON_SSS);
				case (int)TypeRANKTYPE.RANK.G: 
					return GetintColumn(level, FieldEquipmentEnchant.FIELD.NEEDEXP_WEAPON_G);
				}
				break;
			case TypeEQUIPTYPE.EQUIP_TYPE.ARMOR:
				switch (rank)
				{
				case (int)TypeRANKTYPE.RANK.B: 
					return GetintColumn(level, FieldEquipmentEnchant.FIELD.NEED_EXP_ARMOR_B);
				case (int)TypeRANKTYPE.RANK.A: 
					return GetintColumn(level, FieldEquipmentEnchant.FIELD.NEED_EXP_ARMOR_A);
				case (int)TypeRANKTYPE.RANK.S: 
					return GetintColumn(level, FieldEquipmentEnchant.FIELD.NEED_EXP_ARMOR_S);
				case (int)TypeRANKTYPE.RANK.SS: 
					return GetintColumn(level, FieldEquipmentEnchant.FIELD.NEED_EXP_ARMOR_SS);
				case (int)TypeRANKTYPE.RANK.SSS: 
					return GetintColumn(level, FieldEquipmentEnchant.FIELD.NEED_EXP_ARMOR_SSS);
				case (int)TypeRANKTYPE.RANK.G: 
					return GetintColumn(level, FieldEquipmentEnchant.FIELD.NEED_EXP_ARMOR_G);
				}
				break;
            }
            return -1;
        }
	}
	public class AccessaryCombine
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Item;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine;
		public static bool Check(int uid)
		{
			if (uid <= 0)
				return false;

#if BMGAME_USE_SMALL_MEMORY
			int result = (int)TDB.BMOnlyND_GetColumnCountByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)uid);
#else
            int result = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)uid);
#endif
            if (result > 0)
			{
				return true;
			}
			return false;
		}
		
		public static int GetintColumn(int uid, FieldAccessaryCombine.FIELD type)
		{
#if BMGAME_USE_SMALL_MEMORY
			return (int)TDB.BMOnlyND_GetColumnIntValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)uid, (uint)(int)type);
#else
			return (int)TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)uid, (uint)(int)type);
#endif
		}
		
		public static float GetFloatColumn(int uid, FieldAccessaryCombine.FIELD type)
		{
#if BMGAME_USE_SMALL_MEMORY
            float result = TDB.BMOnlyND_GetColumnFloatValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)uid, (uint)(int)type);
#else
            float result = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)uid, (uint)(int)type);
#endif
            return result;
		}
		
		public static string GetStringColumn(int uid, FieldAccessaryCombine.FIELD type, bool localKey = false)
		{
			string outStr;
#if BMGAME_USE_SMALL_MEMORY
			outStr = TDB.BMOnlyND_GetColumnStrValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)uid, (uint)(int)type).m_string;
#else
			outStr = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)uid, (uint)(int)type).m_string;
#endif
			if (localKey)
			{
				return Localization.Get(outStr);
			}
			return outStr;
		}
        
        public static int GetRecordCount()
        {
            return (int)TDB.GetRecordCount(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine);
        }

		public static void GetHighRankList(int targetUID, ref List<int> items)
		{
            if (items == null) items = new List<int>();
            int count = GetRecordCount();
            for (int i = 0; i < count; ++i)
            {
#if BMGAME_USE_SMALL_MEMORY
				uint itemUID0 = TDB.BMOnlyND_GetColumnIntValueByArrayIndex_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)i, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID_0);
#else
                uint itemUID0 = TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)i, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID_0);
#endif
                if (itemUID0 == targetUID)
                {
#if BMGAME_USE_SMALL_MEMORY
					itemUID0 = TDB.BMOnlyND_GetColumnIntValueByArrayIndex_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)i, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID);
#else
                    itemUID0 = TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)i, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID);
#endif
                    items.Add((int)itemUID0);
                    continue;
                }

#if BMGAME_USE_SMALL_MEMORY
				uint itemUID1 = TDB.BMOnlyND_GetColumnIntValueByArrayIndex_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)i, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID_1);
#else
                uint itemUID1 = TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)i, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID_1);
#endif
                if (itemUID1 == targetUID)
                {
#if BMGAME_USE_SMALL_MEMORY
					itemUID0 = TDB.BMOnlyND_GetColumnIntValueByArrayIndex_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)i, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID);
#else
                    itemUID0 = TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)i, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID);
#endif
                    items.Add((int)itemUID0);
                    continue;
                }

#if BMGAME_USE_SMALL_MEMORY
				uint itemUID2 = TDB.BMOnlyND_GetColumnIntValueByArrayIndex_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)i, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID_2);
#else
                uint itemUID2 = TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)i, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID_2);
#endif
                if (itemUID2 == targetUID)
                {
#if BMGAME_USE_SMALL_MEMORY
					itemUID0 = TDB.BMOnlyND_GetColumnIntValueByArrayIndex_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)i, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID);
#else
                    itemUID0 = TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)i, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID);
#endif
                    items.Add((int)itemUID0);
                    continue;
                }

#if BMGAME_USE_SMALL_MEMORY
				uint itemUID3 = TDB.BMOnlyND_GetColumnIntValueByArrayIndex_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)i, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID_3);
#else
                uint itemUID3 = TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)i, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID_3);
#endif
                if (itemUID3 == targetUID)
                {
#if BMGAME_USE_SMALL_MEMORY
					itemUID0 = TDB.BMOnlyND_GetColumnIntValueByArrayIndex_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)i, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID);
#else
                    itemUID0 = TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)i, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID);
#endif
                    items.Add((int)itemUID0);
                    continue;
                }

#if BMGAME_USE_SMALL_MEMORY
				uint itemUID4 = TDB.BMOnlyND_GetColumnIntValueByArrayIndex_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)i, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID_4);
#else
                uint itemUID4 = TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)i, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID_4);
#endif
                if (itemUID4 == targetUID)
                {
#if BMGAME_USE_SMALL_MEMORY
					itemUID0 = TDB.BMOnlyND_GetColumnIntValueByArrayIndex_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)i, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID);
#else
                    itemUID0 = TDB.GetColumnIntValueByArrayIndex(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, (uint)i, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID);
#endif
                    items.Add((int)itemUID0);
                }
            }
		}
		public static void GetLowhRankList(int resultItemUID, ref List<int> items, ref List<int> itemCounts)
		{
			uint recordID = (uint)ClientTableDataBaseDefine.Equipment.GetintColumn(resultItemUID, FieldEquipment.FIELD.ACCESSARY_COMBINE_ID);
			if (Check((int)recordID) == false)
				return;

            if (items == null) items = new List<int>();

#if BMGAME_USE_SMALL_MEMORY
			uint uid = TDB.BMOnlyND_GetColumnIntValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID_0);
			TypeREWARDTYPE.REWARD_TYPE rewardType = (TypeREWARDTYPE.REWARD_TYPE)(int)TDB.BMOnlyND_GetColumnIntValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_TYPE_0);
#else
            uint uid = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID_0);
            TypeREWARDTYPE.REWARD_TYPE rewardType = (TypeREWARDTYPE.REWARD_TYPE)(int)TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_TYPE_0);
#endif
			switch (rewardType)
			{
			case TypeREWARDTYPE.REWARD_TYPE.ITEM_MATERIAL:
				if (ClientTableDataBaseDefine.Material.Check((int)uid))
				{
					items.Add((int)uid);
#if BMGAME_USE_SMALL_MEMORY
					uid = TDB.BMOnlyND_GetColumnIntValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_COUNT_0);
#else
                    uid = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_COUNT_0);
#endif
                    itemCounts.Add((int)uid);
				}
				break;
			case TypeREWARDTYPE.REWARD_TYPE.ITEM_EQUIPMENT:
				if (ClientTableDataBaseDefine.Equipment.Check((int)uid))
				{
					items.Add((int)uid);
#if BMGAME_USE_SMALL_MEMORY
					uid = TDB.BMOnlyND_GetColumnIntValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_COUNT_0);
#else
                    uid = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_COUNT_0);
#endif
                    itemCounts.Add((int)uid);
				}
				break;
			}

#if BMGAME_USE_SMALL_MEMORY
			uid = TDB.BMOnlyND_GetColumnIntValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID_1);
		    rewardType = (TypeREWARDTYPE.REWARD_TYPE)(int)TDB.BMOnlyND_GetColumnIntValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_TYPE_1);
#else
            uid = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID_1);
            rewardType = (TypeREWARDTYPE.REWARD_TYPE)(int)TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_TYPE_1);
#endif
            if ((rewardType == TypeREWARDTYPE.REWARD_TYPE.ITEM_MATERIAL && ClientTableDataBaseDefine.Material.Check((int)uid)) || (rewardType == TypeREWARDTYPE.REWARD_TYPE.ITEM_EQUIPMENT && ClientTableDataBaseDefine.Equipment.Check((int)uid)))
			{
				items.Add((int)uid);
#if BMGAME_USE_SMALL_MEMORY
				uid = TDB.BMOnlyND_GetColumnIntValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_COUNT_1);
#else
                uid = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_COUNT_1);
#endif
                itemCounts.Add((int)uid);
			}
			else
			{
				return;
			}
#if BMGAME_USE_SMALL_MEMORY
			uid = TDB.BMOnlyND_GetColumnIntValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID_2);
			rewardType = (TypeREWARDTYPE.REWARD_TYPE)(int)TDB.BMOnlyND_GetColumnIntValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_TYPE_2);
#else
            uid = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID_2);
            rewardType = (TypeREWARDTYPE.REWARD_TYPE)(int)TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_TYPE_2);
#endif
            if ((rewardType == TypeREWARDTYPE.REWARD_TYPE.ITEM_MATERIAL && ClientTableDataBaseDefine.Material.Check((int)uid)) || (rewardType == TypeREWARDTYPE.REWARD_TYPE.ITEM_EQUIPMENT && ClientTableDataBaseDefine.Equipment.Check((int)uid)))
			{
				items.Add((int)uid);
#if BMGAME_USE_SMALL_MEMORY
				uid = TDB.BMOnlyND_GetColumnIntValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_COUNT_2);
#else
                uid = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_COUNT_2);
#endif
                itemCounts.Add((int)uid);
			}
			else
			{
				return;
			}
#if BMGAME_USE_SMALL_MEMORY
			uid = TDB.BMOnlyND_GetColumnIntValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID_3);
			rewardType = (TypeREWARDTYPE.REWARD_TYPE)(int)TDB.BMOnlyND_GetColumnIntValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_TYPE_3);
#else
            uid = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID_3);
            rewardType = (TypeREWARDTYPE.REWARD_TYPE)(int)TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_TYPE_3);
#endif
            if ((rewardType == TypeREWARDTYPE.REWARD_TYPE.ITEM_MATERIAL && ClientTableDataBaseDefine.Material.Check((int)uid)) || (rewardType == TypeREWARDTYPE.REWARD_TYPE.ITEM_EQUIPMENT && ClientTableDataBaseDefine.Equipment.Check((int)uid)))
			{
				items.Add((int)uid);
#if BMGAME_USE_SMALL_MEMORY
				uid = TDB.BMOnlyND_GetColumnIntValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_COUNT_3);
#else
                uid = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_COUNT_3);
#endif
                itemCounts.Add((int)uid);
			}
			else
			{
				return;
			}
#if BMGAME_USE_SMALL_MEMORY
			uid = TDB.BMOnlyND_GetColumnIntValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID_4);
			rewardType = (TypeREWARDTYPE.REWARD_TYPE)(int)TDB.BMOnlyND_GetColumnIntValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_TYPE_4);
#else
            uid = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_UID_4);
            rewardType = (TypeREWARDTYPE.REWARD_TYPE)(int)TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_TYPE_4);
#endif
            if ((rewardType == TypeREWARDTYPE.REWARD_TYPE.ITEM_MATERIAL && ClientTableDataBaseDefine.Material.Check((int)uid)) || (rewardType == TypeREWARDTYPE.REWARD_TYPE.ITEM_EQUIPMENT && ClientTableDataBaseDefine.Equipment.Check((int)uid)))
			{
				items.Add((int)uid);
#if BMGAME_USE_SMALL_MEMORY
				uid = TDB.BMOnlyND_GetColumnIntValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_COUNT_4);
#else
                uid = TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine, recordID, (uint)(int)FieldAccessaryCombine.FIELD.ITEM_COUNT_4);
#endif
                itemCounts.Add((int)uid);
			}
			else
			{
				return;
			}
		}
    }
	public class EquipmentRandomStatus
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Item;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Random_Status;
		public static bool Check(int Option_ID)
		{
			if (Option_ID <= 0)
				return false;

#if BMGAME_USE_SMALL_MEMORY
			int result = (int)TDB.BMOnlyND_GetColumnCountByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Random_Status, (uint)Option_ID);
#else
            int result = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Random_Status, (uint)Option_ID);
#endif
            if (result > 0)
			{
				return true;
			}
			return false;
		}
		
		public static int GetintColumn(int Option_ID, FieldEquipmentRandomStatus.FIELD type)
		{
#if BMGAME_USE_SMALL_MEMORY
			return (int)TDB.BMOnlyND_GetColumnIntValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Random_Status, (uint)Option_ID, (uint)(int)type);
#else
			return (int)TDB.GetColumnIntValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Random_Status, (uint)Option_ID, (uint)(int)type);
#endif
		}
		
		public static float GetFloatColumn(int Option_ID, FieldEquipmentRandomStatus.FIELD type)
		{
#if BMGAME_USE_SMALL_MEMORY
            float result = TDB.BMOnlyND_GetColumnFloatValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Random_Status, (uint)Option_ID, (uint)(int)type);
#else
            float result = TDB.GetColumnFloatValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Random_Status, (uint)Option_ID, (uint)(int)type);
#endif
            return result;
		}
		
		public static string GetStringColumn(int Option_ID, FieldEquipmentRandomStatus.FIELD type, bool localKey = false)
		{
			string outStr;
#if BMGAME_USE_SMALL_MEMORY
			outStr = TDB.BMOnlyND_GetColumnStrValueByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Random_Status, (uint)Option_ID, (uint)(int)type).m_string;
#else
			outStr = TDB.GetColumnStrValueByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Random_Status, (uint)Option_ID, (uint)(int)type).m_string;
#endif
			if (localKey)
			{
				return Localization.Get(outStr);
			}
			return outStr;
		}
		
	}
	public partial class Convert_Random_Option
	{
		public const ClientTDBDefine.ClientTDBPath path = ClientTDBDefine.ClientTDBPath.Item;
		public const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG table = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Convert_Random_Option;
		public static bool Check(int uid)
		{
			if (uid <= 0)
				return false;

#if BMGAME_USE_SMALL_MEMORY
			int result = (int)TDB.BMOnlyND_GetColumnCountByUID_Page(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Convert_Random_Option, (uint)uid);
#else
			int result = (int)TDB.GetColumnCountByUID(ClientTDBDefine.ClientTDBPath.Item, DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Convert_Random_Option, (uint)uid);
#endif
			if (result > 0)
			{
				return true;
			}
			return false;
		}
	}
}
