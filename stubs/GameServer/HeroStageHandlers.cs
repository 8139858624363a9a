// Stand-in game server: the requests of heroes, decks, stages, daily dungeon, scenario and adventurer association (the raid: RaidHandlers).
// Each reply is written field by field in the order the client's handler reads it (AcquiredUnitList,
// UnitDeckManager, HeroSettingPage, BattleController, DailyDungeonPage/Popup, ScenarioManager,
// RaidManager, AdventurerAssociationManager); costs, rewards and stats come from the tables the client
// reads (data/tdb). What a request changes in the account is pushed the way the client takes it
// unasked: hero insert/delete, material update, item insert, gold/crystal update, currency info.
using System;
using System.Collections.Generic;
using System.Linq;
using Client_Header;
using ClientNetwork;

namespace GameServer
{
	public static class HeroStageHandlers
	{
		const ushort MsgOk = (ushort)EN_MESSAGE_FLAG.FLAG.MSG_OK;

		public static void Register(Dictionary<ushort, RequestHandler> h)
		{
			// Heroes (AcquiredUnitList, HeroSettingPage)
			h[(ushort)CLIENT_PROTOCOL.C2S_HERO_ENCHANT] = HeroEnchant;
			h[(ushort)CLIENT_PROTOCOL.C2S_HERO_SELL] = HeroSell;
			h[(ushort)CLIENT_PROTOCOL.C2S_HERO_EVOLVE] = HeroEvolve;
			h[(ushort)CLIENT_PROTOCOL.C2S_HERO_TRANSCEND] = HeroTranscend;
			h[(ushort)CLIENT_PROTOCOL.C2S_HERO_SLOT_OPEN] = HeroSlotOpen;
			h[(ushort)CLIENT_PROTOCOL.C2S_HERO_SKILLUP] = HeroSkillUp;
			h[(ushort)CLIENT_PROTOCOL.C2S_LEADER_HERO_CHANGE] = LeaderChange;

			// Decks (UnitDeckManager): the decks follow the load-info-done reply, as the server
			// pushes them; nothing asks for them.
			h[(ushort)CLIENT_PROTOCOL.C2S_DECK_SET] = DeckSet;
			RequestHandler loadDone;
			if (h.TryGetValue((ushort)EN_NETWORK.REQ.LOAD_INFO_DONE, out loadDone))
				h[(ushort)EN_NETWORK.REQ.LOAD_INFO_DONE] = (s, p) => { loadDone(s, p); SendDeckInfo(s); };

			// Stages and the battle (BattleController, DailyDungeonPage, ScenarioManager)
			h[(ushort)CLIENT_PROTOCOL.C2S_ADVENTURE_START] = AdventureStart;
			h[(ushort)CLIENT_PROTOCOL.C2S_DAILY_DUNGEON_START] = DailyDungeonStart;
			h[(ushort)CLIENT_PROTOCOL.C2S_BARD_SCENARIO_START] = ScenarioStart;
			h[(ushort)CLIENT_PROTOCOL.C2S_BARD_SCENARIO_NEXT_BATTLE] = ScenarioNextBattle;
			h[(ushort)CLIENT_PROTOCOL.C2S_BATTLE_START] = BattleStart;
			h[(ushort)CLIENT_PROTOCOL.C2S_BATTLE_TURN] = BattleTurn;
			h[(ushort)CLIENT_PROTOCOL.C2S_BATTLE_AUTO] = BattleAuto;
			h[(ushort)CLIENT_PROTOCOL.C2S_BATTLE_MOVE] = BattleMove;
			h[(ushort)CLIENT_PROTOCOL.C2S_BATTLE_MOVE_CANCEL] = BattleMoveCancel;
			h[(ushort)CLIENT_PROTOCOL.C2S_BATTLE_ACTION] = BattleAction;
			h[(ushort)CLIENT_PROTOCOL.C2S_BATTLE_CONTINUE] = BattleContinue;
			h[(ushort)CLIENT_PROTOCOL.C2S_REGAME] = Regame;
			h[(ushort)CLIENT_PROTOCOL.C2S_BATTLE_EXIT] = BattleExit;

			// Daily dungeon
			h[(ushort)CLIENT_PROTOCOL.C2S_DAILY_DUNGEON_INFO] = DailyDungeonInfo;
			h[(ushort)CLIENT_PROTOCOL.C2S_DAILY_DUNGEON_ENTER] = DailyDungeonEnter;
			h[(ushort)CLIENT_PROTOCOL.CM_QRY_DAILY_DUNGEON_START] = DailyDungeonPopupStart;

			// Bard scenario
			h[(ushort)CLIENT_PROTOCOL.C2S_BARD_SCENARIO_INFO] = ScenarioInfo;
			h[(ushort)CLIENT_PROTOCOL.C2S_BARD_SCENARIO_SCENE_REWARD] = ScenarioSceneReward;

			// Adventurer association
			h[(ushort)CLIENT_PROTOCOL.CM_QRY_START_STAGE_ADVENTURE_INFO] = QuestStageStart;
			h[(ushort)CLIENT_PROTOCOL.CM_QRY_COMPELTE_ADVENTRURE] = QuestComplete;
		}

		static StageTables.Table T(string path)
		{
			return StageTables.Get(path);
		}

		static string Flag(EN_MESSAGE_FLAG.FLAG flag)
		{
			return flag == EN_MESSAGE_FLAG.FLAG.MSG_OK ? "ok" : flag.ToString();
		}

		#region Pushes

		static void SendGold(Session s, ServerAccount a)
		{
			s.Send(Wire.Packet((int)EN_NETWORK.ACK.UPDATE_GOLD).W(Wire.OK).W(a.Gold), "gold=" + a.Gold);
		}

		static void SendCrystal(Session s, ServerAccount a)
		{
			s.Send(Wire.Packet((int)EN_NETWORK.ACK.UPDATE_CRYSTAL).W(Wire.OK).W(a.Crystal), "crystal=" + a.Crystal);
		}

		/// <summary>
		/// All currencies at once, the paid and the free garnet apart as in the account info; its handler keeps them
		/// without touching the lobby's menu, so it also works in battle.
		/// </summary>
		internal static void SendCurrency(Session s, ServerAccount a)
		{
			s.Send(Wire.Packet((int)EN_NETWORK.ACK.CURRENCY_INFO).W(Wire.OK).W(a.HeroSlots).W(a.ItemSlots).W(a.MaterialSlots)
				.W(a.Crystal).W(a.Garnet).W(a.FreeGarnet).W(a.Gold).W(a.FriendshipPoint).W(a.ArenaCoin)
				.W(a.Mandolin).W(a.MaxMandolin).W(a.KeyChargeSeconds), "gold=" + a.Gold + " garnet=" + a.Garnet + " mandolin=" + a.Mandolin);
		}

		static void SendDeleteHero(Session s, long key)
		{
			s.Send(Wire.Packet((int)EN_NETWORK.ACK.DELETE_HERO_INFO).W(Wire.OK).W(key), "key=" + key);
		}

		static void SendInsertHero(Session s, OwnedHero h)
		{
			PacketSend p = Wire.Packet((int)EN_NETWORK.ACK.INSERT_HERO_INFO).W(Wire.OK)
				.W(h.Key).W(h.TableId).W(h.Star).W(h.MaxStar).W(h.Level).W(h.Exp).W(h.ItemSlots).W(h.Transcend);
			for (int i = 0; i < 4; ++i)
				p.W(h.Skills[i]);
			p.W(h.WeaponKey);
			for (int i = 0; i < 6; ++i)
				p.W(h.EquipKeys[i]);
			s.Send(p, "key=" + h.Key + " hero " + h.TableId);
		}

		static void SendInsertItem(Session s, OwnedItem i)
		{
			PacketSend p = Wire.Packet((int)EN_NETWORK.ACK.INSERT_ITEM_INFO).W(Wire.OK)
				.W(i.Key).W(i.TableId).W(i.Level).W(i.Crafting).W(i.Exp).W((short)i.RandomType.Count(t => t != 0));
			for (int j = 0; j < 3; ++j)
				p.W(i.RandomType[j]).W(i.RandomValue[j]);
			s.Send(p, "key=" + i.Key + " item " + i.TableId);
		}

