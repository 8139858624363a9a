// Stand-in game server: the requests of items, equipment, materials, store, gacha and laboratory.
// Each reply is written in the order the client's handler parses it (ItemDataManager,
// ItemDataMaterialManager, EquipCraftingPage, DecompositionPage, ForgeEquipRemodelingTabPage,
// ProductionTabPage, StorePreloadManager, HeroGachaBuyPage, LaboratoryManager). What a request
// changes in the account reaches the client first as the pushes its managers read (inserted and
// deleted items and heroes, material counts, currencies), then the reply. Prices and results come
// from the table data as the client's own pages compute them; see TableData and store.txt.
using System;
using System.Collections.Generic;
using System.Linq;
using Client_Header;
using ClientNetwork;

namespace GameServer
{
	public static class ItemHandlers
	{
		const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG Equipment = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment;
		const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG Material = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Material;
		const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG Store = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Store_Store;

		/// <summary>The research time of a laboratory slot; no table the client loads gives one.</summary>
		public static TimeSpan ResearchTime = TimeSpan.FromHours(1);

		/// <summary>The wait before a free summon is free again.</summary>
		public const uint FreeGachaCoolSeconds = 24 * 3600;

		static readonly Random random = new Random();

		public static void Register(Dictionary<ushort, RequestHandler> h)
		{
			h[(ushort)CLIENT_PROTOCOL.C2S_HERO_EQUIP] = Equip;
			h[(ushort)CLIENT_PROTOCOL.C2S_HERO_UNEQUIP] = Unequip;
			h[(ushort)CLIENT_PROTOCOL.C2S_ITEM_ENCHANT_LV_UP] = Enchant;
			h[(ushort)CLIENT_PROTOCOL.C2S_ITEM_MAX_ENCHANT_LV_UP] = Crafting;
			h[(ushort)CLIENT_PROTOCOL.C2S_ITEM_RANKUP] = RankUp;
			h[(ushort)CLIENT_PROTOCOL.C2S_ITEM_SELL] = ItemSell;
			h[(ushort)CLIENT_PROTOCOL.C2S_MATERIAL_SELL] = MaterialSell;
			h[(ushort)CLIENT_PROTOCOL.CM_QRY_ITEM_COMBINE] = Combine;
			h[(ushort)CLIENT_PROTOCOL.CM_QRY_INVENTORY_ITEM_ENCHANT] = InventoryEnchant;
			h[(ushort)CLIENT_PROTOCOL.CM_QRY_ADVENTURE_DISASSEMBLE] = Decomposition;
			h[(ushort)CLIENT_PROTOCOL.CM_QRY_ADVENTURE_REMODELING] = Remodeling;
			h[(ushort)CLIENT_PROTOCOL.CM_QRY_ADVENTURE_MELTING] = Melting;
			h[(ushort)CLIENT_PROTOCOL.C2S_STORE_ENTER] = StoreEnter;
			h[(ushort)CLIENT_PROTOCOL.C2S_STORE_ITEM_BUY] = StoreBuy;
			h[(ushort)CLIENT_PROTOCOL.C2S_GACHA_STORE_ITEM_BUY] = Gacha;
			h[(ushort)CLIENT_PROTOCOL.CM_QRY_ADVENTURE_LABORATORY_START] = ResearchStart;
			h[(ushort)CLIENT_PROTOCOL.CM_QRY_ADVENTURE_LABORATORY_COMPLETE] = ResearchComplete;
			h[(ushort)CLIENT_PROTOCOL.CM_QRY_ADVENTURE_LABORATORY_COMPLETE_IMMEDIATELY_BY_GARNET] = ResearchCompleteNow;
			h[(ushort)CLIENT_PROTOCOL.CM_QRY_ADVENTURE_LABORATORY_NEW_SLOT_OPEN] = SlotOpen;
		}

		#region Pushes

		public static void SendGold(Session s, ServerAccount a)
		{
			s.Send(Wire.Packet((int)EN_NETWORK.ACK.UPDATE_GOLD).W(Wire.OK).W(a.Gold), "gold=" + a.Gold);
		}

		public static void SendGarnet(Session s, ServerAccount a)
		{
			s.Send(Wire.Packet((int)EN_NETWORK.ACK.UPDATE_GARNET).W(Wire.OK).W(a.Garnet), "garnet=" + a.Garnet);
		}

		public static void SendFreeGarnet(Session s, ServerAccount a)
		{
			s.Send(Wire.Packet((int)EN_NETWORK.ACK.UPDATE_FREEGARNET).W(Wire.OK).W(a.FreeGarnet), "free garnet=" + a.FreeGarnet);
		}

		public static void SendCrystal(Session s, ServerAccount a)
		{
			s.Send(Wire.Packet((int)EN_NETWORK.ACK.UPDATE_CRYSTAL).W(Wire.OK).W(a.Crystal), "crystal=" + a.Crystal);
		}

		public static void SendFriendship(Session s, ServerAccount a)
		{
			s.Send(Wire.Packet((int)EN_NETWORK.ACK.UPDATE_FRIENDSHIP_POINT).W(Wire.OK).W(a.FriendshipPoint), "friendship=" + a.FriendshipPoint);
		}

		public static void SendArenaCoin(Session s, ServerAccount a)
		{
			s.Send(Wire.Packet((int)EN_NETWORK.ACK.UPDATE_ARENA_COIN).W(Wire.OK).W(a.ArenaCoin), "arena coin=" + a.ArenaCoin);
		}

		public static void SendMandolin(Session s, ServerAccount a)
		{
			s.Send(Wire.Packet((int)EN_NETWORK.ACK.UPDATE_MANDOLIN).W(Wire.OK).W(a.Mandolin).W(a.MaxMandolin).W(a.KeyChargeSeconds),
				a.Mandolin + "/" + a.MaxMandolin);
		}

		public static void SendMaterial(Session s, ServerAccount a, int id)
		{
			uint count = a.MaterialCount((short)id);
			s.Send(Wire.Packet((int)EN_NETWORK.ACK.UPDATE_MATERIAL_INFO).W(Wire.OK).W((short)id).W(count), "material " + id + " x" + count);
		}

		/// <summary>A new item, or an item's new state (the client replaces the entry of that key).</summary>
		public static void SendItem(Session s, OwnedItem item)
		{
			PacketSend p = Wire.Packet((int)EN_NETWORK.ACK.INSERT_ITEM_INFO).W(Wire.OK);
			LoginHandlers.WriteItem(p, item);
			s.Send(p, "item " + item.Key + " (" + item.TableId + ") level " + item.Level);
		}

		public static void SendItemDeleted(Session s, long key)
		{
			s.Send(Wire.Packet((int)EN_NETWORK.ACK.DELETE_ITEM_INFO).W(Wire.OK).W(key), "item " + key);
		}

		public static void SendHero(Session s, OwnedHero hero)
		{
			PacketSend p = Wire.Packet((int)EN_NETWORK.ACK.INSERT_HERO_INFO).W(Wire.OK);
			LoginHandlers.WriteHero(p, hero);
			s.Send(p, "hero " + hero.Key + " (" + hero.TableId + ") " + hero.Star + " stars");
		}

		public static void SendGachaCoolTimes(Session s, ServerAccount a)
		{
			s.Send(Wire.Packet((int)EN_NETWORK.ACK.GET_GACHA_STORE_INFO).W(Wire.OK).W(a.GachaGarnetCoolTime).W(a.GachaFriendCoolTime),
				"free summons at " + a.GachaGarnetCoolTime + " / " + a.GachaFriendCoolTime);
		}

