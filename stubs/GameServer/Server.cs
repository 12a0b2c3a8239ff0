// Stand-in for the game's server: an HTTP server on 127.0.0.1 that keeps the accounts in memory and answers PlayerDataStore's requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	// Requests are JSON objects {"cmd":..., "id":player id, ...}; answers are {"ok":true, ...} or {"ok":false,"error":...}.
	public class Server
	{
		const long Day = 86400, BonusInterval = 600, Pool = 1000, BondGift = 500;
		const int Bands = 4, RoomRolls = 30;
		static readonly int[] Quantities = { 5, 10, 20, 50, 100 }, Prices = { 10, 20, 35, 60, 100 };
		static readonly Room[] Rooms = {
			new Room { id = 1, mId = 1, name = "Classic Tournament", bet = 100 },
			new Room { id = 2, mId = 2, name = "Mermaid Sea Tournament", bet = 500 },
			new Room { id = 3, mId = 3, name = "Octopus Empress Tournament", bet = 1000 } };
		readonly HttpListener listener = new HttpListener();
		readonly string version;
		readonly Dictionary<int, Account> accounts = new Dictionary<int, Account>();
		readonly Dictionary<int, long> jackpots = new Dictionary<int, long> { { 1, 1000000 }, { 2, 2000000 }, { 3, 3000000 } };
		readonly Random random = new Random();
		int lastId = 1000, lastEventId;

		public Server(int port, string version)
		{
			this.version = version;
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		}

		public void Start()
		{
			listener.Start();
			new Thread(Loop) { IsBackground = true }.Start();
		}

		void Loop()
		{
			while (true)
			{
				HttpListenerContext ctx;
				try { ctx = listener.GetContext(); } catch (Exception) { return; }
				JObject answer;
				try { answer = Handle(JObject.Parse(new StreamReader(ctx.Request.InputStream).ReadToEnd())); }
				catch (Exception e) { answer = Fail(e.Message); }
				byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
				ctx.Response.ContentType = "application/json";
				ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
				ctx.Response.Close();
			}
		}

		static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

		static JObject Ok(object o = null)
		{
			JObject a = o == null ? new JObject() : JObject.FromObject(o);
			a["ok"] = true;
			return a;
		}

		static JObject Fail(string error)
		{
			return new JObject { ["ok"] = false, ["error"] = error };
		}

		JObject Handle(JObject r)
		{
			string cmd = (string)r["cmd"];
			int id = (int?)r["id"] ?? 0;
			long now = Now;
			if (cmd == "CheckVersion")
				return (string)r["parms"].Last == version ? Ok() : Fail("version " + version + " required");
			if (cmd == "Login")
			{
				if (id <= 0) id = lastId + 1;
				if (!accounts.ContainsKey(id)) accounts[id] = NewAccount(id, now);
				lastId = Math.Max(lastId, id);
				return Ok(new { playerId = id });
			}
			Account a;
			if (!accounts.TryGetValue(id, out a)) return Fail("no account " + id);
			int level = (int?)r["level"] ?? 1;
			switch (cmd)
			{
				case "GetPlayer":
					return Ok(new { time = now, player = a });
				case "SetNickname":
					string name = (string)r["nickname"];
					if (string.IsNullOrEmpty(name)) return Fail("empty nickname");
					a.Nickname = name;
					return Ok(new { player = a });
				case "ListDaily":
					return Ok(new { dailies = Enumerable.Range(0, Bands * 30).Select(Daily) });
				case "CalculateDaily":
					return Ok(new { currentDay = a.Day, enabled = now < a.NextDailyCollect ? new Bonus[0] : new[] { Today(a, level) } });
				case "CollectDaily":
					{
						if (now < a.NextDailyCollect) return Fail("daily bonus not due");
						Bonus b = Today(a, level);
						a.Credit += b.credit;
						a.Gold += b.gold;
						a.Day = (a.Day + 1) % 30;
						a.NextDailyCollect = (now / Day + 1) * Day;
						if (a.DailyCollectCount > 0) a.DailyCollectCount--;
						return Ok(new { collected = new { dailies = new[] { b }, b.credit, b.gold }, player = a });
					}
				case "CalculateBonus":
					return Ok(new { bonus = TimedBonus(level) });
				case "CollectBonus":
					if (now < a.NextBounsCollect) return Fail("bonus not due");
					a.Credit += TimedBonus(level);
					a.NextBounsCollect = now + BonusInterval;
					if (a.BonusCollectCount > 0) a.BonusCollectCount--;
					return Ok(new { bonus = TimedBonus(level), player = a });
				case "ListProduct":
					return Ok(new { products = Products((int)r["categoryId"]) });
				case "BuyProduct":
					{
						int pid = (int)r["productId"];
						Product p = Products(pid / 100).FirstOrDefault(x => x.id == pid);
						if (p == null) return Fail("no product " + pid);
						if (a.Gold < p.price) return Fail("not enough gems");
						a.Gold -= p.price;
						if (pid / 100 == 1) a.DoubleUpCount += p.quantity;
						else if (pid / 100 == 2) a.BonusCollectCount += p.quantity;
						else a.DailyCollectCount += p.quantity;
						return Ok(new { player = a });
					}
				case "GetJackpot":
					{
						long jackpot;
						return jackpots.TryGetValue((int)r["mId"], out jackpot) ? Ok(new { jackpot }) : Fail("no machine");
					}
				case "GetSetting":
					return Ok(new { settings = Rooms });
				case "EnterRoom":
					{
						Room room = Rooms.FirstOrDefault(x => x.id == (int)r["roomId"]);
						if (room == null) return Fail("no room");
						a.Room = room.id;
						a.Score = a.RoomRolls = 0;
						return Ok();
					}
				case "GetUnfinishedRoom":
					if (a.Room == 0 || a.RoomRolls >= RoomRolls) return Fail("no unfinished room");
					return Ok(new { room = Rooms.First(x => x.id == a.Room) });
				case "GetRoomRival":
					if (a.Room == 0) return Fail("no room");
					return Ok(new { rivals = accounts.Values.Where(x => x.Room == a.Room).OrderByDescending(x => x.Score).Take(10)
						.Select(x => new { id = x.PlayerId, scopedId = x.Fb ?? "", nickName = x.Nickname == "" ? "Player#" + x.PlayerId : x.Nickname, score = x.Score }) });
				case "ListEvent":
					return Ok(new { events = a.Events.Where(e => e.expireTime > now) });
				case "CollectEvent":
					{
						Event e = a.Events.FirstOrDefault(x => x.id == (int)r["eventId"] && x.expireTime > now);
						if (e == null) return Fail("no gift");
						a.Events.Remove(e);
						a.Credit += e.credit;
						a.Gold += e.gold;
						return Ok(new { player = a });
					}
				case "GiveFriendGift":
				case "GiveFacebookFriendGift":
					{
						bool pool = cmd == "GiveFriendGift";
						if (pool && now <= a.ShareableTime) return Fail("not shareable yet");
						HashSet<string> fbIds = new HashSet<string>(r["facebookIds"].ToObject<string[]>());
						foreach (Account to in accounts.Values.Where(x => x.Fb != null && fbIds.Contains(x.Fb)))
							Gift(to, 2, pool ? "Friend Gift" : "New Friend Gift", "[" + a.Fb + "]", pool ? a.ShareablePool : BondGift, now);
						if (pool) a.ShareableTime = now + Day;
						return Ok(new { player = a });
					}
				case "BindAccountByFacebook":
					{
						string fb = (string)r["facebookId"];
						if (string.IsNullOrEmpty(fb)) return Fail("no facebook id");
						Account bound = accounts.Values.FirstOrDefault(x => x.Fb == fb);
						if (bound != null) return Ok(new { playerId = bound.PlayerId });
						a.Fb = fb;
						a.Email = (string)r["email"];
						return Ok(new { playerId = a.PlayerId });
					}
				case "RollResult":
					{
						long bet = (long)r["bet"];
						if (bet <= 0 || bet > a.Credit) return Fail("bet not covered");
						int mId = (int?)r["mId"] ?? 0;
						int[] result = new int[10];
						for (int i = 0; i < 9; i++) result[i] = random.Next(7);
						long win = 0;
						for (int row = 0; row < 3; row++)
						{
							int s0 = result[row * 3], s1 = result[row * 3 + 1], s2 = result[row * 3 + 2];
							if (s0 == s1) win += s1 == s2 ? bet * (s0 + 5) : bet / 2;
						}
						result[9] = (int)win;
						a.Credit += win - bet;
						a.Exp += bet / 10;
						if (jackpots.ContainsKey(mId)) jackpots[mId] += bet / 20;
						if (a.Room > 0 && a.RoomRolls < RoomRolls)
						{
							a.Score += win;
							a.RoomRolls++;
						}
						return Ok(new { result, player = a });
					}
			}
			return Fail("unknown cmd " + cmd);
		}

		Account NewAccount(int id, long now)
		{
			Account a = new Account { PlayerId = id };
			Gift(a, 1, "Welcome", "Welcome gift", 10000, now);
			return a;
		}

		void Gift(Account to, int groupId, string title, string content, long credit, long now)
		{
			to.Events.Add(new Event { id = ++lastEventId, groupId = groupId, title = title, content = content, credit = credit, expireTime = now + 7 * Day });
		}

		static Bonus Daily(int index)
		{
			int band = index / 30 + 1, day = index % 30 + 1;
			return day % 7 == 0 ? new Bonus { id = index + 1, day = day, gold = 5 * band } : new Bonus { id = index + 1, day = day, credit = band * (1000 + 200 * day) };
		}

		static Bonus Today(Account a, int level)
		{
			return Daily(Math.Min((Math.Max(level, 1) - 1) / 20, Bands - 1) * 30 + a.Day);
		}

		static int TimedBonus(int level)
		{
			return 1000 + 100 * level;
		}

		static List<Product> Products(int category)
		{
			if (category == 3) return new List<Product> { new Product { id = 301, quantity = 7, price = 30 } };
			if (category != 1 && category != 2) return new List<Product>();
			return Enumerable.Range(0, 5).Select(i => new Product { id = category * 100 + i + 1, quantity = Quantities[i], price = Prices[i] }).ToList();
		}

		class Account
		{
			public int PlayerId, Gold = 50, BonusCollectCount, DailyCollectCount, DoubleUpCount;
			public string Nickname = "";
			public long Exp, Credit = 100000, NextDailyCollect, NextBounsCollect, ShareablePool = Pool, ShareableTime;
			public int BadgeCount { get { return Events.Count(e => e.expireTime > Now); } }
			[JsonIgnore] public int Day, Room, RoomRolls;
			[JsonIgnore] public long Score;
			[JsonIgnore] public string Fb, Email;
			[JsonIgnore] public List<Event> Events = new List<Event>();
		}

		class Event { public int id, groupId, gold; public string title, content; public long expireTime, credit; }
		class Bonus { public int id, day, gold; public long credit; }
		class Product { public int id, quantity, price; }
		class Room { public int id, mId; public string name; public long bet; }
	}
}
