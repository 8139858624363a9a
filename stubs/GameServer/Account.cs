// Stand-in game server: the in-memory accounts, one per vid, each made from the starting account in
// data/GameServer/account.txt (ids of heroes, items, materials and stages from the tables in data/).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace GameServer
{
	public class OwnedHero
	{
		public long Key;
		public short TableId;
		public byte Star = 1, MaxStar = 6, Level = 1, ItemSlots, Transcend;
		public uint Exp;
		public ushort[] Skills = { 1, 1, 1, 1 };
		public long WeaponKey;
		public long[] EquipKeys = new long[6];
		public bool Leader;

		public OwnedHero Clone()
		{
			OwnedHero c = (OwnedHero)MemberwiseClone();
			c.Skills = (ushort[])Skills.Clone();
			c.EquipKeys = (long[])EquipKeys.Clone();
			return c;
		}
	}

	public class OwnedItem
	{
		public long Key;
		public ushort TableId;
		public byte Level = 1, Crafting;
		public int Exp;
		public byte[] RandomType = new byte[3];
		public short[] RandomValue = new short[3];

		public OwnedItem Clone()
		{
			OwnedItem c = (OwnedItem)MemberwiseClone();
			c.RandomType = (byte[])RandomType.Clone();
			c.RandomValue = (short[])RandomValue.Clone();
			return c;
		}
	}

	public class MailEntry
	{
		public long Key;
		public byte Type, Category;
		public ushort ItemId;
		public uint Count, Days = 7, Expire;
	}

	public class FriendEntry
	{
		public long Uid, Vid;
		public ushort Level = 1, LeaderHero;
		public string Nickname = "";
		public int PvpScore, Channel = 1;
		public byte LeaderStar = 1, LeaderLevel = 1, Online, Accompanied;
		public uint LastLogin;
	}

	public class StoreEntry
	{
		public ushort Index, BuyCount;
		public uint CoolTime;
	}

	public partial class ServerAccount
	{
		public long Vid, Uid;
		public string Nickname = "";
		public short Level = 1, HeroSlots = 1, ItemSlots = 1, MaterialSlots = 1;	// slots: Item/Inven_Slot_Expansion steps
		public uint Exp;
		public int Crystal, Garnet, FreeGarnet, Gold, ArenaCoin, AchievementPoint;
		public short FriendshipPoint, Mandolin = 30, MaxMandolin = 30;
		public uint GachaGarnetCoolTime, GachaFriendCoolTime;
		public byte AttendanceType = 1, AttendanceCount = 1, AttendanceState;
		public List<OwnedHero> Heroes = new List<OwnedHero>();
		public List<OwnedItem> Items = new List<OwnedItem>();
		/// <summary>Material table id to count.</summary>
		public SortedDictionary<short, uint> Materials = new SortedDictionary<short, uint>();
		/// <summary>Cleared stage id to stars.</summary>
		public SortedDictionary<short, byte> Stages = new SortedDictionary<short, byte>();
		public List<MailEntry> Mails = new List<MailEntry>();
		public List<FriendEntry> Friends = new List<FriendEntry>(), Recommended = new List<FriendEntry>(),
			ReceivedRequests = new List<FriendEntry>(), SentRequests = new List<FriendEntry>();
		public List<StoreEntry> Store = new List<StoreEntry>();
		/// <summary>Laboratory slot states by slot number (AdventureLaboratorySlotState).</summary>
		public byte[] LabSlots = { 2, 1, 1, 1 };
		/// <summary>Known laboratory recipes, one bit each: the 30 words (960 recipes) LaboratoryManager reads.</summary>
		public uint[] Recipes = new uint[30];
		long nextKey = 1;

		public long NewKey()
		{
			return nextKey++;
		}

		public long LeaderKey
		{
			get
			{
				OwnedHero leader = Heroes.FirstOrDefault(h => h.Leader) ?? Heroes.FirstOrDefault();
				return leader == null ? 0 : leader.Key;
			}
		}

		/// <summary>A copy of this (starting) account for a vid, with new unique keys.</summary>
		public ServerAccount CopyFor(long vid, long uid)
		{
			ServerAccount a = (ServerAccount)MemberwiseClone();
			a.Vid = vid;
			a.Uid = uid;
			a.nextKey = 1;
			Dictionary<long, long> keys = new Dictionary<long, long>();
			a.Items = Items.Select(i =>
			{
				OwnedItem c = i.Clone();
				c.Key = keys[i.Key] = a.NewKey();
				return c;
			}).ToList();
			a.Heroes = Heroes.Select(h =>
			{
				OwnedHero c = h.Clone();
				c.Key = a.NewKey();
				c.WeaponKey = h.WeaponKey == 0 ? 0 : keys[h.WeaponKey];
				c.EquipKeys = h.EquipKeys.Select(k => k == 0 ? 0 : keys[k]).ToArray();
				return c;
			}).ToList();
			a.Materials = new SortedDictionary<short, uint>(Materials);
			a.Stages = new SortedDictionary<short, byte>(Stages);
			uint now = Wire.Now();
			a.Mails = Mails.Select(m => new MailEntry { Key = a.NewKey(), Type = m.Type, Category = m.Category, ItemId = m.ItemId, Count = m.Count, Days = m.Days, Expire = now + m.Days * 86400 }).ToList();
			a.Friends = new List<FriendEntry>(Friends);
			a.Recommended = new List<FriendEntry>(Recommended);
			a.ReceivedRequests = new List<FriendEntry>(ReceivedRequests);
			a.SentRequests = new List<FriendEntry>(SentRequests);
			a.Store = Store.Select(s => new StoreEntry { Index = s.Index, BuyCount = s.BuyCount, CoolTime = s.CoolTime }).ToList();
			a.LabSlots = (byte[])LabSlots.Clone();
			a.Recipes = (uint[])Recipes.Clone();
			return a;
		}

		/// <summary>
		/// Reads a starting account: one entry a line, '#' starts a comment, options as name=value.
		///   level N | exp N | slots hero=N item=N material=N (Inven_Slot_Expansion steps) | crystal N | garnet N | freegarnet N |
		///   gold N | friendship N | arenacoin N | mandolin N | maxmandolin N | keycharge SECONDS | achievement N |
		///   attendance type=N count=N state=N | gachacool garnet=N friend=N |
		///   hero TABLEID [star= maxstar= level= exp= slots= transcend= skills=a,b,c,d weapon=ITEMID leader] |
		///   item TABLEID [level= (1 when none) exp= crafting=] | material TABLEID COUNT | stage STAGEID STARS |
		///   mail REWARD_TYPE ID COUNT [type= days=] |
		///   friend|recommend|request|requested NICKNAME [level= hero= star= herolevel= score= online=] |
		///   store INDEX BUYCOUNT COOLTIME | lab SLOT STATE | recipe INDEX |
		///   mission ACHIEVEMENTID PROGRESS | arena [score= top= win= lose=] (SocialAccount.cs)
		/// </summary>
		public static ServerAccount Load(string path)
		{
			ServerAccount a = new ServerAccount();
			long friendUid = 900000;
			int lineNo = 0;
			foreach (string raw in File.ReadAllLines(path))
			{
				++lineNo;
				string line = raw;
				int hash = line.IndexOf('#');
				if (hash >= 0)
					line = line.Substring(0, hash);
				string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0)
					continue;

				List<string> args = words.Skip(1).Where(w => !w.Contains("=")).ToList();
				Dictionary<string, string> opt = words.Skip(1).Where(w => w.Contains("="))
					.ToDictionary(w => w.Substring(0, w.IndexOf('=')).ToLowerInvariant(), w => w.Substring(w.IndexOf('=') + 1));
				Func<int, long> arg = i => long.Parse(args[i], CultureInfo.InvariantCulture);
				Func<string, long, long> get = (name, def) => opt.ContainsKey(name) ? long.Parse(opt[name], CultureInfo.InvariantCulture) : def;

				try
				{
					switch (words[0].ToLowerInvariant())
					{
					case "level":		a.Level = (short)arg(0); break;
					case "exp":			a.Exp = (uint)arg(0); break;
					case "slots":
						a.HeroSlots = (short)get("hero", a.HeroSlots);
						a.ItemSlots = (short)get("item", a.ItemSlots);
						a.MaterialSlots = (short)get("material", a.MaterialSlots);
						break;
					case "crystal":		a.Crystal = (int)arg(0); break;
					case "garnet":		a.Garnet = (int)arg(0); break;
					case "freegarnet":	a.FreeGarnet = (int)arg(0); break;
					case "gold":		a.Gold = (int)arg(0); break;
					case "friendship":	a.FriendshipPoint = (short)arg(0); break;
					case "arenacoin":	a.ArenaCoin = (int)arg(0); break;
					case "mandolin":	a.Mandolin = (short)arg(0); break;
					case "maxmandolin":	a.MaxMandolin = (short)arg(0); break;
					case "keycharge":	a.KeyChargeInterval = (uint)arg(0); break;
					case "achievement":	a.AchievementPoint = (int)arg(0); break;
					case "attendance":
						a.AttendanceType = (byte)get("type", a.AttendanceType);
						a.AttendanceCount = (byte)get("count", a.AttendanceCount);
						a.AttendanceState = (byte)get("state", a.AttendanceState);
						break;
					case "gachacool":
						a.GachaGarnetCoolTime = (uint)get("garnet", 0);
						a.GachaFriendCoolTime = (uint)get("friend", 0);
						break;
					case "hero":
					{
						OwnedHero h = new OwnedHero
						{
							Key = a.NewKey(), TableId = (short)arg(0),
							Star = (byte)get("star", 1), MaxStar = (byte)get("maxstar", 6), Level = (byte)get("level", 1),
							Exp = (uint)get("exp", 0), ItemSlots = (byte)get("slots", 0), Transcend = (byte)get("transcend", 0),
							Leader = words.Contains("leader"),
						};
						if (opt.ContainsKey("skills"))
							h.Skills = opt["skills"].Split(',').Select(s => ushort.Parse(s, CultureInfo.InvariantCulture)).Concat(new ushort[4]).Take(4).ToArray();
						if (opt.ContainsKey("weapon"))
						{
							OwnedItem weapon = new OwnedItem { Key = a.NewKey(), TableId = (ushort)get("weapon", 0) };
							a.Items.Add(weapon);
							h.WeaponKey = weapon.Key;
						}
						a.Heroes.Add(h);
						break;
					}
					case "item":
						a.Items.Add(new OwnedItem { Key = a.NewKey(), TableId = (ushort)arg(0), Level = (byte)get("level", 1), Exp = (int)get("exp", 0), Crafting = (byte)get("crafting", 0) });
						break;
					case "material":	a.Materials[(short)arg(0)] = (uint)arg(1); break;
					case "stage":		a.Stages[(short)arg(0)] = (byte)arg(1); break;
					case "mail":
					{
						long category;
						if (!long.TryParse(args[0], out category))
							category = (long)(TypeREWARDTYPE.REWARD_TYPE)Enum.Parse(typeof(TypeREWARDTYPE.REWARD_TYPE), args[0], true);
						a.Mails.Add(new MailEntry { Category = (byte)category, ItemId = (ushort)arg(1), Count = (uint)arg(2), Type = (byte)get("type", 0), Days = (uint)get("days", 7) });
						break;
					}
					case "friend":
					case "recommend":
					case "request":
					case "requested":
					{
						FriendEntry f = new FriendEntry
						{
							Uid = ++friendUid, Vid = friendUid, Nickname = args[0], Level = (ushort)get("level", 1),
							LeaderHero = (ushort)get("hero", 0), LeaderStar = (byte)get("star", 1), LeaderLevel = (byte)get("herolevel", 1),
							PvpScore = (int)get("score", 0), Online = (byte)get("online", 0), LastLogin = Wire.Now() - 3600,
						};
						string list = words[0].ToLowerInvariant();
						(list == "friend" ? a.Friends : list == "recommend" ? a.Recommended : list == "request" ? a.ReceivedRequests : a.SentRequests).Add(f);
						break;
					}
					case "store":		a.Store.Add(new StoreEntry { Index = (ushort)arg(0), BuyCount = (ushort)arg(1), CoolTime = (uint)arg(2) }); break;
					case "lab":			a.LabSlots[arg(0)] = (byte)arg(1); break;
					case "recipe":		a.Recipes[arg(0) / 32] |= 1u << (int)(arg(0) % 32); break;
					case "mission":
					case "arena":		a.Social.Load(words[0].ToLowerInvariant(), arg, get); break;
					default:			throw new FormatException("unknown entry '" + words[0] + "'");
					}
				}
				catch (Exception e)
				{
					throw new FormatException(path + ":" + lineNo + ": " + e.Message, e);
				}
			}
			return a;
		}
	}

	/// <summary>
	/// The accounts by vid. A vid seen for the first time gets a copy of the starting account with
	/// no nickname, so the client asks for one. With a file (--accounts), the accounts are read from it
	/// at the start and written to it after each request, so that a restart keeps them.
	/// </summary>
	public sealed class AccountStore
	{
		readonly Dictionary<long, ServerAccount> byVid = new Dictionary<long, ServerAccount>();
		readonly ServerAccount start;
		long nextUid = 100001;

		readonly string file;

		public AccountStore(ServerAccount start, string file = null)
		{
			this.start = start;
			this.file = file;
			if (file != null && File.Exists(file))
				foreach (ServerAccount a in AccountFile.Read(file))
				{
					byVid[a.Vid] = a;
					nextUid = Math.Max(nextUid, a.Uid + 1);
				}
		}

		/// <summary>Writes the accounts to the store's file, if it has one.</summary>
		public void Save()
		{
			if (file == null)
				return;
			List<ServerAccount> all;
			lock (byVid)
				all = byVid.Values.ToList();
			AccountFile.Write(file, all);
		}

		public ServerAccount Get(long vid, out bool created)
		{
			lock (byVid)
			{
				ServerAccount a;
				created = !byVid.TryGetValue(vid, out a);
				if (created)
					byVid.Add(vid, a = start.CopyFor(vid, nextUid++));
				return a;
			}
		}

		/// <summary>The account of a vid, or null where none is kept.</summary>
		public ServerAccount Find(long vid)
		{
			ServerAccount a;
			lock (byVid)
				return byVid.TryGetValue(vid, out a) ? a : null;
		}

		/// <summary>True when another account already has this nickname.</summary>
		public bool NicknameTaken(string nickname, ServerAccount except)
		{
			lock (byVid)
				return byVid.Values.Any(a => a != except && string.Equals(a.Nickname, nickname, StringComparison.OrdinalIgnoreCase));
		}
	}
}