		/// <summary>
		/// Takes a price in a store cost type and pushes the new balance. Garnet prices take free
		/// garnet first, then paid garnet, as the client counts both. False (nothing taken) with the
		/// shortage flag when the account has too little.
		/// </summary>
		public static bool Pay(Session s, ServerAccount a, TypeCOSTTYPE.COST_TYPE type, int amount, out EN_MESSAGE_FLAG.FLAG shortage)
		{
			shortage = EN_MESSAGE_FLAG.FLAG.MSG_OK;
			if (amount <= 0)
				return true;

			switch (type)
			{
			case TypeCOSTTYPE.COST_TYPE.GOLD:
				if (a.Gold < amount) { shortage = EN_MESSAGE_FLAG.FLAG.MSG_GOLD_SHORTAGE; return false; }
				a.Gold -= amount;
				SendGold(s, a);
				return true;
			case TypeCOSTTYPE.COST_TYPE.GARNET:
			case TypeCOSTTYPE.COST_TYPE.FREE_GARNET:
			case TypeCOSTTYPE.COST_TYPE.COST_PAIDGARNET:
			{
				if (a.Garnet + a.FreeGarnet < amount) { shortage = EN_MESSAGE_FLAG.FLAG.MSG_GARNET_SHORTAGE; return false; }
				int free = Math.Min(a.FreeGarnet, amount);
				a.FreeGarnet -= free;
				a.Garnet -= amount - free;
				if (free > 0)
					SendFreeGarnet(s, a);
				if (amount > free)
					SendGarnet(s, a);
				return true;
			}
			case TypeCOSTTYPE.COST_TYPE.CRYSTAL:
				if (a.Crystal < amount) { shortage = EN_MESSAGE_FLAG.FLAG.MSG_CRYSTAL_SHORTAGE; return false; }
				a.Crystal -= amount;
				SendCrystal(s, a);
				return true;
			case TypeCOSTTYPE.COST_TYPE.FRIENDSHIP_POINT:
				if (a.FriendshipPoint < amount) { shortage = EN_MESSAGE_FLAG.FLAG.MSG_FRIENDSHIP_POINT_SHORTAGE; return false; }
				a.FriendshipPoint -= (short)amount;
				SendFriendship(s, a);
				return true;
			case TypeCOSTTYPE.COST_TYPE.PVP_COIN:
				if (a.ArenaCoin < amount) { shortage = EN_MESSAGE_FLAG.FLAG.MSG_ARENA_COIN_SHORTAGE; return false; }
				a.ArenaCoin -= amount;
				SendArenaCoin(s, a);
				return true;
			case TypeCOSTTYPE.COST_TYPE.STAGEKEY:
				if (a.Mandolin < amount) { shortage = EN_MESSAGE_FLAG.FLAG.MSG_MANDOLIN_SHORTAGE; return false; }
				a.Mandolin -= (short)amount;
				SendMandolin(s, a);
				return true;
			default:
				shortage = EN_MESSAGE_FLAG.FLAG.MSG_STORE_IMPOSSIBLE_BUY;
				return false;
			}
		}

		/// <summary>Gives a reward (TypeREWARDTYPE) and pushes what changed; new heroes' keys go to heroKeys.</summary>
		public static void Grant(Session s, ServerAccount a, TypeREWARDTYPE.REWARD_TYPE type, int id, int count, List<long> heroKeys = null)
		{
			switch (type)
			{
			case TypeREWARDTYPE.REWARD_TYPE.GOLD:				a.Gold += count; SendGold(s, a); break;
			case TypeREWARDTYPE.REWARD_TYPE.GARNET:				a.Garnet += count; SendGarnet(s, a); break;
			case TypeREWARDTYPE.REWARD_TYPE.GOLD_DIA_EVENT:		a.FreeGarnet += count; SendFreeGarnet(s, a); break;
			case TypeREWARDTYPE.REWARD_TYPE.CRYSTAL_COIN:		a.Crystal += count; SendCrystal(s, a); break;
			case TypeREWARDTYPE.REWARD_TYPE.FRIENDSHIP_POINT:	a.FriendshipPoint += (short)count; SendFriendship(s, a); break;
			case TypeREWARDTYPE.REWARD_TYPE.PVP_COIN:			a.ArenaCoin += count; SendArenaCoin(s, a); break;
			case TypeREWARDTYPE.REWARD_TYPE.STAGEKEY:			a.Mandolin += (short)count; SendMandolin(s, a); break;
			case TypeREWARDTYPE.REWARD_TYPE.MATERIAL:			a.AddMaterial((short)id, count); SendMaterial(s, a, id); break;
			case TypeREWARDTYPE.REWARD_TYPE.EQUIPMENT:
				for (int i = 0; i < count; ++i)
					SendItem(s, a.NewItem(id));
				break;
			case TypeREWARDTYPE.REWARD_TYPE.HERO:
				for (int i = 0; i < count; ++i)
				{
					OwnedHero hero = a.NewHero(id);
					SendHero(s, hero);
					if (heroKeys != null)
						heroKeys.Add(hero.Key);
				}
				break;
			default:
				Wire.Log("!! reward type " + type + " is not given");
				break;
			}
		}

		/// <summary>Removes items (unequipping them) and pushes each deletion.</summary>
		static void DeleteItems(Session s, ServerAccount a, IEnumerable<OwnedItem> items)
		{
			foreach (OwnedItem item in items.ToList())
			{
				OwnedHero wearer = a.Wearer(item.Key);
				if (wearer != null)
					Unwear(wearer, item.Key);
				a.Items.Remove(item);
				SendItemDeleted(s, item.Key);
			}
		}

		static void Unwear(OwnedHero hero, long itemKey)
		{
			if (hero.WeaponKey == itemKey)
				hero.WeaponKey = 0;
			for (int i = 0; i < hero.EquipKeys.Length; ++i)
				if (hero.EquipKeys[i] == itemKey)
					hero.EquipKeys[i] = 0;
		}

		/// <summary>The items of the keys, or null when a key is unknown, repeated or the excluded one.</summary>
		static List<OwnedItem> ItemsOf(ServerAccount a, IList<long> keys, long except)
		{
			List<OwnedItem> items = new List<OwnedItem>();
			foreach (long key in keys)
			{
				OwnedItem item = a.FindItem(key);
				if (item == null || key == except || items.Contains(item))
					return null;
				items.Add(item);
			}
			return items;
		}

		static long[] ReadKeys(PacketRecv p, int count)
		{
			long[] keys = new long[Math.Max(0, count)];
			for (int i = 0; i < keys.Length; ++i)
				p.parse(ref keys[i]);
			return keys;
		}

		static int ItemInt(int tableId, FieldEquipment.FIELD column)
		{
			return TableData.Int(Equipment, tableId, column);
		}

		#endregion

		#region Equipment

		/// <summary>
		/// Hero key, item key, slot: a weapon (EQUIP_TYPE 1) goes to the weapon place, anything else
		/// to the hero's slot. An item already in that place is replaced and given up, as the
		/// client's equipment page takes it out of the item list; its key comes back last.
		/// </summary>
		static void Equip(Session s, PacketRecv p)
		{
			long heroKey = 0, itemKey = 0;
			byte slot = 0;
			p.parse(ref heroKey);
			p.parse(ref itemKey);
			p.parse(ref slot);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_HERO_EQUIP, "hero " + heroKey + " item " + itemKey + " slot " + slot);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				PacketSend reply = Wire.Packet((int)CLIENT_PROTOCOL.S2C_HERO_EQUIP);
				OwnedHero hero = a.Hero(heroKey);
				OwnedItem item = a.FindItem(itemKey);
				bool weapon = item != null && ItemInt(item.TableId, FieldEquipment.FIELD.EQUIP_TYPE) == (int)TypeEQUIPTYPE.EQUIP_TYPE.WEAPON;
				EN_MESSAGE_FLAG.FLAG flag = hero == null ? EN_MESSAGE_FLAG.FLAG.MSG_HERO_NOT_FIND
					: item == null ? EN_MESSAGE_FLAG.FLAG.MSG_ITEM_NOT_FIND
					: !weapon && slot >= hero.EquipKeys.Length ? EN_MESSAGE_FLAG.FLAG.MSG_INVALID_HERO_ITEM_SLOT
					: EN_MESSAGE_FLAG.FLAG.MSG_OK;
				if (flag != EN_MESSAGE_FLAG.FLAG.MSG_OK)
				{
					s.Send(reply.W((short)flag), flag.ToString());
					return;
				}