		static void SendMaterial(Session s, ServerAccount a, short id)
		{
			s.Send(Wire.Packet((int)EN_NETWORK.ACK.UPDATE_MATERIAL_INFO).W(Wire.OK).W(id).W(a.MaterialCount(id)), "material " + id + " x" + a.MaterialCount(id));
		}

		#endregion

		#region Heroes

		static int MaxLevel(int star)
		{
			return T("Hero/HERO_MAXLEVEL").Int(star, "MAXLEVEL");
		}

		/// <summary>Total exp to reach the level after the given one at the star rank (Hero_Exp TOTAL_EXP_STARn; 0 for level 0).</summary>
		static int TotalExp(int level, int star)
		{
			return level <= 0 ? 0 : T("Hero/Hero_Exp").Int(level, "TOTAL_EXP_STAR" + star);
		}

		/// <summary>The level a total exp reaches, as the reinforce page works it out.</summary>
		static int LevelOfExp(int exp, int star, int maxLevel)
		{
			int level = 0;
			for (int i = 1; i <= maxLevel; ++i)
			{
				if (exp < TotalExp(i, star))
				{
					level = i;
					break;
				}
				level = maxLevel;
			}
			return Math.Max(1, level);
		}

		/// <summary>Heroes the request names as materials: each owned, distinct, not the target and not the leader.</summary>
		static EN_MESSAGE_FLAG.FLAG Materials(ServerAccount a, OwnedHero target, IList<long> keys, out List<OwnedHero> heroes)
		{
			heroes = new List<OwnedHero>();
			foreach (long key in keys.Distinct())
			{
				OwnedHero m = a.Hero(key);
				if (m == null || m == target)
					return EN_MESSAGE_FLAG.FLAG.MSG_HERO_NOT_FIND;
				if (m.Leader)
					return EN_MESSAGE_FLAG.FLAG.MSG_HERO_LEADER_IS;
				heroes.Add(m);
			}
			return EN_MESSAGE_FLAG.FLAG.MSG_OK;
		}

		static void RemoveHeroes(Session s, ServerAccount a, IEnumerable<OwnedHero> heroes)
		{
			foreach (OwnedHero m in heroes.ToList())
			{
				a.RemoveHero(m);
				SendDeleteHero(s, m.Key);
			}
		}

		/// <summary>
		/// Feeding heroes to a hero: gold is the target's heart_point per material; each material
		/// gives its ingredient_experience, half again when it shares the target's attribute (or the
		/// target's attribute is 6), as the reinforce page previews it.
		/// </summary>
		static void HeroEnchant(Session s, PacketRecv p)
		{
			long key = 0;
			byte count = 0;
			p.parse(ref key);
			p.parse(ref count);
			List<long> keys = new List<long>();
			for (int i = 0; i < count; ++i)
			{
				long k = 0;
				p.parse(ref k);
				keys.Add(k);
			}
			s.Received((ushort)CLIENT_PROTOCOL.C2S_HERO_ENCHANT, "hero=" + key + " materials=" + string.Join(",", keys));
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				StageTables.Table hero = T("Hero/Hero");
				OwnedHero target = a.Hero(key);
				List<OwnedHero> materials = null;
				EN_MESSAGE_FLAG.FLAG flag = target == null ? EN_MESSAGE_FLAG.FLAG.MSG_HERO_NOT_FIND : Materials(a, target, keys, out materials);
				int cost = 0, maxLevel = 0;
				if (flag == EN_MESSAGE_FLAG.FLAG.MSG_OK)
				{
					cost = hero.Int(target.TableId, "heart_point") * materials.Count;
					maxLevel = MaxLevel(target.Star);
					if (materials.Count == 0)
						flag = EN_MESSAGE_FLAG.FLAG.MSG_HERO_NOT_FIND;
					else if (target.Level >= maxLevel)
						flag = EN_MESSAGE_FLAG.FLAG.MSG_HERO_LEVEL_MAX;
					else if (a.Gold < cost)
						flag = EN_MESSAGE_FLAG.FLAG.MSG_GOLD_SHORTAGE;
				}
				if (flag != EN_MESSAGE_FLAG.FLAG.MSG_OK)
				{
					s.Send(Wire.Packet((int)MSG_SC_ID.MSG_RECV_SUPPORT_ENCHANT).W((short)flag), Flag(flag));
					return;
				}

				int attribute = hero.Int(target.TableId, "AttributeType");
				int gain = 0;
				foreach (OwnedHero m in materials)
				{
					float rate = hero.Int(m.TableId, "AttributeType") == attribute || attribute == 6 ? 1.5f : 1f;
					gain += (int)(hero.Int(m.TableId, "ingredient_experience") * rate);
				}
				int total = TotalExp(target.Level - 1, target.Star) + (int)target.Exp + gain;
				target.Level = (byte)LevelOfExp(total, target.Star, maxLevel);
				target.Exp = (uint)Math.Max(0, total - TotalExp(target.Level - 1, target.Star));
				a.Gold -= cost;

				RemoveHeroes(s, a, materials);
				SendGold(s, a);
				s.Send(Wire.Packet((int)MSG_SC_ID.MSG_RECV_SUPPORT_ENCHANT).W(Wire.OK).W(target.Key).W(target.Level).W(target.Exp).W((byte)0),
					"ok level=" + target.Level + " exp=" + target.Exp + " (+" + gain + ", -" + cost + " gold)");
			}
		}

		/// <summary>Selling heroes for their HERO_Sell_Gold and HERO_Sell_Crystal.</summary>
		static void HeroSell(Session s, PacketRecv p)
		{
			byte count = 0;
			p.parse(ref count);
			List<long> keys = new List<long>();
			for (int i = 0; i < count; ++i)
			{
				long k = 0;
				p.parse(ref k);
				keys.Add(k);
			}
			s.Received((ushort)CLIENT_PROTOCOL.C2S_HERO_SELL, "heroes=" + string.Join(",", keys));
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				List<OwnedHero> heroes;
				EN_MESSAGE_FLAG.FLAG flag = Materials(a, null, keys, out heroes);
				if (flag == EN_MESSAGE_FLAG.FLAG.MSG_OK && heroes.Count == 0)
					flag = EN_MESSAGE_FLAG.FLAG.MSG_HERO_NOT_FIND;
				if (flag != EN_MESSAGE_FLAG.FLAG.MSG_OK)
				{
					s.Send(Wire.Packet((int)MSG_SC_ID.MSG_RECV_REQ_SELL_HERO).W((short)flag), Flag(flag));
					return;
				}

				StageTables.Table hero = T("Hero/Hero");
				a.Gold += heroes.Sum(m => hero.Int(m.TableId, "HERO_Sell_Gold"));
				a.Crystal += heroes.Sum(m => hero.Int(m.TableId, "HERO_Sell_Crystal"));
				RemoveHeroes(s, a, heroes);
				SendGold(s, a);
				SendCrystal(s, a);
				s.Send(Wire.Packet((int)MSG_SC_ID.MSG_RECV_REQ_SELL_HERO).W(Wire.OK), "ok " + heroes.Count + " sold");
			}
		}

		/// <summary>
		/// Evolving a hero into its EVOLUTION_ID, one star up, at the new hero's MIN_LEVEL; the gold
		/// and materials are the Hero_Evolve row of its UNIT_INIT_PROMOTION_ID.
		/// </summary>
		static void HeroEvolve(Session s, PacketRecv p)
		{
			long key = 0;
			p.parse(ref key);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_HERO_EVOLVE, "hero=" + key);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				StageTables.Table hero = T("Hero/Hero"), evolve = T("Hero/Hero_Evolve");
				OwnedHero target = a.Hero(key);
				EN_MESSAGE_FLAG.FLAG flag = EN_MESSAGE_FLAG.FLAG.MSG_OK;
				int next = 0, promotion = 0, cost = 0;
				List<KeyValuePair<short, int>> needs = new List<KeyValuePair<short, int>>();
				if (target == null)
					flag = EN_MESSAGE_FLAG.FLAG.MSG_HERO_NOT_FIND;
				else
				{
					next = hero.Int(target.TableId, "EVOLUTION_ID");
					promotion = hero.Int(target.TableId, "UNIT_INIT_PROMOTION_ID");
					cost = evolve.Int(promotion, "HERO_PROMOTE_NEED_GOLD");
					for (int i = 1; i <= 3; ++i)
					{
						int id = evolve.Int(promotion, "HERO_PROMOTE_NEED_ITEM" + i + "_UID");
						if (id != 0)
							needs.Add(new KeyValuePair<short, int>((short)id, evolve.Int(promotion, "HERO_PROMOTE_NEED_ITEM" + i + "_COUNT")));
					}
					if (next == 0 || !hero.Has(next) || target.Star >= target.MaxStar)
						flag = EN_MESSAGE_FLAG.FLAG.MSG_HERO_EVOLVE_FULL;
					else if (a.Gold < cost)
						flag = EN_MESSAGE_FLAG.FLAG.MSG_GOLD_SHORTAGE;
					else if (needs.Any(n => a.MaterialCount(n.Key) < n.Value))
						flag = EN_MESSAGE_FLAG.FLAG.MSG_MATERIAL_SHORTAGE;
				}
				if (flag != EN_MESSAGE_FLAG.FLAG.MSG_OK)
				{
					s.Send(Wire.Packet((int)MSG_SC_ID.MSG_RECV_REQ_UPGRADE_HERO).W((short)flag), Flag(flag));
					return;
				}

				a.Gold -= cost;
				foreach (KeyValuePair<short, int> n in needs)
					a.AddMaterial(n.Key, -n.Value);
				target.TableId = (short)next;
				target.Star += 1;
				target.Level = (byte)Math.Max(1, hero.Int(next, "MIN_LEVEL"));
				target.Exp = 0;

				SendGold(s, a);
				foreach (KeyValuePair<short, int> n in needs)
					SendMaterial(s, a, n.Key);
				s.Send(Wire.Packet((int)MSG_SC_ID.MSG_RECV_REQ_UPGRADE_HERO).W(Wire.OK).W(target.Key).W((ushort)target.TableId)
					.W(target.Star).W(target.Level).W(target.Exp), "ok hero " + next + " star " + target.Star);
			}
		}

		/// <summary>One material hero and Hero_Contents_Cost gold (contents 3 at the next transcend step).</summary>
		static void HeroTranscend(Session s, PacketRecv p)
		{
			long key = 0, material = 0;
			p.parse(ref key);
			p.parse(ref material);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_HERO_TRANSCEND, "hero=" + key + " material=" + material);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				StageTables.Table costs = T("Hero/Hero_Contents_Cost");
				OwnedHero target = a.Hero(key);
				List<OwnedHero> materials = null;
				EN_MESSAGE_FLAG.FLAG flag = target == null ? EN_MESSAGE_FLAG.FLAG.MSG_HERO_NOT_FIND : Materials(a, target, new[] { material }, out materials);
				int cost = 0;
				if (flag == EN_MESSAGE_FLAG.FLAG.MSG_OK)
				{
					cost = Math.Max(0, costs.Int(costs.Find("ContentsID", 3, "Filter", target.Transcend + 1), "Cost"));
					if (target.Transcend >= GameDefine.MAX_HERO_UNLOCK_VALUE)
						flag = EN_MESSAGE_FLAG.FLAG.MSG_HERO_TRANSCEND_FULL;
					else if (a.Gold < cost)
						flag = EN_MESSAGE_FLAG.FLAG.MSG_GOLD_SHORTAGE;
				}
				if (flag != EN_MESSAGE_FLAG.FLAG.MSG_OK)
				{
					s.Send(Wire.Packet((int)MSG_SC_ID.MSG_RECV_REQ_TRANSCEND_HERO).W((short)flag), Flag(flag));
					return;
				}

				a.Gold -= cost;
				target.Transcend += 1;
				RemoveHeroes(s, a, materials);
				SendGold(s, a);
				s.Send(Wire.Packet((int)MSG_SC_ID.MSG_RECV_REQ_TRANSCEND_HERO).W(Wire.OK).W(target.Key).W(target.Transcend), "ok transcend " + target.Transcend);
			}
		}

		/// <summary>Opening a hero's next item slot (finality enchant): one material hero and Hero_Contents_Cost gold.</summary>
		static void HeroSlotOpen(Session s, PacketRecv p)
		{
			long key = 0, material = 0;
			p.parse(ref key);
			p.parse(ref material);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_HERO_SLOT_OPEN, "hero=" + key + " material=" + material);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				StageTables.Table costs = T("Hero/Hero_Contents_Cost");
				OwnedHero target = a.Hero(key);
				List<OwnedHero> materials = null;
				EN_MESSAGE_FLAG.FLAG flag = target == null ? EN_MESSAGE_FLAG.FLAG.MSG_HERO_NOT_FIND : Materials(a, target, new[] { material }, out materials);
				int cost = 0;
				if (flag == EN_MESSAGE_FLAG.FLAG.MSG_OK)
				{
					cost = Math.Max(0, costs.Int(costs.Find("cnt", 2, "Type", target.ItemSlots - 2), "Value"));
					if (target.ItemSlots >= target.EquipKeys.Length)
						flag = EN_MESSAGE_FLAG.FLAG.MSG_HERO_SLOT_FULL;
					else if (a.Gold < cost)
						flag = EN_MESSAGE_FLAG.FLAG.MSG_GOLD_SHORTAGE;
				}
				if (flag != EN_MESSAGE_FLAG.FLAG.MSG_OK)
				{
					s.Send(Wire.Packet((int)MSG_SC_ID.MSG_RECV_REQ_FINALITY_ENCHANT).W((short)flag), Flag(flag));
					return;
				}

				a.Gold -= cost;
				target.ItemSlots += 1;
				RemoveHeroes(s, a, materials);
				SendGold(s, a);
				s.Send(Wire.Packet((int)MSG_SC_ID.MSG_RECV_REQ_FINALITY_ENCHANT).W(Wire.OK).W(target.Key).W(target.ItemSlots), "ok slots " + target.ItemSlots);
			}
		}

		static readonly Dictionary<int, string> skillTables = new Dictionary<int, string>
		{
			{ 1, "Skill/Skill_Fire" }, { 2, "Skill/Skill_Water" }, { 3, "Skill/Skill_Wind" }, { 4, "Skill/Skill_Light" }, { 5, "Skill/Skill_Dark" },
		};

		/// <summary>
		/// A skill level up: the first of the hero's skills whose row in its attribute's skill table
		/// names a NEXT_SKILL_INDEX becomes that skill; one material hero and Hero_Contents_Cost row 1.
		/// </summary>
		static void HeroSkillUp(Session s, PacketRecv p)
		{
			long key = 0, material = 0;
			p.parse(ref key);
			p.parse(ref material);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_HERO_SKILLUP, "hero=" + key + " material=" + material);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				OwnedHero target = a.Hero(key);
				List<OwnedHero> materials = null;
				EN_MESSAGE_FLAG.FLAG flag = target == null ? EN_MESSAGE_FLAG.FLAG.MSG_HERO_NOT_FIND : Materials(a, target, new[] { material }, out materials);
				int cost = 0, slot = -1, next = 0;
				if (flag == EN_MESSAGE_FLAG.FLAG.MSG_OK)
				{
					cost = T("Hero/Hero_Contents_Cost").Int(1, "COST");
					string table;
					if (skillTables.TryGetValue(T("Hero/Hero").Int(target.TableId, "ATTRIBUTE"), out table))
						for (int i = 0; i < 4 && slot < 0; ++i)
							if ((next = T(table).Int(target.Skills[i], "NEXT_SKILL_INDEX")) != 0)
								slot = i;
					if (slot < 0)
						flag = EN_MESSAGE_FLAG.FLAG.MSG_SKILL_WRONG;
					else if (a.Gold < cost)
						flag = EN_MESSAGE_FLAG.FLAG.MSG_GOLD_SHORTAGE;
				}
				if (flag != EN_MESSAGE_FLAG.FLAG.MSG_OK)
				{
					s.Send(Wire.Packet((int)MSG_SC_ID.MSG_RECV_REQ_SKILL_ENCHANT).W((short)flag), Flag(flag));
					return;
				}

				a.Gold -= cost;
				target.Skills[slot] = (ushort)next;
				RemoveHeroes(s, a, materials);
				SendGold(s, a);
				s.Send(Wire.Packet((int)MSG_SC_ID.MSG_RECV_REQ_SKILL_ENCHANT).W(Wire.OK).W(target.Key).W((byte)slot).W((ushort)next), "ok slot " + slot + " skill " + next);
			}
		}

		static void LeaderChange(Session s, PacketRecv p)
		{
			long key = 0;
			p.parse(ref key);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_LEADER_HERO_CHANGE, "hero=" + key);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				OwnedHero leader = a.Hero(key);
				if (leader == null)
				{
					s.Send(Wire.Packet((int)EPacketProtocols.PRS_SOCIAL_REP_CHANGE).W((short)EN_MESSAGE_FLAG.FLAG.MSG_HERO_NOT_FIND), "no such hero");
					return;
				}
				foreach (OwnedHero h in a.Heroes)
					h.Leader = h == leader;
				s.Send(Wire.Packet((int)EPacketProtocols.PRS_SOCIAL_REP_CHANGE).W(Wire.OK).W(key), "ok");
			}
		}

		#endregion

		#region Decks

		/// <summary>The decks the client reads: decks 0 to 4, each slot's hero key.</summary>
		static void SendDeckInfo(Session s)
		{
			ServerAccount a = s.Account;
			if (a == null)
				return;
			lock (a)
			{
				PacketSend p = Wire.Packet(PROTOCOL.DECK_INFO_ACK).W(Wire.OK);
				for (int i = 0; i < ServerAccount.DeckCount; ++i)
					foreach (long key in a.Deck(i))
						p.W(key);
				s.Send(p, "adventure deck " + string.Join(",", a.Deck((int)EN_SERVER_COMMON.__DECK__.DECK_ADVENTURE)));
			}
		}

		/// <summary>
		/// Deck kind, 1-based position, hero key (0 empties the slot). A hero already elsewhere in
		/// the deck swaps places with the slot's hero (swap byte 1).
		/// </summary>
		static void DeckSet(Session s, PacketRecv p)
		{
			byte type = 0, position = 0;
			long key = 0;
			p.parse(ref type);
			p.parse(ref position);
			p.parse(ref key);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_DECK_SET, "deck=" + (EN_SERVER_COMMON.__DECK__)type + " position=" + position + " hero=" + key);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				long[] deck = a.Deck(type);
				EN_MESSAGE_FLAG.FLAG flag = EN_MESSAGE_FLAG.FLAG.MSG_OK;
				if (deck == null || position < 1 || position > deck.Length)
					flag = EN_MESSAGE_FLAG.FLAG.MSG_NOT_FIND;
				else if (key != 0 && a.Hero(key) == null)
					flag = EN_MESSAGE_FLAG.FLAG.MSG_HERO_NOT_FIND;
				if (flag != EN_MESSAGE_FLAG.FLAG.MSG_OK)
				{
					s.Send(Wire.Packet(PROTOCOL.DECK_UPDATE_ACK).W((short)flag), Flag(flag));
					return;
				}

				int slot = position - 1;
				int old = key == 0 ? -1 : Array.IndexOf(deck, key);
				byte swap = 0;
				if (old >= 0 && old != slot)
				{
					deck[old] = deck[slot];
					swap = 1;
				}
				deck[slot] = key;
				s.Send(Wire.Packet(PROTOCOL.DECK_UPDATE_ACK).W(Wire.OK).W(type).W(position).W(key).W(swap),
					"ok deck " + string.Join(",", deck) + (swap == 1 ? " (swapped)" : ""));
			}
		}

		#endregion

		#region Stage start

		static FriendEntry Friend(ServerAccount a, long uid)
		{
			return uid == 0 ? null : a.Friends.Concat(a.Recommended).FirstOrDefault(f => f.Uid == uid);
		}

		/// <summary>
		/// Sets up a battle of the stage: checks and takes the stage's NEED_MANDOLIN keys, builds the
		/// units from the deck and the stage's monster group. Returns the error to answer, or MSG_OK.
		/// </summary>
		static EN_MESSAGE_FLAG.FLAG NewBattle(Session s, ServerAccount a, BattleKind kind, int stage, int deck, long friendUid, out StageBattle battle)
		{
			battle = null;
			StageTables.Table stages = T("Stage/Stage_Info");
			if (!stages.Has(stage))
				return EN_MESSAGE_FLAG.FLAG.MSG_NOT_FIND;
			int cost = stages.Int(stage, "NEED_MANDOLIN");
			if (a.Mandolin < cost)
				return EN_MESSAGE_FLAG.FLAG.MSG_MANDOLIN_SHORTAGE;

			battle = new StageBattle { Kind = kind, StageId = (ushort)stage, DeckType = deck };
			FriendEntry friend = Friend(a, friendUid);
			battle.FriendUid = friend == null ? 0 : friend.Uid;
			battle.AddUnits(a, friend);
			if (!battle.Heroes.Any())
			{
				battle = null;
				return EN_MESSAGE_FLAG.FLAG.MSG_HERO_NOT_FIND;
			}
			a.Mandolin -= (short)cost;
			a.Battle = battle;
			return EN_MESSAGE_FLAG.FLAG.MSG_OK;
		}

		/// <summary>The start reply of an adventure or daily dungeon: code (1 = ok), stage, friend byte, accompany, party.</summary>
		static void SendStartReply(Session s, int id, EN_MESSAGE_FLAG.FLAG flag, ushort stage, StageBattle battle)
		{
			PacketSend p = Wire.Packet(id).W((ushort)flag).W(stage);
			if (battle == null)
			{
				s.Send(p.W((byte)0).W((ushort)0).W((byte)0), Flag(flag));
				return;
			}
			List<BattleUnit> party = battle.Heroes.ToList();
			p.W(battle.FriendInBattle).W((ushort)battle.FriendInBattle).W((byte)party.Count);
			for (int i = 0; i < party.Count; ++i)
				p.W((byte)i).W(party[i].TableId).W((uint)party[i].Id);
			s.Send(p, "ok stage " + stage + ", " + party.Count + " heroes");
		}

		static void AdventureStart(Session s, PacketRecv p)
		{
			ushort stage = 0;
			byte relation = 0;
			long friend = 0;
			p.parse(ref stage);
			p.parse(ref relation);
			p.parse(ref friend);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_ADVENTURE_START, "stage=" + stage + " friend=" + friend);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				StageBattle battle;
				EN_MESSAGE_FLAG.FLAG flag = NewBattle(s, a, BattleKind.Adventure, stage, (int)EN_SERVER_COMMON.__DECK__.DECK_ADVENTURE, friend, out battle);
				SendStartReply(s, (int)CLIENT_PROTOCOL.S2C_ADVENTURE_START, flag, stage, battle);
				if (battle == null)
					return;
				SendCurrency(s, a);
				SendUnits(s, battle);
			}
		}

		/// <summary>The daily dungeon's start: its Daily_Dungeon_Info row names the stage; the reply is the adventure start's.</summary>
		static void DailyDungeonStart(Session s, PacketRecv p)
		{
			ushort dungeon = 0;
			byte relation = 0;
			long friend = 0;
			p.parse(ref dungeon);
			p.parse(ref relation);
			p.parse(ref friend);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_DAILY_DUNGEON_START, "dungeon=" + dungeon + " friend=" + friend);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				int stage = T("DailyDungeon/Daily_Dungeon_Info").Int(dungeon, "STAGE_UID");
				StageBattle battle;
				EN_MESSAGE_FLAG.FLAG flag = NewBattle(s, a, BattleKind.DailyDungeon, stage, (int)EN_SERVER_COMMON.__DECK__.DECK_WEEKDAY_DUNGEON, friend, out battle);
				SendStartReply(s, (int)CLIENT_PROTOCOL.S2C_DAILY_DUNGEON_START, flag, (ushort)stage, battle);
				if (battle == null)
					return;
				battle.DungeonId = dungeon;
				SendCurrency(s, a);
				SendUnits(s, battle);
			}
		}

		/// <summary>
		/// A bard scenario stage: code, stage, friend byte, accompany. The units of its first battle
		/// stage (FIRST_STAGE_UID) follow, for the battle after the opening scene.
		/// </summary>
		static void ScenarioStart(Session s, PacketRecv p)
		{
			ushort bard = 0;
			byte relation = 0;
			long friend = 0;
			p.parse(ref bard);
			p.parse(ref relation);
			p.parse(ref friend);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_BARD_SCENARIO_START, "bard stage=" + bard + " friend=" + friend);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				StageTables.Table info = T("Stage/BARDSCENARIO_INFO");
				int stage = info.Int(bard, "FIRST_STAGE_UID");
				StageBattle battle = null;
				EN_MESSAGE_FLAG.FLAG flag = !info.Has(bard) ? EN_MESSAGE_FLAG.FLAG.MSG_NOT_FIND
					: stage == 0 ? EN_MESSAGE_FLAG.FLAG.MSG_OK
					: NewBattle(s, a, BattleKind.Scenario, stage, (int)EN_SERVER_COMMON.__DECK__.DECK_SCENARIO, friend, out battle);
				if (battle != null)
					battle.BardStage = (short)bard;
				byte friendIn = battle == null ? (byte)0 : battle.FriendInBattle;
				s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_BARD_SCENARIO_START).W((ushort)flag).W(bard).W(friendIn).W((ushort)friendIn),
					flag == EN_MESSAGE_FLAG.FLAG.MSG_OK ? "ok bard stage " + bard + (battle == null ? "" : ", battle stage " + stage) : Flag(flag));
				if (battle == null)
					return;
				SendCurrency(s, a);
				SendUnits(s, battle);
			}
		}

		/// <summary>The second battle of a bard stage (SECOND_STAGE_UID): the reply, then its units.</summary>
		static void ScenarioNextBattle(Session s, PacketRecv p)
		{
			ushort bard = 0;
			p.parse(ref bard);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_BARD_SCENARIO_NEXT_BATTLE, "bard stage=" + bard);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				StageBattle old = a.Battle;
				int stage = T("Stage/BARDSCENARIO_INFO").Int(bard, "SECOND_STAGE_UID");
				StageBattle battle = null;
				EN_MESSAGE_FLAG.FLAG flag = stage == 0 || old == null || old.Kind != BattleKind.Scenario || old.BardStage != bard || !old.Won
					? EN_MESSAGE_FLAG.FLAG.MSG_STATE_WRONG
					: T("Stage/Stage_Info").Has(stage) ? EN_MESSAGE_FLAG.FLAG.MSG_OK : EN_MESSAGE_FLAG.FLAG.MSG_NOT_FIND;
				if (flag == EN_MESSAGE_FLAG.FLAG.MSG_OK)
				{
					// The keys were taken at the scenario's start.
					battle = new StageBattle { Kind = BattleKind.Scenario, StageId = (ushort)stage, DeckType = old.DeckType, BardStage = (short)bard, FriendUid = old.FriendUid };
					battle.AddUnits(a, Friend(a, old.FriendUid), old.Units.Max(u => u.Id));
					a.Battle = battle;
				}
				s.Send(Wire.Packet(PROTOCOL.SC_NEXT_BATTLE).W((short)flag).W((short)stage).W((byte)0).W((short)0), Flag(flag) + " stage " + stage);
				if (battle != null)
					SendUnits(s, battle);
			}
		}

		#endregion

		#region Battle

		/// <summary>
		/// One unit as RecvSetUnitInfo reads it: id, team, table id, level, shield, max shield, HP,
		/// dying, condition, tile, direction, base and total status (slots 1 to 19 of UNIT_STATUS each:
		/// max HP, attack, magic, defence, jump, attack range, move, action speed, critical, ... dodge
		/// at 13), four skills (index, use count, cool turn), no buffs, no crowd control.
		/// </summary>
		internal static void WriteUnit(PacketSend p, BattleUnit u)
		{
			p.W(u.Id).W(u.Team).W(u.TableId).W(u.Level).W(0u).W(0u).W((uint)u.Hp).W((byte)0).W((short)0).W(u.Tile).W(u.Direction);
			for (int i = 0; i < 2; ++i)
			{
				p.W(u.MaxHp).W(u.Atk).W((short)0).W(u.Def).W((short)0).W(u.Range).W(u.Move).W(u.Speed).W(u.Cri)
					.W((short)0).W((short)0).W((short)0).W(u.Dodge).W((short)0).W((short)0).W((short)0).W((short)0).W((short)0).W((short)0);
			}
			for (int i = 0; i < 4; ++i)
				p.W(u.Skills[i]).W((byte)0).W((byte)0);
			p.W((byte)0).W((byte)0);
		}

		/// <summary>Hero info (each led by the hero's key), monster info and box info (none).</summary>
		static void SendUnits(Session s, StageBattle b, bool heroesOnly = false)
		{
			List<BattleUnit> heroes = b.Heroes.ToList(), monsters = b.Monsters.ToList();
			PacketSend p = Wire.Packet((int)CLIENT_PROTOCOL.S2C_BATTLE_HERO_INFO).W(MsgOk).W((byte)heroes.Count);
			foreach (BattleUnit u in heroes)
			{
				p.W(u.HeroKey);
				WriteUnit(p, u);
			}
			s.Send(p, heroes.Count + " heroes");
			if (heroesOnly)
				return;

			p = Wire.Packet((int)CLIENT_PROTOCOL.S2C_BATTLE_MONSTER_INFO).W(MsgOk).W((byte)monsters.Count);
			foreach (BattleUnit u in monsters)
				WriteUnit(p, u);
			s.Send(p, monsters.Count + " monsters of stage " + b.StageId);
			s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_BATTLE_BOX_INFO).W(MsgOk).W((byte)0), "0 boxes");
		}

		static StageBattle Battle(ServerAccount a)
		{
			StageBattle b = a.Battle;
			return b != null && b.Started && !b.Ended ? b : null;
		}

		/// <summary>The client has loaded the battle: the reply, then the first turn.</summary>
		static void BattleStart(Session s, PacketRecv p)
		{
			s.Received((ushort)CLIENT_PROTOCOL.C2S_BATTLE_START, "");
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				StageBattle b = a.Battle;
				if (b == null || b.Ended)
				{
					s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_BATTLE_START).W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_STATE_WRONG), "no battle");
					return;
				}
				b.Started = true;
				s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_BATTLE_START).W(MsgOk), "ok");
				NextTurn(s, a, b);
			}
		}

		/// <summary>The client has played a unit's turn: the next unit's turn, or the battle's end.</summary>
		static void BattleTurn(Session s, PacketRecv p)
		{
			s.Received((ushort)CLIENT_PROTOCOL.C2S_BATTLE_TURN, "");
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				StageBattle b = Battle(a);
				if (b == null)
				{
					s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_BATTLE_TURN).W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_STATE_WRONG), "no battle");
					return;
				}
				NextTurn(s, a, b);
			}
		}

		/// <summary>
		/// Ends a battle that is won or lost; otherwise the turn table with the next unit first. A
		/// monster acts at once: it stays where it is and uses its basic skill on the first hero.
		/// </summary>
		static void NextTurn(Session s, ServerAccount a, StageBattle b)
		{
			if (b.Won || b.Lost)
			{
				EndBattle(s, a, b);
				return;
			}
			BattleUnit u = b.NextTurn();
			SendTurnTable(s, b);
			if (!u.IsHero)
				AutoAct(s, b, u);
		}

		/// <summary>
		/// Code, limit turn (0: none counted; the client offers a lost stage's continue, CONTINUE_PROB, only
		/// with a limit of 0 or more), action count and max, then each living unit: id, 1-based order, speed.
		/// </summary>
		internal static void SendTurnTable(Session s, StageBattle b)
		{
			List<BattleUnit> order = b.TurnTable();
			PacketSend p = Wire.Packet((int)CLIENT_PROTOCOL.S2C_BATTLE_TURN).W(MsgOk).W((sbyte)0).W((byte)0).W((byte)0).W((byte)order.Count);
			for (int i = 0; i < order.Count; ++i)
				p.W(order[i].Id).W((byte)(i + 1)).W((ushort)order[i].Speed);
			s.Send(p, "turn of unit " + b.Active.Id + (b.Active.IsHero ? " (hero " : " (monster ") + b.Active.TableId + ")");
		}

		/// <summary>The unit stays on its tile (move reply) and uses its basic skill on the first unit of the other side.</summary>
		internal static void AutoAct(Session s, StageBattle b, BattleUnit u)
		{
			s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_BATTLE_MOVE).W(MsgOk).W(u.Id).W(u.Tile).W((ushort)u.Speed), "unit " + u.Id + " stays on tile " + u.Tile);
			BattleUnit foe = b.FirstFoe(u);
			if (foe == null || u.BaseSkill == 0)
				SendAction(s, u.Id, 0, 0);
			else
				Act(s, b, u, u.BaseSkill, foe.Tile);
		}

		/// <summary>Skill (93), the damage to the unit of the other side on the target tile (94), then the action (108).</summary>
		internal static void Act(Session s, StageBattle b, BattleUnit u, ushort skill, ushort tile)
		{
			s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_BATTLE_SKILL).W(MsgOk).W(u.Id).W(skill).W(tile), "unit " + u.Id + " skill " + skill + " on tile " + tile);
			BattleUnit target = b.OnTile(tile);
			if (target != null && target.IsHero != u.IsHero)
			{
				int damage = Math.Max(1, (int)u.Atk);
				target.Hp = Math.Max(0, target.Hp - damage);
				s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_BATTLE_DAMAGE).W(MsgOk).W(target.Id).W((byte)0).W((ushort)0)
					.W((byte)EN_SERVER_COMMON.__DAMAGE_RESUTL_TYPE__.DAMAGE_RESULT_TYPE_NORMAL).W((byte)0).W(damage).W(0u).W(0u).W((uint)target.Hp),
					"unit " + target.Id + " -" + damage + " hp=" + target.Hp);
			}
			SendAction(s, u.Id, skill, tile);
		}

		static void SendAction(Session s, int id, ushort skill, ushort tile)
		{
			s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_BATTLE_ACTION).W(MsgOk).W(id).W(skill).W(tile), skill == 0 ? "unit " + id + " ends its turn" : "unit " + id + " acts");
		}

		/// <summary>The player's unit to act: the active unit, a hero.</summary>
		static BattleUnit Actor(StageBattle b, int id)
		{
			return b != null && b.Active != null && b.Active.Id == id && b.Active.IsHero ? b.Active : null;
		}

		static void BattleMove(Session s, PacketRecv p)
		{
			int id = 0;
			ushort tile = 0, speed = 0;
			p.parse(ref id);
			p.parse(ref tile);
			p.parse(ref speed);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_BATTLE_MOVE, "unit=" + id + " tile=" + tile);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				StageBattle b = Battle(a);
				BattleUnit u = Actor(b, id);
				BattleUnit there = b == null ? null : b.StandsAt(tile);
				EN_MESSAGE_FLAG.FLAG flag = u == null ? EN_MESSAGE_FLAG.FLAG.MSG_TURN_PLAYER_WRONG
					: there != null && there != u ? EN_MESSAGE_FLAG.FLAG.MSG_MOVE_TILE_WRONG : EN_MESSAGE_FLAG.FLAG.MSG_OK;
				if (flag == EN_MESSAGE_FLAG.FLAG.MSG_OK)
					u.Tile = tile;
				s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_BATTLE_MOVE).W((ushort)flag).W(id).W(tile).W(u == null ? (ushort)0 : (ushort)u.Speed), Flag(flag));
			}
		}

		static void BattleMoveCancel(Session s, PacketRecv p)
		{
			int id = 0;
			p.parse(ref id);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_BATTLE_MOVE_CANCEL, "unit=" + id);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				BattleUnit u = Actor(Battle(a), id);
				if (u == null)
				{
					s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_BATTLE_MOVE_CANCEL).W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_TURN_PLAYER_WRONG), "not its turn");
					return;
				}
				u.Tile = u.TileBeforeMove;
				s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_BATTLE_MOVE_CANCEL).W(MsgOk).W(id).W(u.Tile).W((ushort)u.Speed), "ok back to tile " + u.Tile);
			}
		}

		/// <summary>Skill 0 ends the unit's turn; another skill attacks the unit on the target tile.</summary>
		static void BattleAction(Session s, PacketRecv p)
		{
			int id = 0;
			ushort skill = 0, tile = 0;
			p.parse(ref id);
			p.parse(ref skill);
			p.parse(ref tile);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_BATTLE_ACTION, "unit=" + id + " skill=" + skill + " tile=" + tile);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				StageBattle b = Battle(a);
				BattleUnit u = Actor(b, id);
				if (u == null)
				{
					s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_BATTLE_ACTION).W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_TURN_PLAYER_WRONG).W(id).W(skill).W(tile), "not its turn");
					return;
				}
				if (skill == 0)
					SendAction(s, id, 0, 0);
				else
					Act(s, b, u, skill, tile);
			}
		}

		/// <summary>Auto mode: the server plays the hero's turn as it plays a monster's.</summary>
		static void BattleAuto(Session s, PacketRecv p)
		{
			s.Received((ushort)CLIENT_PROTOCOL.C2S_BATTLE_AUTO, "");
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				StageBattle b = Battle(a);
				if (b == null || b.Active == null || !b.Active.IsHero)
					return;
				b.AutoMode = true;
				AutoAct(s, b, b.Active);
			}
		}

		/// <summary>
		/// After a loss: type 1 continues (the heroes come back at full HP, free of charge here) with
		/// the heroes' info and the next turn; type 0 gives up.
		/// </summary>
		static void BattleContinue(Session s, PacketRecv p)
		{
			byte type = 0;
			ushort stage = 0;
			p.parse(ref type);
			p.parse(ref stage);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_BATTLE_CONTINUE, "continue=" + type + " stage=" + stage);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				StageBattle b = a.Battle;
				if (b == null || !b.Started || !b.Lost)
				{
					s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_BATTLE_CONTINUE).W(MsgOk).W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_IMPSSIBLE_CONTINUE), "nothing to continue");
					return;
				}
				if (type == 0)
				{
					b.Ended = true;
					a.Battle = null;
					s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_BATTLE_CONTINUE).W(MsgOk).W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_NOT_PUSH_CONTINUE_BUTTON), "given up");
					return;
				}
				b.Ended = false;
				foreach (BattleUnit u in b.Heroes)
					u.Hp = u.MaxHp;
				s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_BATTLE_CONTINUE).W(MsgOk).W(MsgOk), "continued");
				SendUnits(s, b, true);
				NextTurn(s, a, b);
			}
		}

		/// <summary>
		/// The client came back to a battle after logging in again: the reply, the units as they
		/// stand and the turn in progress (a monster in the middle of its turn passes).
		/// </summary>
		static void Regame(Session s, PacketRecv p)
		{
			s.Received((ushort)CLIENT_PROTOCOL.C2S_REGAME, "");
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				StageBattle b = Battle(a);
				if (b == null || b.Active == null)
				{
					s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_REGAME).W((ushort)EN_MESSAGE_FLAG.FLAG.MSG_STATE_WRONG), "no battle");
					return;
				}
				s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_REGAME).W(MsgOk), "ok");
				SendUnits(s, b);
				SendTurnTable(s, b);
				if (!b.Active.IsHero)
				{
					s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_BATTLE_MOVE).W(MsgOk).W(b.Active.Id).W(b.Active.Tile).W((ushort)b.Active.Speed), "");
					SendAction(s, b.Active.Id, 0, 0);
				}
			}
		}

		/// <summary>Leaving a battle: the reply with the account's uid; the battle is dropped (its keys stay spent).</summary>
		static void BattleExit(Session s, PacketRecv p)
		{
			s.Received((ushort)CLIENT_PROTOCOL.C2S_BATTLE_EXIT, "");
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				a.Battle = null;
				s.Send(Wire.Packet((int)EN_NETWORK.ACK.BATTLE_EXIT).W(MsgOk).W(a.Uid), "ok");
			}
		}

		#endregion

		#region Battle end and rewards

		struct Reward
		{
			public byte Type;
			public ushort Id;
			public uint Count;
		}

		/// <summary>
		/// A stage's rewards: REWARD_TYPE_n / REWARD_ID_n (one each), REWARD_GARNET garnet, and on the
		/// first clear FIRST_CLEAR_REWARD_ITEM_TYPE / _VALUE (an amount for a currency, else an id).
		/// </summary>
		static List<Reward> StageRewards(int stage, bool firstClear, out byte firstCount)
		{
			StageTables.Table t = T("Stage/Stage_Info");
			List<Reward> rewards = new List<Reward>();
			for (int i = 1; i <= 5; ++i)
			{
				int type = t.Int(stage, "REWARD_TYPE_" + i), id = t.Int(stage, "REWARD_ID_" + i);
				if (type != 0 && id != 0)
					rewards.Add(new Reward { Type = (byte)type, Id = (ushort)id, Count = 1 });
			}
			int garnet = t.Int(stage, "REWARD_GARNET");
			if (garnet > 0)
				rewards.Add(new Reward { Type = (byte)TypeREWARDTYPE.REWARD_TYPE.GARNET, Count = (uint)garnet });
			firstCount = 0;
			int firstType = t.Int(stage, "FIRST_CLEAR_REWARD_ITEM_TYPE"), firstValue = t.Int(stage, "FIRST_CLEAR_REWARD_ITEM_VALUE");
			if (firstClear && firstType != 0 && firstValue != 0)
			{
				bool currency = firstType <= (int)TypeREWARDTYPE.REWARD_TYPE.STAGEKEY;
				Reward r = new Reward { Type = (byte)firstType, Id = currency ? (ushort)0 : (ushort)firstValue, Count = currency ? (uint)firstValue : 1 };
				rewards.Add(r);
				firstCount = (byte)Math.Min(255u, r.Count);
			}
			return rewards;
		}

		/// <summary>A bard stage's rewards: OB_TYPE_n, OB_ITEM_n, OB_COUNT_n.</summary>
		static List<Reward> BardRewards(int bard)
		{
			StageTables.Table t = T("Stage/BARDSCENARIO_INFO");
			List<Reward> rewards = new List<Reward>();
			for (int i = 1; i <= 3; ++i)
			{
				int type = t.Int(bard, "OB_TYPE_" + i), count = t.Int(bard, "OB_COUNT_" + i);
				if (type != 0 && count > 0)
					rewards.Add(new Reward { Type = (byte)type, Id = (ushort)t.Int(bard, "OB_ITEM_" + i), Count = (uint)count });
			}
			return rewards;
		}

		static void WriteRewards(PacketSend p, List<Reward> rewards)
		{
			p.W((byte)rewards.Count);
			foreach (Reward r in rewards)
				p.W(r.Type).W(r.Id).W(r.Count);
		}

		/// <summary>
		/// Puts rewards into the account and pushes what changed: new heroes and items, materials;
		/// currencies come with one currency info afterwards. Returns the gold given.
		/// </summary>
		static int GiveRewards(Session s, ServerAccount a, List<Reward> rewards)
		{
			int gold = 0;
			foreach (Reward r in rewards)
			{
				switch ((TypeREWARDTYPE.REWARD_TYPE)r.Type)
				{
				case TypeREWARDTYPE.REWARD_TYPE.GOLD:				a.Gold += (int)r.Count; gold += (int)r.Count; break;
				case TypeREWARDTYPE.REWARD_TYPE.GARNET:				a.Garnet += (int)r.Count; break;
				case TypeREWARDTYPE.REWARD_TYPE.CRYSTAL_COIN:		a.Crystal += (int)r.Count; break;
				case TypeREWARDTYPE.REWARD_TYPE.FRIENDSHIP_POINT:	a.FriendshipPoint += (short)r.Count; break;
				case TypeREWARDTYPE.REWARD_TYPE.PVP_COIN:			a.ArenaCoin += (int)r.Count; break;
				case TypeREWARDTYPE.REWARD_TYPE.STAGEKEY:			a.Mandolin += (short)r.Count; break;
				case TypeREWARDTYPE.REWARD_TYPE.MATERIAL:
					a.AddMaterial((short)r.Id, r.Count);
					SendMaterial(s, a, (short)r.Id);
					break;
				case TypeREWARDTYPE.REWARD_TYPE.EQUIPMENT:
					for (uint i = 0; i < r.Count; ++i)
					{
						OwnedItem item = new OwnedItem { Key = a.NewKey(), TableId = r.Id };
						a.Items.Add(item);
						SendInsertItem(s, item);
					}
					break;
				case TypeREWARDTYPE.REWARD_TYPE.HERO:
					for (uint i = 0; i < r.Count; ++i)
					{
						StageTables.Table hero = T("Hero/Hero");
						OwnedHero h = new OwnedHero
						{
							Key = a.NewKey(), TableId = (short)r.Id, Star = (byte)Math.Max(1, hero.Int(r.Id, "BasicRank")),
							MaxStar = (byte)Math.Max(1, hero.Int(r.Id, "HERO_MaxStarRank")), Level = (byte)Math.Max(1, hero.Int(r.Id, "MIN_LEVEL")),
						};
						a.Heroes.Add(h);
						SendInsertHero(s, h);
					}
					break;
				}
			}
			return gold;
		}

		/// <summary>Account exp and the level it reaches (Account_Exp: the first level whose TOTAL is above it).</summary>
		static void AddAccountExp(ServerAccount a, int exp)
		{
			StageTables.Table t = T("Account/Account_Exp");
			a.Exp += (uint)Math.Max(0, exp);
			int level = a.Level;
			while (t.Has(level + 1) && a.Exp >= t.Int(level, "TOTAL"))
				++level;
			a.Level = (short)level;
		}

		/// <summary>
		/// A lost battle: the end with result 0 (the client offers a continue where the stage allows
		/// one). A won one: the end with result 1, then the stage's result with its rewards, which go
		/// into the account with the clear; the first battle of a two-battle bard stage instead gets
		/// the first-battle end and waits for the second.
		/// </summary>
		internal static void EndBattle(Session s, ServerAccount a, StageBattle b)
		{
			b.Ended = true;
			bool won = b.Won;
			s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_BATTLE_END).W(MsgOk).W((byte)(won ? 1 : 0)).W((byte)0), won ? "won" : "lost");
			if (!won)
				return;
			SocialHandlers.CountAchievements(s, a, TypeACHIEVEMENTMOVE.ACHIEVEMENT_MOVE.ACHIEVEMENT_GOTO_LOAD, 1);

			// The clear goes with the account's stage clears (short ids, as the account info sends
			// them); a bard stage's clear is kept with the bard clears.
			const byte stars = 3;
			byte had = 0;
			bool firstClear = false;
			if (b.Kind != BattleKind.Scenario && b.StageId <= short.MaxValue)
			{
				firstClear = !a.Stages.TryGetValue((short)b.StageId, out had);
				a.Stages[(short)b.StageId] = Math.Max(had, stars);
			}

			StageTables.Table bard = T("Stage/BARDSCENARIO_INFO");
			if (b.Kind == BattleKind.Scenario && b.StageId == bard.Int(b.BardStage, "FIRST_STAGE_UID") && bard.Int(b.BardStage, "SECOND_STAGE_UID") != 0)
			{
				s.Send(Wire.Packet(PROTOCOL.SC_END_BATTLE_BARD_SONG).W((short)EN_MESSAGE_FLAG.FLAG.SUCCEED), "first battle of bard stage " + b.BardStage + " won");
				return;
			}

			byte firstCount = 0;
			List<Reward> rewards = b.Kind == BattleKind.Scenario ? BardRewards(b.BardStage) : StageRewards(b.StageId, firstClear, out firstCount);
			if (b.Kind == BattleKind.Scenario)
				a.BardClears[b.BardStage] = 1;
			a.Battle = null;

			int level = a.Level;
			int exp = T("Stage/Stage_Info").Int(b.StageId, "ACC_EXP");
			AddAccountExp(a, exp);

			PacketSend p = Wire.Packet((int)CLIENT_PROTOCOL.S2C_BATTLE_RESULT).W(MsgOk).W(stars);
			WriteRewards(p, rewards);
			p.W((byte)0).W((ushort)0).W(0u);		// no treasure-box bonus
			int gold = rewards.Where(r => r.Type == (byte)TypeREWARDTYPE.REWARD_TYPE.GOLD).Sum(r => (int)r.Count);
			p.W((uint)gold).W((uint)exp).W((ushort)a.Level).W(a.Exp).W((ushort)(a.Level - level)).W((ushort)0).W((uint)gold).W((uint)exp);
			List<BattleUnit> heroes = b.Heroes.Where(u => a.Hero(u.HeroKey) != null).Take(4).ToList();
			for (int i = 0; i < 4; ++i)
			{
				OwnedHero h = i < heroes.Count ? a.Hero(heroes[i].HeroKey) : null;
				p.W(h == null ? 0L : h.Key).W((byte)0).W(h == null ? 0u : h.Exp);
			}
			FriendEntry friend = Friend(a, b.FriendUid);
			if (friend != null)
				friend.Accompanied = 1;
			p.W((byte)0).W(firstCount).W(friend == null ? 0L : friend.Uid);
			s.Send(p, "stage " + b.StageId + " cleared, " + rewards.Count + " rewards, +" + exp + " exp, level " + a.Level);

			GiveRewards(s, a, rewards);
			SendCurrency(s, a);
		}

		#endregion

		#region Daily dungeon

		static void DailyDungeonInfo(Session s, PacketRecv p)
		{
			s.Received((ushort)CLIENT_PROTOCOL.C2S_DAILY_DUNGEON_INFO, "");
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				// TypeDAY: Monday 1 .. Sunday 7, of the server's UTC day; the time left is to its end.
				DateTime now = DateTime.UtcNow;
				ushort day = (ushort)(now.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)now.DayOfWeek);
				uint remain = (uint)(now.Date.AddDays(1) - now).TotalSeconds;

				// Of the day's dungeons (Daily_Dungeon_Info DAY), the cleared one of the highest area
				// of each type (REWARD_ITEM_ID): the page opens the areas up to the one after it.
				StageTables.Table t = T("DailyDungeon/Daily_Dungeon_Info");
				List<ushort> opened = t.Rows
					.Where(r => t.Int(r, "DAY") == day && a.Stages.ContainsKey((short)t.Int(r, "STAGE_UID")))
					.GroupBy(r => t.Int(r, "REWARD_ITEM_ID"))
					.Select(g => (ushort)t.Int(g.OrderByDescending(r => t.Int(r, "AREA_LEVEL")).First(), "UID"))
					.ToList();
				PacketSend reply = Wire.Packet((int)CLIENT_PROTOCOL.S2C_DAILY_DUNGEON_INFO).W(Wire.OK).W((byte)0).W(day).W(remain).W((ushort)opened.Count);
				foreach (ushort uid in opened)
					reply.W(uid);
				s.Send(reply, "day " + day + ", opened " + string.Join(",", opened));
			}
		}

		static void DailyDungeonEnter(Session s, PacketRecv p)
		{
			ushort dungeon = 0;
			p.parse(ref dungeon);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_DAILY_DUNGEON_ENTER, "dungeon=" + dungeon);
			bool known = T("DailyDungeon/Daily_Dungeon_Info").Has(dungeon);
			EN_MESSAGE_FLAG.FLAG flag = known ? EN_MESSAGE_FLAG.FLAG.MSG_OK : EN_MESSAGE_FLAG.FLAG.MSG_NOT_FIND;
			s.Send(Wire.Packet((int)CLIENT_PROTOCOL.S2C_DAILY_DUNGEON_ENTER).W((short)flag).W(dungeon), Flag(flag));
		}

		/// <summary>DailyDungeonPopup's start request (stage, dungeon): sbyte 0 is no error.</summary>
		static void DailyDungeonPopupStart(Session s, PacketRecv p)
		{
			ushort stage = 0, dungeon = 0;
			p.parse(ref stage);
			p.parse(ref dungeon);
			s.Received((ushort)CLIENT_PROTOCOL.CM_QRY_DAILY_DUNGEON_START, "stage=" + stage + " dungeon=" + dungeon);
			sbyte result = (sbyte)(T("DailyDungeon/Daily_Dungeon_Info").Has(dungeon) ? 0 : 8);
			s.Send(Wire.Packet((int)CLIENT_PROTOCOL.SM_REP_DAILY_DUNGEON_START).W(result), "result=" + result);
		}

		#endregion

		#region Bard scenario

		static void ScenarioInfo(Session s, PacketRecv p)
		{
			s.Received((ushort)CLIENT_PROTOCOL.C2S_BARD_SCENARIO_INFO, "");
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				PacketSend reply = Wire.Packet(PROTOCOL.SC_CLEAR_INFO).W((short)EN_MESSAGE_FLAG.FLAG.SUCCEED).W((short)a.BardClears.Count);
				foreach (KeyValuePair<short, byte> clear in a.BardClears)
					reply.W(clear.Key).W(clear.Value);
				s.Send(reply, a.BardClears.Count + " cleared");
			}
		}

		/// <summary>A bard stage without a battle: its rewards, which go into the account with the clear.</summary>
		static void ScenarioSceneReward(Session s, PacketRecv p)
		{
			ushort bard = 0;
			p.parse(ref bard);
			s.Received((ushort)CLIENT_PROTOCOL.C2S_BARD_SCENARIO_SCENE_REWARD, "bard stage=" + bard);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				if (!T("Stage/BARDSCENARIO_INFO").Has(bard))
				{
					s.Send(Wire.Packet(PROTOCOL.SC_START_NON_BATTLE).W((short)EN_MESSAGE_FLAG.FLAG.MSG_NOT_FIND), "no such bard stage");
					return;
				}
				List<Reward> rewards = BardRewards(bard);
				a.BardClears[(short)bard] = 1;
				PacketSend reply = Wire.Packet(PROTOCOL.SC_START_NON_BATTLE).W((short)EN_MESSAGE_FLAG.FLAG.SUCCEED);
				WriteRewards(reply, rewards);
				s.Send(reply, rewards.Count + " rewards");
				GiveRewards(s, a, rewards);
				SendCurrency(s, a);
			}
		}

		#endregion


		#region Adventurer association

		/// <summary>The quest id and a picked hero (always 0): 0 starts it, 5 when it is already completed.</summary>
		static void QuestStageStart(Session s, PacketRecv p)
		{
			uint quest = 0, hero = 0;
			p.parse(ref quest);
			p.parse(ref hero);
			s.Received((ushort)CLIENT_PROTOCOL.CM_QRY_START_STAGE_ADVENTURE_INFO, "quest=" + quest);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				sbyte result = (sbyte)(a.QuestsDone.Contains(quest) ? 5 : 0);
				if (result == 0)
					a.QuestsStarted.Add(quest);
				s.Send(Wire.Packet(PROTOCOL.QUEST_STAGE_START_ACK).W(result), result == 0 ? "started" : "already completed");
			}
		}

		/// <summary>
		/// Result, quest, profession skill (none), hero exp/level up (none), new quest (none):
		/// 0 completes a started quest, 1 when it was not started, 3 when already completed.
		/// </summary>
		static void QuestComplete(Session s, PacketRecv p)
		{
			uint quest = 0;
			p.parse(ref quest);
			s.Received((ushort)CLIENT_PROTOCOL.CM_QRY_COMPELTE_ADVENTRURE, "quest=" + quest);
			ServerAccount a = s.Account;
			if (a == null)
				return;

			lock (a)
			{
				sbyte result = (sbyte)(a.QuestsDone.Contains(quest) ? 3 : a.QuestsStarted.Contains(quest) ? 0 : 1);
				if (result == 0)
				{
					a.QuestsStarted.Remove(quest);
					a.QuestsDone.Add(quest);
				}
				s.Send(Wire.Packet(PROTOCOL.QUEST_COMPLETE_ACK).W(result).W(quest).W((sbyte)0).W(0u).W(0u).W((sbyte)0).W((sbyte)0).W(0u),
					result == 0 ? "completed" : result == 1 ? "not started" : "already completed");
			}
		}

		#endregion
	}
}