				OwnedHero wearer = a.Wearer(itemKey);
				if (wearer != null)
					Unwear(wearer, itemKey);
				long unload = weapon ? hero.WeaponKey : hero.EquipKeys[slot];
				if (weapon)
					hero.WeaponKey = itemKey;
				else
					hero.EquipKeys[slot] = itemKey;
				if (unload != 0)
					a.Items.RemoveAll(i => i.Key == unload);

				s.Send(reply.W(Wire.OK).W(heroKey).W(itemKey).W(slot).W(unload),
					"ok" + (weapon ? " (weapon)" : "") + (unload != 0 ? ", replaced item " + unload : ""));
			}
		}

		/// <summary>
		/// Hero key, item key: the item leaves the hero and stays in the inventory, for the item's
		/// equip_return_crystal in crystal, as the equipment page counts it before it asks.
		/// </summary>
		static void Unequip(Session s, PacketRecv p)
		{
			long heroKey = 0, itemKey = 0;
			p.parse(ref heroKey);
			p.parse(ref itemKey);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_HERO_UNEQUIP, "hero " + heroKey + " item " + itemKey);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				PacketSend reply = Wire.Packet((int)CLIENT_PROTOCOL.S2C_HERO_UNEQUIP);
				OwnedHero hero = a.Hero(heroKey);
				OwnedItem item = a.FindItem(itemKey);
				int cost = item == null ? 0 : ItemInt(item.TableId, FieldEquipment.FIELD.equip_return_crystal);
				EN_MESSAGE_FLAG.FLAG flag = hero == null ? EN_MESSAGE_FLAG.FLAG.MSG_HERO_NOT_FIND
					: item == null ? EN_MESSAGE_FLAG.FLAG.MSG_ITEM_NOT_FIND
					: a.Wearer(itemKey) != hero ? EN_MESSAGE_FLAG.FLAG.MSG_ITEM_NOT_EQUIPED
					: EN_MESSAGE_FLAG.FLAG.MSG_OK;
				if (flag == EN_MESSAGE_FLAG.FLAG.MSG_OK)
					Pay(s, a, TypeCOSTTYPE.COST_TYPE.CRYSTAL, cost, out flag);	// MSG_CRYSTAL_SHORTAGE when short
				if (flag != EN_MESSAGE_FLAG.FLAG.MSG_OK)
				{
					s.Send(reply.W((short)flag), flag.ToString());
					return;
				}
				Unwear(hero, itemKey);
				s.Send(reply.W(Wire.OK).W(heroKey).W(itemKey), "ok for " + cost + " crystal");
			}
		}

		/// <summary>
		/// The enchant exp one level needs, as ClientGameDefine.GetItemEnchantExpInfo reads it: the
		/// Equipment_Enchant row of the level, the WEAPON_EXP (type 1) or ADD_STAT_EXP (type 2) column
		/// of the item's RARING_INDEX 1 to 6. False where the client's lookup fails.
		/// </summary>
		static bool NeedExp(int tableId, int level, out int need)
		{
			need = 0;
			int type = ItemInt(tableId, FieldEquipment.FIELD.EQUIP_TYPE);
			int grade = ItemInt(tableId, FieldEquipment.FIELD.RARING_INDEX);
			if (level < 1)
				return false;
			if (type != 1 && type != 2)
				return true;
			if (grade < 1 || grade > 6)
				return false;
			FieldEquipmentEnchant.FIELD first = type == 1 ? FieldEquipmentEnchant.FIELD.WEAPON_EXP_1 : FieldEquipmentEnchant.FIELD.ADD_STAT_EXP_1;
			need = TableData.Int(DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Enchant, level, (int)first + grade - 1);
			return true;
		}

		static int LimitLevel(OwnedItem item)
		{
			return 30 + 4 * item.Crafting;
		}

		/// <summary>
		/// Item key, short count, material keys. As the enchant page counts it
		/// (ClientGameDefine.GetEnchantCost): the materials' ENCHANT_EXP is added, each level the
		/// Equipment_Enchant exp allows is taken up to the limit (30 + 4 per crafting; at the limit the
		/// rest is dropped), and the item's ENCHANT_COST per material is paid in gold. The materials
		/// are given up.
		/// </summary>
		static void Enchant(Session s, PacketRecv p)
		{
			long itemKey = 0;
			short count = 0;
			p.parse(ref itemKey);
			p.parse(ref count);
			long[] keys = ReadKeys(p, count);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_ITEM_ENCHANT_LV_UP, "item " + itemKey + " materials " + string.Join(",", keys));
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				PacketSend reply = Wire.Packet((int)CLIENT_PROTOCOL.S2C_ITEM_ENCHANT_LV_UP);
				OwnedItem item = a.FindItem(itemKey);
				List<OwnedItem> materials = item == null ? null : ItemsOf(a, keys, itemKey);
				int cost = item == null ? 0 : ItemInt(item.TableId, FieldEquipment.FIELD.ENCHANT_COST) * keys.Length;
				EN_MESSAGE_FLAG.FLAG flag = item == null ? EN_MESSAGE_FLAG.FLAG.MSG_ITEM_NOT_FIND
					: materials == null || materials.Count == 0 ? EN_MESSAGE_FLAG.FLAG.MSG_INVALID_FEED_ITEM_INFO
					: item.Level >= LimitLevel(item) ? EN_MESSAGE_FLAG.FLAG.MSG_ITEM_MAX_LEVEL
					: a.Gold < cost ? EN_MESSAGE_FLAG.FLAG.MSG_GOLD_SHORTAGE
					: EN_MESSAGE_FLAG.FLAG.MSG_OK;
				if (flag != EN_MESSAGE_FLAG.FLAG.MSG_OK)
				{
					s.Send(reply.W((short)flag), flag.ToString());
					return;
				}

				int exp = item.Exp + materials.Sum(m => ItemInt(m.TableId, FieldEquipment.FIELD.ENCHANT_EXP));
				int level = item.Level, limit = LimitLevel(item), need;
				while (level < limit && NeedExp(item.TableId, level, out need) && exp >= need)
				{
					exp -= need;
					++level;
				}
				if (level >= limit)
				{
					level = limit;
					exp = 0;
				}

				EN_MESSAGE_FLAG.FLAG shortage;
				Pay(s, a, TypeCOSTTYPE.COST_TYPE.GOLD, cost, out shortage);
				DeleteItems(s, a, materials);
				item.Level = (byte)level;
				item.Exp = exp;
				s.Send(reply.W(Wire.OK).W(itemKey).W(item.Level).W(item.Exp), "level " + item.Level + " exp " + item.Exp + " for " + cost + " gold");
			}
		}

		/// <summary>
		/// Item key, material key: the item's level limit goes up one crafting step (4 levels), the
		/// material is given up, and the gold is Weapon_Ult_Enchant_Info's NEED_GOLD of the grade the
		/// crafting page reads from the limit (30, 35 .. 50 are grades 1 to 5). The client takes the
		/// gold off itself, so no gold push goes out; a refused request leaves the limit as it was.
		/// </summary>
		static void Crafting(Session s, PacketRecv p)
		{
			long itemKey = 0, materialKey = 0;
			p.parse(ref itemKey);
			p.parse(ref materialKey);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_ITEM_MAX_ENCHANT_LV_UP, "item " + itemKey + " material " + materialKey);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				PacketSend reply = Wire.Packet((int)CLIENT_PROTOCOL.S2C_ITEM_MAX_ENCHANT_LV_UP);
				OwnedItem item = a.FindItem(itemKey);
				OwnedItem material = a.FindItem(materialKey);
				int limit = item == null ? 0 : LimitLevel(item);
				int grade = limit >= 30 && limit <= 50 && limit % 5 == 0 ? (limit - 25) / 5 : 0;
				int cost = grade == 0 ? 0 : TableData.Int(DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Weapon_Ult_Enchant_Info, grade, FieldWeaponUltEnchantInfo.FIELD.NEED_GOLD);
				EN_MESSAGE_FLAG.FLAG flag = item == null ? EN_MESSAGE_FLAG.FLAG.MSG_ITEM_NOT_FIND
					: material == null || material == item ? EN_MESSAGE_FLAG.FLAG.MSG_INVALID_FEED_ITEM_INFO
					: a.Gold < cost ? EN_MESSAGE_FLAG.FLAG.MSG_GOLD_SHORTAGE
					: EN_MESSAGE_FLAG.FLAG.MSG_OK;
				if (flag != EN_MESSAGE_FLAG.FLAG.MSG_OK)
				{
					s.Send(reply.W((short)flag).W(itemKey).W((byte)limit).W((ushort)0), flag.ToString());
					return;
				}

				a.Gold -= cost;
				DeleteItems(s, a, new[] { material });
				++item.Crafting;
				s.Send(reply.W(Wire.OK).W(itemKey).W((byte)LimitLevel(item)).W((ushort)cost), "limit " + LimitLevel(item) + " for " + cost + " gold");
			}
		}

		/// <summary>
		/// Item key, short count, material keys: a weapon at its level limit becomes the next grade
		/// of its kind (the Equipment row of the same EQUIP_TYPE with the next higher RANK) at level 1,
		/// giving up one material of the same grade per star, for its ENCHANT_COST per material.
		/// </summary>
		static void RankUp(Session s, PacketRecv p)
		{
			long itemKey = 0;
			short count = 0;
			p.parse(ref itemKey);
			p.parse(ref count);
			long[] keys = ReadKeys(p, count);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_ITEM_RANKUP, "item " + itemKey + " materials " + string.Join(",", keys));
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				PacketSend reply = Wire.Packet((int)CLIENT_PROTOCOL.S2C_ITEM_RANKUP);
				OwnedItem item = a.FindItem(itemKey);
				List<OwnedItem> materials = item == null ? null : ItemsOf(a, keys, itemKey);
				int type = item == null ? 0 : ItemInt(item.TableId, FieldEquipment.FIELD.EQUIP_TYPE);
				int rank = item == null ? 0 : ItemInt(item.TableId, FieldEquipment.FIELD.RANK);
				int next = TableData.Uids(Equipment)
					.Where(u => ItemInt(u, FieldEquipment.FIELD.EQUIP_TYPE) == type && ItemInt(u, FieldEquipment.FIELD.RANK) > rank)
					.OrderBy(u => ItemInt(u, FieldEquipment.FIELD.RANK)).ThenBy(u => u).FirstOrDefault();
				int cost = item == null ? 0 : ItemInt(item.TableId, FieldEquipment.FIELD.ENCHANT_COST) * keys.Length;
				EN_MESSAGE_FLAG.FLAG flag = item == null ? EN_MESSAGE_FLAG.FLAG.MSG_ITEM_NOT_FIND
					: type != (int)TypeEQUIPTYPE.EQUIP_TYPE.WEAPON || next == 0 ? EN_MESSAGE_FLAG.FLAG.MSG_INVALID_ITEM_GRADE
					: item.Level < LimitLevel(item) ? EN_MESSAGE_FLAG.FLAG.MSG_INVALID_ITEM_LEVEL
					: materials == null || materials.Count != Math.Max(1, Math.Min(rank, 5)) || materials.Any(m => ItemInt(m.TableId, FieldEquipment.FIELD.RANK) != rank)
						? EN_MESSAGE_FLAG.FLAG.MSG_INVALID_FEED_ITEM_INFO
					: a.Gold < cost ? EN_MESSAGE_FLAG.FLAG.MSG_GOLD_SHORTAGE
					: EN_MESSAGE_FLAG.FLAG.MSG_OK;
				if (flag != EN_MESSAGE_FLAG.FLAG.MSG_OK)
				{
					s.Send(reply.W((short)flag), flag.ToString());
					return;
				}

				EN_MESSAGE_FLAG.FLAG shortage;
				Pay(s, a, TypeCOSTTYPE.COST_TYPE.GOLD, cost, out shortage);
				DeleteItems(s, a, materials);
				item.TableId = (ushort)next;
				item.Level = 1;
				item.Exp = 0;
				item.Crafting = 0;
				item.RandomType = new byte[3];
				item.RandomValue = new short[3];
				s.Send(reply.W(Wire.OK).W(itemKey).W((short)next), "now item " + next + " for " + cost + " gold");
			}
		}

		/// <summary>Byte count, item keys: each unequipped item goes for its SellPrice in gold.</summary>
		static void ItemSell(Session s, PacketRecv p)
		{
			byte count = 0;
			p.parse(ref count);
			long[] keys = ReadKeys(p, count);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_ITEM_SELL, "items " + string.Join(",", keys));
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				PacketSend reply = Wire.Packet((int)CLIENT_PROTOCOL.S2C_ITEM_SELL);
				List<OwnedItem> items = ItemsOf(a, keys, 0);
				EN_MESSAGE_FLAG.FLAG flag = items == null ? EN_MESSAGE_FLAG.FLAG.MSG_ITEM_NOT_FIND
					: items.Any(i => a.Wearer(i.Key) != null) ? EN_MESSAGE_FLAG.FLAG.MSG_ALREADY_IN_USE
					: EN_MESSAGE_FLAG.FLAG.MSG_OK;
				if (flag != EN_MESSAGE_FLAG.FLAG.MSG_OK)
				{
					s.Send(reply.W((short)flag), flag.ToString());
					return;
				}

				int price = items.Sum(i => ItemInt(i.TableId, FieldEquipment.FIELD.SellPrice));
				DeleteItems(s, a, items);
				Grant(s, a, TypeREWARDTYPE.REWARD_TYPE.GOLD, 0, price);
				s.Send(reply.W(Wire.OK), items.Count + " sold for " + price + " gold");
			}
		}

		/// <summary>Byte count, (ushort material id, int count) pairs: each sold for its "sale" price in gold.</summary>
		static void MaterialSell(Session s, PacketRecv p)
		{
			byte count = 0;
			p.parse(ref count);
			List<KeyValuePair<int, int>> sales = new List<KeyValuePair<int, int>>();
			for (int i = 0; i < count; ++i)
			{
				ushort id = 0;
				int n = 0;
				p.parse(ref id);
				p.parse(ref n);
				sales.Add(new KeyValuePair<int, int>(id, n));
			}
			s.Received((ushort)CLIENT_PROTOCOL.C2S_MATERIAL_SELL, string.Join(", ", sales.Select(m => m.Key + " x" + m.Value)));
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				PacketSend reply = Wire.Packet((int)CLIENT_PROTOCOL.S2C_MATERIAL_SELL);
				bool enough = sales.All(m => m.Value > 0 && a.MaterialCount((short)m.Key) >= sales.Where(o => o.Key == m.Key).Sum(o => (long)o.Value));
				if (!enough)
				{
					s.Send(reply.W((short)EN_MESSAGE_FLAG.FLAG.MSG_MATERIAL_SHORTAGE), "MSG_MATERIAL_SHORTAGE");
					return;
				}

				int price = 0;
				foreach (KeyValuePair<int, int> m in sales)
				{
					price += TableData.Int(Material, m.Key, FieldMaterial.FIELD.sale) * m.Value;
					a.AddMaterial((short)m.Key, -m.Value);
					SendMaterial(s, a, m.Key);
				}
				Grant(s, a, TypeREWARDTYPE.REWARD_TYPE.GOLD, 0, price);
				s.Send(reply.W(Wire.OK), "sold for " + price + " gold");
			}
		}

		/// <summary>
		/// Result item id, ushort count, (ushort id, long key) pairs: the Accessary_Combine recipe that
		/// the result's ACCESSARY_COMBINE_ID names takes its PRICE in gold and its ingredients
		/// (materials by count, equipment by the keys sent) and gives one of the item (RESULT_NUMBER, as
		/// the client's list reads it, names the item too).
		/// </summary>
		static void Combine(Session s, PacketRecv p)
		{
			ushort resultId = 0, count = 0;
			p.parse(ref resultId);
			p.parse(ref count);
			List<long> keys = new List<long>();
			for (int i = 0; i < count; ++i)
			{
				ushort id = 0;
				long key = 0;
				p.parse(ref id);
				p.parse(ref key);
				keys.Add(key);
			}
			s.Received((ushort)CLIENT_PROTOCOL.CM_QRY_ITEM_COMBINE, "result " + resultId + " keys " + string.Join(",", keys));
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG combine = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Accessary_Combine;
				PacketSend reply = Wire.Packet((int)CLIENT_PROTOCOL.SM_REP_ITEM_COMBINE);
				int recipe = ItemInt(resultId, FieldEquipment.FIELD.ACCESSARY_COMBINE_ID);
				_SM_REP_ITEM_COMBINE.SM_REP_ITEM_COMBINE result = _SM_REP_ITEM_COMBINE.SM_REP_ITEM_COMBINE.OK;
				if (!TableData.Has(combine, recipe) || TableData.Int(combine, recipe, FieldAccessaryCombine.FIELD.ITEM_UID) != resultId)
					result = _SM_REP_ITEM_COMBINE.SM_REP_ITEM_COMBINE.NOT_ITEMID;

				// The ingredients: (type, uid, count) in five column triples after ITEM_UID, RESULT_NUMBER, PRICE.
				Dictionary<int, int> materials = new Dictionary<int, int>();
				List<OwnedItem> items = new List<OwnedItem>();
				List<long> freeKeys = keys.Where(k => k != 0).ToList();
				for (int i = 0; i < 5 && result == _SM_REP_ITEM_COMBINE.SM_REP_ITEM_COMBINE.OK; ++i)
				{
					int column = (int)FieldAccessaryCombine.FIELD.ITEM_TYPE_0 + 3 * i;
					TypeREWARDTYPE.REWARD_TYPE type = (TypeREWARDTYPE.REWARD_TYPE)TableData.Int(combine, recipe, column);
					int uid = TableData.Int(combine, recipe, column + 1), need = TableData.Int(combine, recipe, column + 2);
					if (uid == 0 || need <= 0)
						continue;
					if (type == TypeREWARDTYPE.REWARD_TYPE.MATERIAL)
					{
						materials[uid] = (materials.ContainsKey(uid) ? materials[uid] : 0) + need;
						if (a.MaterialCount((short)uid) < materials[uid])
							result = _SM_REP_ITEM_COMBINE.SM_REP_ITEM_COMBINE.NOT_MATERIALL_ITEM_VALUE;
						continue;
					}
					for (int n = 0; n < need && result == 0; ++n)
					{
						OwnedItem item = freeKeys.Select(a.FindItem).FirstOrDefault(it => it != null && it.TableId == uid && !items.Contains(it) && a.Wearer(it.Key) == null);
						if (item == null)
							result = _SM_REP_ITEM_COMBINE.SM_REP_ITEM_COMBINE.NOT_ITEM;
						else
							items.Add(item);
					}
				}
				int price = TableData.Int(combine, recipe, FieldAccessaryCombine.FIELD.PRICE);
				if (result == 0 && a.Gold < price)
					result = _SM_REP_ITEM_COMBINE.SM_REP_ITEM_COMBINE.NOT_GOLD;
				if (result != 0)
				{
					s.Send(reply.W((sbyte)result), result.ToString());
					return;
				}

				EN_MESSAGE_FLAG.FLAG shortage;
				Pay(s, a, TypeCOSTTYPE.COST_TYPE.GOLD, price, out shortage);
				foreach (KeyValuePair<int, int> m in materials)
				{
					a.AddMaterial((short)m.Key, -m.Value);
					SendMaterial(s, a, m.Key);
				}
				DeleteItems(s, a, items);
				Grant(s, a, TypeREWARDTYPE.REWARD_TYPE.EQUIPMENT, resultId, 1);
				s.Send(reply.W((sbyte)0), "made item " + resultId + " for " + price + " gold");
			}
		}

		/// <summary>
		/// ItemDataManager.SendInventoryItemEnchantReq builds this request but never sends it, so it
		/// carries nothing to read; should it come, it is refused.
		/// </summary>
		static void InventoryEnchant(Session s, PacketRecv p)
		{
			s.Received((ushort)CLIENT_PROTOCOL.CM_QRY_INVENTORY_ITEM_ENCHANT, "");
			_SM_REP_INVENTORY_ITEM_ENCHANT.SM_REP_INVENTORY_ITEM_ENCHANT result = _SM_REP_INVENTORY_ITEM_ENCHANT.SM_REP_INVENTORY_ITEM_ENCHANT.UNKNOWN_ERROR;
			s.Send(Wire.Packet((int)CLIENT_PROTOCOL.SM_REP_INVENTORY_ITEM_ENCHANT).W((byte)result), result.ToString());
		}

		/// <summary>
		/// Ushort count, (ushort item id, ushort key) pairs (the page cuts keys to 16 bits): the items
		/// are taken apart for the crystal their equip_return_crystal gives, which the reply's last
		/// field carries; no items come back.
		/// </summary>
		static void Decomposition(Session s, PacketRecv p)
		{
			ushort count = 0;
			p.parse(ref count);
			List<KeyValuePair<ushort, ushort>> picks = new List<KeyValuePair<ushort, ushort>>();
			for (int i = 0; i < count; ++i)
			{
				ushort id = 0, key = 0;
				p.parse(ref id);
				p.parse(ref key);
				picks.Add(new KeyValuePair<ushort, ushort>(id, key));
			}
			s.Received((ushort)CLIENT_PROTOCOL.CM_QRY_ADVENTURE_DISASSEMBLE, string.Join(", ", picks.Select(k => k.Value + " (" + k.Key + ")")));
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				PacketSend reply = Wire.Packet((int)CLIENT_PROTOCOL.SM_REP_ADVENTURE_DISASSEMBLE);
				List<OwnedItem> items = new List<OwnedItem>();
				foreach (KeyValuePair<ushort, ushort> pick in picks)
				{
					OwnedItem item = a.Items.FirstOrDefault(i => (ushort)i.Key == pick.Value && i.TableId == pick.Key && !items.Contains(i));
					if (item == null || a.Wearer(item.Key) != null)
					{
						s.Send(reply.W((sbyte)1), "no such item " + pick.Value);
						return;
					}
					items.Add(item);
				}
				if (items.Count == 0)
				{
					s.Send(reply.W((sbyte)1), "nothing picked");
					return;
				}

				int crystal = items.Sum(i => ItemInt(i.TableId, FieldEquipment.FIELD.equip_return_crystal));
				DeleteItems(s, a, items);
				Grant(s, a, TypeREWARDTYPE.REWARD_TYPE.CRYSTAL_COIN, 0, crystal);
				s.Send(reply.W((sbyte)0).W((ushort)0).W(0u).W((sbyte)0).W((ushort)crystal), items.Count + " taken apart for " + crystal + " crystal");
			}
		}

		/// <summary>
		/// [sbyte 0, hero key | sbyte 1], item key, ushort locked count, 3 sbyte lock flags: the
		/// Convert_Random_Option row of the item's ItemRank and locked count takes its material and
		/// gold, and each unlocked option slot of the rank's (MYSTERY 1, ELITE 2, HEROIC 3, as the
		/// tab shows them) gets a row of Equipment_Random_Status (NAME, VALUE). With every one of
		/// those slots locked it is refused with result 5, as the tab reads it.
		/// </summary>
		static void Remodeling(Session s, PacketRecv p)
		{
			sbyte isItem = 0;
			long heroKey = 0, itemKey = 0;
			ushort lockCount = 0;
			sbyte[] locks = new sbyte[3];
			p.parse(ref isItem);
			if (isItem == 0)
				p.parse(ref heroKey);
			p.parse(ref itemKey);
			p.parse(ref lockCount);
			for (int i = 0; i < 3; ++i)
				p.parse(ref locks[i]);
			s.Received((ushort)CLIENT_PROTOCOL.CM_QRY_ADVENTURE_REMODELING, "item " + itemKey + (heroKey != 0 ? " on hero " + heroKey : "") + " locks " + string.Join(",", locks));
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG convert = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Convert_Random_Option;
				PacketSend reply = Wire.Packet((int)CLIENT_PROTOCOL.SM_REP_ADVENTURE_REMODELING);
				OwnedItem item = a.FindItem(itemKey);
				int locked = locks.Count(l => l == (sbyte)AdventureRemodelingLockType.FLAG.LOCK);
				int rank = item == null ? 0 : ItemInt(item.TableId, FieldEquipment.FIELD.ItemRank);
				int open = rank == (int)TypeITEMRANK.ITEM_RANK.MYSTERY ? 1 : rank == (int)TypeITEMRANK.ITEM_RANK.ELITE ? 2 : rank == (int)TypeITEMRANK.ITEM_RANK.HEROIC ? 3 : 0;
				int row = TableData.Uids(convert).FirstOrDefault(u => TableData.Int(convert, u, 0) == rank && TableData.Int(convert, u, 1) == locked);
				int materialId = TableData.Int(convert, row, FieldConvertRandomOption.FIELD.Convert_Item_ID);
				int materialCount = TableData.Int(convert, row, FieldConvertRandomOption.FIELD.item_num);
				int gold = TableData.Int(convert, row, FieldConvertRandomOption.FIELD.Gold);
				sbyte result = item == null || (isItem == 0 && a.Wearer(itemKey) != a.Hero(heroKey)) || locks.Any(l => l < 0 || l > 1) || lockCount != locked ? (sbyte)1
					: locks.Take(open).All(l => l == (sbyte)AdventureRemodelingLockType.FLAG.LOCK) ? (sbyte)5
					: row == 0 ? (sbyte)6
					: a.MaterialCount((short)materialId) < materialCount ? (sbyte)3
					: a.Gold < gold ? (sbyte)4
					: (sbyte)0;
				if (result != 0)
				{
					s.Send(reply.W(result), "result " + result);
					return;
				}

				EN_MESSAGE_FLAG.FLAG shortage;
				Pay(s, a, TypeCOSTTYPE.COST_TYPE.GOLD, gold, out shortage);
				if (materialCount > 0)
				{
					a.AddMaterial((short)materialId, -materialCount);
					SendMaterial(s, a, materialId);
				}
				List<int> options = TableData.Uids(DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Random_Status);
				for (int i = 0; i < open && options.Count > 0; ++i)
				{
					if (locks[i] == (sbyte)AdventureRemodelingLockType.FLAG.LOCK)
						continue;
					int option;
					lock (random)
						option = options[random.Next(options.Count)];
					item.RandomType[i] = (byte)TableData.Int(DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Random_Status, option, FieldEquipmentRandomStatus.FIELD.NAME);
					item.RandomValue[i] = (short)TableData.Int(DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Equipment_Random_Status, option, 1);
				}
				SendItem(s, item);
				s.Send(reply.W((sbyte)0), "options " + string.Join(",", item.RandomType.Select((t, i) => t + ":" + item.RandomValue[i])));
			}
		}

		/// <summary>
		/// Sbyte, uint manufacture id: one of the Material row the id names is made. The production
		/// page sends id 0, which names none, so it gets result 1 (invalid value).
		/// </summary>
		static void Melting(Session s, PacketRecv p)
		{
			sbyte value = 0;
			uint manufacture = 0;
			p.parse(ref value);
			p.parse(ref manufacture);
			s.Received((ushort)CLIENT_PROTOCOL.CM_QRY_ADVENTURE_MELTING, "value " + value + " manufacture " + manufacture);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				PacketSend reply = Wire.Packet((int)CLIENT_PROTOCOL.SM_REP_ADVENTURE_MELTING);
				if (!TableData.Has(Material, (int)manufacture))
				{
					s.Send(reply.W((sbyte)1), "no material " + manufacture);
					return;
				}
				Grant(s, a, TypeREWARDTYPE.REWARD_TYPE.MATERIAL, (int)manufacture, 1);
				s.Send(reply.W((sbyte)0).W(manufacture).W((ushort)0).W(manufacture).W((sbyte)0).W((ushort)0), "made material " + manufacture);
			}
		}

		#endregion

		#region Store and gacha

		/// <summary>The store page opens: ushort result and the server time its cool times count from.</summary>
		static void StoreEnter(Session s, PacketRecv p)
		{
			s.Received((ushort)CLIENT_PROTOCOL.C2S_STORE_ENTER, "");
			uint now = Wire.Now();
			s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_STORE_ENTER).W((ushort)Wire.OK).W(now), "time=" + now);
		}

		static uint PeriodSeconds(int storeTime)
		{
			switch ((TypeSTORETIME.STORE_TIME)storeTime)
			{
			case TypeSTORETIME.STORE_TIME.HOUR:		return 3600;
			case TypeSTORETIME.STORE_TIME.WEEK:		return 7 * 86400;
			case TypeSTORETIME.STORE_TIME.MONTH:	return 30 * 86400;
			default:								return 86400;
			}
		}

		/// <summary>
		/// Ushort Store row. A row with enInvenExpansion is an inventory expansion: the next
		/// Inven_Slot_Expansion step for its garnet cost (UNIT_COST, RELIC_COST, MATERIAL_COST), and
		/// the reply names the new step. Any other row is paid in COST_TYPE1 x COST1_VALUE1 and gives
		/// its products (store.txt), to the mailbox when enTarget is 1. A row with LIMIT_COUNT is sold
		/// that many times a LIMIT_YN period: its first buy starts the cool time that runs to the
		/// period's end (the count's reset), and the buy count and cool time come back in the reply.
		/// </summary>
		static void StoreBuy(Session s, PacketRecv p)
		{
			ushort index = 0;
			p.parse(ref index);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_STORE_ITEM_BUY, "store item " + index);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				PacketSend reply = Wire.Packet((int)CLIENT_PROTOCOL.S2C_STORE_ITEM_BUY);
				if (!TableData.Has(Store, index))
				{
					s.Send(reply.W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_STORE_NO_THIS_ITEM), "MSG_STORE_NO_THIS_ITEM");
					return;
				}
				EN_MESSAGE_FLAG.FLAG flag;
				TypeINVENEXPANSION.INVEN_EXPANSION expansion = (TypeINVENEXPANSION.INVEN_EXPANSION)TableData.Int(Store, index, FieldStore.FIELD.enInvenExpansion);
				if (expansion != TypeINVENEXPANSION.INVEN_EXPANSION.NONE)
				{
					const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG steps = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Item_Inven_Slot_Expansion;
					short current = expansion == TypeINVENEXPANSION.INVEN_EXPANSION.CHARACTER ? a.HeroSlots
						: expansion == TypeINVENEXPANSION.INVEN_EXPANSION.EQUIPMENT ? a.ItemSlots
						: expansion == TypeINVENEXPANSION.INVEN_EXPANSION.MATERIAL ? a.MaterialSlots : (short)-1;
					int next = current + 1;
					FieldInvenSlotExpansion.FIELD costColumn = expansion == TypeINVENEXPANSION.INVEN_EXPANSION.CHARACTER ? FieldInvenSlotExpansion.FIELD.UNIT_COST
						: expansion == TypeINVENEXPANSION.INVEN_EXPANSION.EQUIPMENT ? FieldInvenSlotExpansion.FIELD.RELIC_COST : FieldInvenSlotExpansion.FIELD.MATERIAL_COST;
					if (current < 0 || !TableData.Has(steps, next))
						flag = EN_MESSAGE_FLAG.FLAG.MSG_STORE_MAX_INVEN_EXPANSION;
					else
						Pay(s, a, TypeCOSTTYPE.COST_TYPE.GARNET, TableData.Int(steps, next, costColumn), out flag);
					if (flag != EN_MESSAGE_FLAG.FLAG.MSG_OK)
					{
						s.Send(reply.W((ushort)flag), flag.ToString());
						return;
					}
					if (expansion == TypeINVENEXPANSION.INVEN_EXPANSION.CHARACTER)
						a.HeroSlots = (short)next;
					else if (expansion == TypeINVENEXPANSION.INVEN_EXPANSION.EQUIPMENT)
						a.ItemSlots = (short)next;
					else
						a.MaterialSlots = (short)next;
					s.Send(reply.W((ushort)Wire.OK).W(index).W((uint)next), expansion + " slots now step " + next);
					return;
				}

				uint now = Wire.Now();
				int limit = TableData.Int(Store, index, FieldStore.FIELD.LIMIT_COUNT);
				StoreEntry entry = a.Store.FirstOrDefault(e => e.Index == index);
				if (entry != null && entry.CoolTime != 0 && entry.CoolTime <= now)
				{
					entry.BuyCount = 0;
					entry.CoolTime = 0;
				}
				if (limit > 0 && entry != null && entry.BuyCount >= limit)
				{
					s.Send(reply.W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_STORE_IMPOSSIBLE_BUY), "MSG_STORE_IMPOSSIBLE_BUY (bought " + entry.BuyCount + "/" + limit + ")");
					return;
				}
				// Stage keys are sold up to the maximum (the client refuses the buy once it is reached).
				List<StoreProduct> products = TableData.Products(index);
				bool keys = products.Any(pr => pr.Type == TypeREWARDTYPE.REWARD_TYPE.STAGEKEY);
				if (keys && a.Mandolin >= a.MaxMandolin)
				{
					s.Send(reply.W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_MANDOLIN_MAX), "MSG_MANDOLIN_MAX (" + a.Mandolin + "/" + a.MaxMandolin + ")");
					return;
				}
				if (!Pay(s, a, (TypeCOSTTYPE.COST_TYPE)TableData.Int(Store, index, FieldStore.FIELD.COST_TYPE1), TableData.Int(Store, index, FieldStore.FIELD.COST1_VALUE1), out flag))
				{
					s.Send(reply.W((ushort)flag), flag.ToString());
					return;
				}

				if (TableData.Int(Store, index, FieldStore.FIELD.enTarget) == (int)TableDBDefine.eItemTarget.eItemTarget_DEPOT)
				{
					foreach (StoreProduct product in products)
						a.Mails.Add(new MailEntry { Key = a.NewKey(), Type = (byte)TypeMAIL.MAIL.STORE, Category = (byte)product.Type, ItemId = (ushort)product.Id, Count = (uint)product.Count, Expire = now + 7 * 86400 });
				}
				else
				{
					foreach (StoreProduct product in products)
						Grant(s, a, product.Type, product.Id, product.Type == TypeREWARDTYPE.REWARD_TYPE.STAGEKEY ? Math.Min(product.Count, a.MaxMandolin - a.Mandolin) : product.Count);
				}

				if (limit > 0)
				{
					if (entry == null)
						a.Store.Add(entry = new StoreEntry { Index = index });
					if (entry.CoolTime == 0)
						entry.CoolTime = now + PeriodSeconds(TableData.Int(Store, index, FieldStore.FIELD.LIMIT_YN));
					++entry.BuyCount;
				}
				reply.W((ushort)Wire.OK).W(index);
				if (TableData.Int(Store, index, FieldStore.FIELD.ePurchaseRestrictedType) == (int)TypeSTOREPURCHASERESTRICTED.STORE_PURCHASE_RESTRICTED.ePURCHASE_RESTRICTED_UNLIMITED)
					reply.W(entry == null ? (ushort)0 : entry.BuyCount).W(entry == null ? 0u : entry.CoolTime);
				s.Send(reply, "bought " + index + (products.Count == 0 ? " (no products in store.txt)" : "") + (entry != null ? " " + entry.BuyCount + "/" + limit : ""));
			}
		}

		/// <summary>
		/// Short summon type (ClientGameDefine.eGachaType, the Gacha_Store row): paid in its
		/// EX_BUY_COM_COST_TYPE x EX_BUY_COM_COST_VALUE; a free one (1 and 6 garnet, 7 friendship)
		/// only once its cool time has run, which then starts again. The heroes come from the Hero
		/// rows with a GACHA_GRADE, one each (eleven for ten garnets, ten for ten friendship points,
		/// as the page's offline draw counts them); they are pushed, then their keys are the reply.
		/// </summary>
		static void Gacha(Session s, PacketRecv p)
		{
			short type = 0;
			p.parse(ref type);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_GACHA_STORE_ITEM_BUY, "type " + (ClientGameDefine.eGachaType)type);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG gachaStore = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Store_Gacha_Store;
				const DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG heroTable = DefineTdbTableIndex.TDB_TABLE_INDEX_FLAG.Hero_Hero;
				PacketSend reply = Wire.Packet((int)CLIENT_PROTOCOL.S2C_GACHA_STORE_ITEM_BUY);
				ClientGameDefine.eGachaType gacha = (ClientGameDefine.eGachaType)type;
				List<int> pool = TableData.Uids(heroTable).Where(u => TableData.Int(heroTable, u, FieldHero.FIELD.GACHA_GRADE) > 0).ToList();
				bool garnetFree = gacha == ClientGameDefine.eGachaType.OneDay || gacha == ClientGameDefine.eGachaType.FreeGarnet;
				bool friendFree = gacha == ClientGameDefine.eGachaType.FreeFriend;
				uint now = Wire.Now();
				EN_MESSAGE_FLAG.FLAG flag = EN_MESSAGE_FLAG.FLAG.MSG_OK;
				if (!TableData.Has(gachaStore, type) || pool.Count == 0)
					flag = EN_MESSAGE_FLAG.FLAG.MSG_STORE_NO_THIS_ITEM;
				else if ((garnetFree && a.GachaGarnetCoolTime > now) || (friendFree && a.GachaFriendCoolTime > now))
					flag = EN_MESSAGE_FLAG.FLAG.MSG_REMAIN_FREE_COOLTIME;
				else
					Pay(s, a, (TypeCOSTTYPE.COST_TYPE)TableData.Int(gachaStore, type, FieldGachaStore.FIELD.EX_BUY_COM_COST_TYPE),
						TableData.Int(gachaStore, type, FieldGachaStore.FIELD.EX_BUY_COM_COST_VALUE), out flag);
				if (flag != EN_MESSAGE_FLAG.FLAG.MSG_OK)
				{
					s.Send(reply.W((short)flag), flag.ToString());
					return;
				}

				if (garnetFree || friendFree)
				{
					if (garnetFree)
						a.GachaGarnetCoolTime = now + FreeGachaCoolSeconds;
					else
						a.GachaFriendCoolTime = now + FreeGachaCoolSeconds;
					SendGachaCoolTimes(s, a);
				}

				int count = gacha == ClientGameDefine.eGachaType.TenGarnet ? 11 : gacha == ClientGameDefine.eGachaType.TenFriend ? 10 : 1;
				List<long> keys = new List<long>();
				for (int i = 0; i < count; ++i)
				{
					int hero;
					lock (random)
						hero = pool[random.Next(pool.Count)];
					Grant(s, a, TypeREWARDTYPE.REWARD_TYPE.HERO, hero, 1, keys);
				}
				reply.W(Wire.OK).W((byte)keys.Count);
				foreach (long key in keys)
					reply.W(key);
				s.Send(reply, keys.Count + " heroes");
				SocialHandlers.CountAchievements(s, a, TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_HERO, keys.Count);
			}
		}

		#endregion

		#region Laboratory

		static void SendLabReply(Session s, ServerAccount a, CLIENT_PROTOCOL id, sbyte result, int slot, string detail)
		{
			PacketSend reply = Wire.Packet((int)id).W(result);
			if (result == 0)
			{
				LoadAdventureLaboratoryInfo record = a.LabSlotRecord(slot);
				reply.Add(ref record);
			}
			s.Send(reply, detail);
		}

		static bool IsSlot(ServerAccount a, ushort slot)
		{
			return slot < a.LabSlots.Length;
		}

		/// <summary>
		/// Slot, research id, hero effect id: a usable slot starts the research (its id is the recipe
		/// it teaches), ending ResearchTime from now; the client counts no cost for it.
		/// </summary>
		static void ResearchStart(Session s, PacketRecv p)
		{
			ushort slot = 0, research = 0, effect = 0;
			p.parse(ref slot);
			p.parse(ref research);
			p.parse(ref effect);
			s.Received((ushort)CLIENT_PROTOCOL.CM_QRY_ADVENTURE_LABORATORY_START, "slot " + slot + " research " + research + " effect " + effect);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				if (!IsSlot(a, slot) || (a.LabSlots[slot] != (byte)AdventureLaboratorySlotState.ADVENTURE_LABORATORY_SLOT_STATE.SLOT_USABLE
					&& a.LabSlots[slot] != (byte)AdventureLaboratorySlotState.ADVENTURE_LABORATORY_SLOT_STATE.OPEN))
				{
					SendLabReply(s, a, CLIENT_PROTOCOL.SM_REP_ADVENTURE_LABORATORY_START, (sbyte)_SM_REP_ADVENTURE_LABORATORY_START_FLAG.SM_REP_ADVENTURE_LABORATORY_START.INVALID_SLOT, slot, "INVALID_SLOT");
					return;
				}
				a.LabSlots[slot] = (byte)AdventureLaboratorySlotState.ADVENTURE_LABORATORY_SLOT_STATE.PROGRESSING;
				a.LabResearch[slot] = research;
				a.LabEnd[slot] = DateTime.Now + ResearchTime;
				SendLabReply(s, a, CLIENT_PROTOCOL.SM_REP_ADVENTURE_LABORATORY_START, 0, slot, "research " + research + " until " + a.LabEnd[slot].ToString("HH:mm:ss"));
			}
		}

		/// <summary>
		/// A finished research: its recipe is learnt (kind 2, the recipe id), or, when known already,
		/// it is a duplicate (kind 1) with no rewards; then exp 0, the slot's new state, rank point 0
		/// and the emptied slot record.
		/// </summary>
		static void FinishResearch(Session s, ServerAccount a, CLIENT_PROTOCOL id, int slot)
		{
			uint recipe = a.LabResearch[slot];
			bool known = a.KnowsRecipe(recipe);
			a.LearnRecipe(recipe);
			a.LabSlots[slot] = (byte)AdventureLaboratorySlotState.ADVENTURE_LABORATORY_SLOT_STATE.SLOT_USABLE;
			a.LabResearch[slot] = 0;
			a.LabHero[slot] = 0;
			a.LabEnd[slot] = default(DateTime);

			PacketSend reply = Wire.Packet((int)id).W((sbyte)0);
			if (known)
				reply.W((sbyte)AdventureLaboratoryRecipeDuplicateState.ADVENTURE_LABORATORY_RECIPE_DUPLICATE_STATE.DUPLICATED).W((ushort)0);
			else
				reply.W((sbyte)AdventureLaboratoryRecipeDuplicateState.ADVENTURE_LABORATORY_RECIPE_DUPLICATE_STATE.GET_RECIPE).W(recipe);
			LoadAdventureLaboratoryInfo record = a.LabSlotRecord(slot);
			reply.W(0u).W((sbyte)a.LabSlots[slot]).W((ushort)0);
			reply.Add(ref record);
			s.Send(reply, known ? "recipe " + recipe + " known already" : "learnt recipe " + recipe);
		}

		/// <summary>Slot, hero effect id: a research whose time has run out ends.</summary>
		static void ResearchComplete(Session s, PacketRecv p)
		{
			ushort slot = 0, effect = 0;
			p.parse(ref slot);
			p.parse(ref effect);
			s.Received((ushort)CLIENT_PROTOCOL.CM_QRY_ADVENTURE_LABORATORY_COMPLETE, "slot " + slot + " effect " + effect);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				PacketSend reply = Wire.Packet((int)CLIENT_PROTOCOL.SM_REP_ADVENTURE_LABORATORY_COMPLETE);
				byte state = IsSlot(a, slot) ? a.LabSlots[slot] : (byte)0;
				if (state != (byte)AdventureLaboratorySlotState.ADVENTURE_LABORATORY_SLOT_STATE.PROGRESSING
					&& state != (byte)AdventureLaboratorySlotState.ADVENTURE_LABORATORY_SLOT_STATE.COMPLETE)
				{
					s.Send(reply.W((sbyte)_SM_REP_ADVENTURE_LABORATORY_COMPLETE_FLAG.SM_REP_ADVENTURE_LABORATORY_COMPLETE.INVALID_SLOT), "INVALID_SLOT");
					return;
				}
				if (state == (byte)AdventureLaboratorySlotState.ADVENTURE_LABORATORY_SLOT_STATE.PROGRESSING && a.LabEnd[slot] > DateTime.Now)
				{
					s.Send(reply.W((sbyte)_SM_REP_ADVENTURE_LABORATORY_COMPLETE_FLAG.SM_REP_ADVENTURE_LABORATORY_COMPLETE.INVALID_TIME), "INVALID_TIME (until " + a.LabEnd[slot].ToString("HH:mm:ss") + ")");
					return;
				}
				FinishResearch(s, a, CLIENT_PROTOCOL.SM_REP_ADVENTURE_LABORATORY_COMPLETE, slot);
			}
		}

		/// <summary>
		/// Slot, hero effect id: a running research ends now. Its garnet price is what the slot's
		/// list item counts (CalculateCompleteImmediatelyCost), 0.
		/// </summary>
		static void ResearchCompleteNow(Session s, PacketRecv p)
		{
			ushort slot = 0, effect = 0;
			p.parse(ref slot);
			p.parse(ref effect);
			s.Received((ushort)CLIENT_PROTOCOL.CM_QRY_ADVENTURE_LABORATORY_COMPLETE_IMMEDIATELY_BY_GARNET, "slot " + slot + " effect " + effect);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				PacketSend reply = Wire.Packet((int)CLIENT_PROTOCOL.SM_REP_ADVENTURE_LABORATORY_COMPLETE_IMMEDIATELY_BY_GARNET);
				byte state = IsSlot(a, slot) ? a.LabSlots[slot] : (byte)0;
				if (state != (byte)AdventureLaboratorySlotState.ADVENTURE_LABORATORY_SLOT_STATE.PROGRESSING
					&& state != (byte)AdventureLaboratorySlotState.ADVENTURE_LABORATORY_SLOT_STATE.COMPLETE)
				{
					s.Send(reply.W((sbyte)_SM_REP_ADVENTURE_LABORATORY_COMPLETE_IMMEDIATELY_BY_GARNET_FLAG.SM_REP_ADVENTURE_LABORATORY_COMPLETE_IMMEDIATELY_BY_GARNET.INVALID_SLOT), "INVALID_SLOT");
					return;
				}
				EN_MESSAGE_FLAG.FLAG shortage;
				if (!Pay(s, a, TypeCOSTTYPE.COST_TYPE.GARNET, 0, out shortage))
				{
					s.Send(reply.W((sbyte)_SM_REP_ADVENTURE_LABORATORY_COMPLETE_IMMEDIATELY_BY_GARNET_FLAG.SM_REP_ADVENTURE_LABORATORY_COMPLETE_IMMEDIATELY_BY_GARNET.NOT_ENOUGH_CURRENCY), "NOT_ENOUGH_CURRENCY");
					return;
				}
				FinishResearch(s, a, CLIENT_PROTOCOL.SM_REP_ADVENTURE_LABORATORY_COMPLETE_IMMEDIATELY_BY_GARNET, slot);
			}
		}

		/// <summary>Slot: a locked slot becomes usable; the slot's list item counts no cost for it.</summary>
		static void SlotOpen(Session s, PacketRecv p)
		{
			ushort slot = 0;
			p.parse(ref slot);
			s.Received((ushort)CLIENT_PROTOCOL.CM_QRY_ADVENTURE_LABORATORY_NEW_SLOT_OPEN, "slot " + slot);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				if (!IsSlot(a, slot) || a.LabSlots[slot] != (byte)AdventureLaboratorySlotState.ADVENTURE_LABORATORY_SLOT_STATE.LOCK)
				{
					SendLabReply(s, a, CLIENT_PROTOCOL.SM_REP_ADVENTURE_LABORATORY_NEW_SLOT_OPEN, (sbyte)_SM_REP_ADVENTURE_LABORATORY_NEW_SLOT_OPEN_FLAG.SM_REP_ADVENTURE_LABORATORY_NEW_SLOT_OPEN.INVALID_SLOT, slot, "INVALID_SLOT");
					return;
				}
				a.LabSlots[slot] = (byte)AdventureLaboratorySlotState.ADVENTURE_LABORATORY_SLOT_STATE.SLOT_USABLE;
				SendLabReply(s, a, CLIENT_PROTOCOL.SM_REP_ADVENTURE_LABORATORY_NEW_SLOT_OPEN, 0, slot, "slot " + slot + " open");
			}
		}

		#endregion
	}
}
