// A stand-in for the social-game platform's API server (https://api.example/api/), not the platform
// itself: a small HTTP server on 127.0.0.1 that serves one game from a seed file and keeps its state in
// memory. It answers every call the SDK's drAPI names from what it was sent, plus host name lookups
// and placeholder images. Sign-in is not rebuilt: the local user is the session's, else the seed's
// signed-in user.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace ApiServer
{
	public sealed class PlatformServer : IDisposable
	{
		private sealed class Slot
		{
			public int slotId, userId, lockerId, itemId, quantity;
		}

		private sealed class Entry
		{
			public int userId, score;
			public string val1, val2, val3;
		}

		private readonly object gate = new object();
		private readonly HttpListener listener = new HttpListener();
		private readonly JsonObject seed;
		private readonly int versionId;
		private readonly string secretKey;
		private readonly int signedInUser;
		private readonly Dictionary<int, JsonObject> users = new Dictionary<int, JsonObject>();
		private readonly Dictionary<int, JsonObject> achievements = new Dictionary<int, JsonObject>();
		private readonly Dictionary<int, Dictionary<int, DateTime>> awards = new Dictionary<int, Dictionary<int, DateTime>>();
		private readonly Dictionary<int, string> data = new Dictionary<int, string>();
		private readonly Dictionary<int, JsonObject> leaderboards = new Dictionary<int, JsonObject>();
		private readonly Dictionary<int, List<Entry>> entries = new Dictionary<int, List<Entry>>();
		private readonly Dictionary<int, JsonObject> items = new Dictionary<int, JsonObject>();
		private readonly Dictionary<int, JsonObject> stores = new Dictionary<int, JsonObject>();
		private readonly HashSet<int> lockers = new HashSet<int>();
		private readonly List<Slot> slots = new List<Slot>();
		private readonly Dictionary<int, Dictionary<int, int>> balances = new Dictionary<int, Dictionary<int, int>>();
		private readonly Dictionary<string, DateTime> tokens = new Dictionary<string, DateTime>();
		private readonly Dictionary<string, int> sessions = new Dictionary<string, int>();
		private readonly Dictionary<int, int> callsLeft = new Dictionary<int, int>();
		private int nextSlotId = 1;

		public readonly int port;

		public PlatformServer(int port, string seedFile)
		{
			this.port = port;
			seed = JsonNode.Parse(File.ReadAllText(seedFile)).AsObject();
			versionId = (int)seed["game"]["versionId"];
			secretKey = (string)seed["game"]["secretKey"];
			signedInUser = (int)seed["signedInUser"];
			foreach (JsonObject user in seed["users"].AsArray()) users[(int)user["userId"]] = user;
			foreach (JsonObject achievement in seed["achievements"].AsArray()) achievements[(int)achievement["id"]] = achievement;
			foreach (JsonObject award in seed["awards"].AsArray()) AwardsOf((int)award["userId"])[(int)award["achievementId"]] = DateTime.Parse((string)award["date"]);
			foreach (JsonObject leaderboard in seed["leaderboards"].AsArray())
			{
				int id = (int)leaderboard["leaderboardId"];
				leaderboards[id] = leaderboard;
				entries[id] = leaderboard["entries"].AsArray().Select(e => new Entry { userId = (int)e["userId"], score = (int)e["score"],
					val1 = (string)e["val1"] ?? string.Empty, val2 = (string)e["val2"] ?? string.Empty, val3 = (string)e["val3"] ?? string.Empty }).ToList();
			}
			foreach (JsonObject item in seed["items"].AsArray()) items[(int)item["itemId"]] = item;
			foreach (JsonObject store in seed["stores"].AsArray()) stores[(int)store["storeId"]] = store;
			foreach (JsonObject locker in seed["lockers"].AsArray()) lockers.Add((int)locker["lockerId"]);
			foreach (JsonObject slot in seed["slots"].AsArray()) AddToLocker((int)slot["userId"], (int)slot["lockerId"], (int)slot["itemId"], (int)slot["quantity"]);
			foreach (JsonObject wallet in seed["wallets"].AsArray())
			{
				balances[(int)wallet["walletId"]] = wallet["balances"].AsObject().ToDictionary(p => int.Parse(p.Key), p => (int)p.Value);
			}
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		}

		public void Start()
		{
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public void Dispose()
		{
			listener.Close();
		}

		private void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { return; }
				ThreadPool.QueueUserWorkItem(_ => Answer(context));
			}
		}

		private void Answer(HttpListenerContext context)
		{
			int status = 200;
			byte[] body;
			string contentType = "application/json";
			string path = context.Request.Url.AbsolutePath;
			try
			{
				if (path.StartsWith("/api/images/"))
				{
					body = Placeholder;
					contentType = "image/png";
				}
				else if (path.StartsWith("/api/ip/resolve/hostname/"))
				{
					string ip = (string)seed["hosts"][path.Substring("/api/ip/resolve/hostname/".Length)];
					if (ip == null) status = 404;
					body = Encoding.UTF8.GetBytes(ip ?? "unknown host");
					contentType = "text/plain";
				}
				else
				{
					Dictionary<string, string> form = ReadForm(context.Request);
					object result;
					string error = null;
					lock (gate)
					{
						result = Call(path.Substring("/api/".Length), form, context.Request.QueryString["_IDE_SESSION_ID"], ref status, out error);
					}
					body = Encoding.UTF8.GetBytes(error == null
						? JsonSerializer.Serialize(new Dictionary<string, object> { { "success", true }, { "result", result } })
						: JsonSerializer.Serialize(new Dictionary<string, object> { { "success", false }, { "error", error } }));
					Console.WriteLine("api " + path + " -> " + (error ?? "ok"));
				}
			}
			catch (Exception e)
			{
				status = 400;
				body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(new Dictionary<string, object> { { "success", false }, { "error", e.Message } }));
			}
			context.Response.StatusCode = status;
			context.Response.ContentType = contentType;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
		{
			string text = new StreamReader(request.InputStream).ReadToEnd();
			Dictionary<string, string> form = new Dictionary<string, string>();
			foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				string[] parts = pair.Split('=', 2);
				form[WebUtility.UrlDecode(parts[0])] = parts.Length > 1 ? WebUtility.UrlDecode(parts[1]) : string.Empty;
			}
			return form;
		}

		/// <summary>Answers one API call; a refused call sets error, a wrong key or version also the status.</summary>
		private object Call(string route, Dictionary<string, string> form, string session, ref int status, out string error)
		{
			error = null;
			if (Field(form, "secretKey") != secretKey || Field(form, "versionId") != versionId.ToString())
			{
				status = 403;
				error = "Wrong secret key or version id.";
				return null;
			}
			if (route == "util/session")
			{
				JsonObject user = users.Values.FirstOrDefault(u => (string)u["username"] == Field(form, "username") && (string)u["password"] == Field(form, "password"));
				if (user == null) return Refuse(out error, "Wrong username or password.");
				string id = Guid.NewGuid().ToString("N");
				sessions[id] = (int)user["userId"];
				return id;
			}
			int me;
			if (session != null)
			{
				if (!sessions.TryGetValue(session, out me)) return Refuse(out error, "Unknown session.");
			}
			else
				me = signedInUser;
			callsLeft[me] = (callsLeft.TryGetValue(me, out int left) ? left : 1000) - 1;
			int userId = Field(form, "userId") == null ? me : Int(form, "userId");
			switch (route)
			{
				case "util/time":
					return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				case "util/apicallsleft":
					return new Dictionary<string, object> { { "count", callsLeft[me] } };
				case "achievements/award":
				{
					int id = Int(form, "achievementId");
					if (!achievements.ContainsKey(id)) return Refuse(out error, "No achievement " + id + ".");
					AwardsOf(me)[id] = DateTime.UtcNow;
					return Achievement(id, AwardsOf(me)[id]);
				}
				case "achievements/unaward":
					return AwardsOf(me).Remove(Int(form, "achievementId")) ? 1 : 0;
				case "achievements/user":
					return AwardsOf(userId).Select(a => Achievement(a.Key, a.Value)).ToList();
				case "achievements/game":
					return achievements.Keys.Select(id => Achievement(id, null)).ToList();
				case "datastore/save":
					data[userId] = Field(form, "data") ?? string.Empty;
					return 1;
				case "datastore/load":
					return data.TryGetValue(userId, out string saved) ? saved : string.Empty;
				case "datastore/clear":
					return data.Remove(me) ? 1 : 0;
				case "leaderboards/info":
				{
					int id = Int(form, "leaderboardId");
					if (!leaderboards.ContainsKey(id)) return Refuse(out error, "No leaderboard " + id + ".");
					JsonObject l = leaderboards[id];
					return new Dictionary<string, object> { { "leaderboardId", id }, { "name", (string)l["name"] },
						{ "val1Name", (string)l["val1Name"] }, { "val2Name", (string)l["val2Name"] }, { "val3Name", (string)l["val3Name"] } };
				}
				case "leaderboards/entries":
				{
					List<Dictionary<string, object>> ranked = Ranked(Int(form, "leaderboardId"), Field(form, "friends") == "true", me);
					return ranked.Skip(Int(form, "offset")).Take(Int(form, "size")).ToList();
				}
				case "leaderboards/usercentric":
				{
					List<Dictionary<string, object>> ranked = Ranked(Int(form, "leaderboardId"), Field(form, "friends") == "true", me);
					int at = ranked.FindIndex(e => (int)((Dictionary<string, object>)e["user"])["userId"] == userId);
					if (at < 0) return new List<object>();
					int from = Math.Max(0, at - Int(form, "pageUp"));
					return ranked.Skip(from).Take(at - from + 1 + Int(form, "pageDown")).ToList();
				}
				case "leaderboards/entry":
					return Ranked(Int(form, "leaderboardId"), false, me).FirstOrDefault(e => (int)((Dictionary<string, object>)e["user"])["userId"] == userId);
				case "leaderboards/post":
				{
					int id = Int(form, "leaderboardId");
					if (!entries.ContainsKey(id)) return Refuse(out error, "No leaderboard " + id + ".");
					int score = Int(form, "score");
					Entry entry = entries[id].FirstOrDefault(e => e.userId == me);
					if (entry != null && entry.score >= score) return 0;
					if (entry == null) entries[id].Add(entry = new Entry { userId = me });
					entry.score = score;
					entry.val1 = Field(form, "val1") ?? string.Empty;
					entry.val2 = Field(form, "val2") ?? string.Empty;
					entry.val3 = Field(form, "val3") ?? string.Empty;
					return 1;
				}
				case "tokens/generate":
				{
					int expiry = Int(form, "expiry");
					string token = Guid.NewGuid().ToString("N");
					tokens[token] = DateTime.UtcNow.AddSeconds(expiry);
					return new Dictionary<string, object> { { "token", token }, { "expires", expiry } };
				}
				case "stores/fetch":
				case "stores/buy":
				case "lockers/add":
				case "lockers/remove":
				case "lockers/transfer":
					// These take a one-time token, accepted once and before it expires.
					if (!TakeToken(Field(form, "_token"))) return Refuse(out error, "Invalid or used token.");
					return Tokened(route, form, me, ref error);
				case "lockers/fetch":
				{
					int lockerId = Int(form, "lockerId");
					if (!lockers.Contains(lockerId)) return Refuse(out error, "No locker " + lockerId + ".");
					return slots.Where(s => s.userId == me && s.lockerId == lockerId).Select(SlotInfo).ToList();
				}
				case "users/fetch":
					if (!users.ContainsKey(userId)) return Refuse(out error, "No user " + userId + ".");
					return Profile(userId);
				case "users/appfriends":
					return users[me]["friends"].AsArray().Select(f => Profile((int)f)).ToList();
				case "users/allfriends":
					return users[me]["socialFriends"].AsArray().Select(f => new Dictionary<string, object> { { "platformProfile", JsonDecode(f) } }).ToList();
				case "wallets/balance":
					return Balance(Int(form, "walletId"), me);
				case "wallets/debit":
				case "wallets/credit":
				case "wallets/transfer":
				case "wallets/gift":
				{
					int walletId = Int(form, "walletId"), amount = Int(form, "amount");
					if (!balances.ContainsKey(walletId)) return Refuse(out error, "No wallet " + walletId + ".");
					if (amount < 0) return Refuse(out error, "Negative amount.");
					if (route != "wallets/credit" && Balance(walletId, me) < amount) return Refuse(out error, "Not enough in the wallet.");
					int to = route == "wallets/transfer" ? Int(form, "toUserId") : me;
					if (route == "wallets/transfer" && !users.ContainsKey(to)) return Refuse(out error, "No user " + to + ".");
					if (route != "wallets/credit") balances[walletId][me] = Balance(walletId, me) - amount;
					if (route == "wallets/credit" || route == "wallets/transfer") balances[walletId][to] = Balance(walletId, to) + amount;
					if (route == "wallets/gift")
						return "https://api.example/api/gifts/claim/" + walletId + "/" + amount + "/" + Field(form, "toUser") + "/" + Guid.NewGuid().ToString("N");
					return Balance(walletId, me);
				}
			}
			status = 404;
			return Refuse(out error, "No call " + route + ".");
		}

		private object Tokened(string route, Dictionary<string, string> form, int me, ref string error)
		{
			switch (route)
			{
				case "stores/fetch":
				{
					int storeId = Int(form, "storeId");
					if (!stores.ContainsKey(storeId)) return Refuse(out error, "No store " + storeId + ".");
					JsonObject store = stores[storeId];
					return new Dictionary<string, object> { { "storeId", storeId }, { "name", (string)store["name"] }, { "lockerId", (int)store["lockerId"] },
						{ "items", store["items"].AsArray().Select(i => JsonDecode(items[(int)i])).ToList() } };
				}
				case "stores/buy":
				{
					int storeId = Int(form, "storeId"), itemId = Int(form, "itemId"), walletId = Int(form, "walletId"), quantity = Int(form, "quantity");
					if (!stores.ContainsKey(storeId) || !stores[storeId]["items"].AsArray().Any(i => (int)i == itemId)) return 0;
					if (!balances.ContainsKey(walletId) || !lockers.Contains(Int(form, "lockerId")) || quantity < 1) return 0;
					int price = (int)items[itemId]["price"] * quantity;
					if (Balance(walletId, me) < price) return 0;
					balances[walletId][me] = Balance(walletId, me) - price;
					AddToLocker(me, Int(form, "lockerId"), itemId, quantity);
					return 1;
				}
				case "lockers/add":
				{
					int itemId = Int(form, "itemId"), lockerId = Int(form, "lockerId"), quantity = Int(form, "quantity");
					if (!items.ContainsKey(itemId) || !lockers.Contains(lockerId) || quantity < 1) return 0;
					return AddToLocker(me, lockerId, itemId, quantity);
				}
				case "lockers/remove":
				{
					Slot slot = slots.FirstOrDefault(s => s.slotId == Int(form, "slotId") && s.lockerId == Int(form, "lockerId") && s.userId == me);
					int quantity = Int(form, "quantity");
					if (slot == null || quantity < 1 || quantity > slot.quantity) return 0;
					slot.quantity -= quantity;
					if (slot.quantity == 0) slots.Remove(slot);
					return 1;
				}
				default:
				{
					Slot slot = slots.FirstOrDefault(s => s.slotId == Int(form, "slotId") && s.lockerId == Int(form, "lockerId") && s.userId == me);
					int quantity = Int(form, "quantity"), toLockerId = Int(form, "toLockerId");
					int to = Field(form, "toUserId") == null ? me : Int(form, "toUserId");
					if (slot == null || quantity < 1 || quantity > slot.quantity || !lockers.Contains(toLockerId) || !users.ContainsKey(to)) return 0;
					slot.quantity -= quantity;
					if (slot.quantity == 0) slots.Remove(slot);
					return AddToLocker(to, toLockerId, slot.itemId, quantity);
				}
			}
		}

		private static object Refuse(out string error, string message)
		{
			error = message;
			return null;
		}

		private bool TakeToken(string token)
		{
			if (token == null || !tokens.TryGetValue(token, out DateTime expires)) return false;
			tokens.Remove(token);
			return expires >= DateTime.UtcNow;
		}

		private int AddToLocker(int userId, int lockerId, int itemId, int quantity)
		{
			Slot slot = slots.FirstOrDefault(s => s.userId == userId && s.lockerId == lockerId && s.itemId == itemId);
			if (slot == null) slots.Add(slot = new Slot { slotId = nextSlotId++, userId = userId, lockerId = lockerId, itemId = itemId });
			slot.quantity += quantity;
			return slot.slotId;
		}

		private Dictionary<int, DateTime> AwardsOf(int userId)
		{
			if (!awards.ContainsKey(userId)) awards[userId] = new Dictionary<int, DateTime>();
			return awards[userId];
		}

		private int Balance(int walletId, int userId)
		{
			return balances.TryGetValue(walletId, out Dictionary<int, int> wallet) && wallet.TryGetValue(userId, out int balance) ? balance : 0;
		}

		private Dictionary<string, object> Achievement(int id, DateTime? date)
		{
			Dictionary<string, object> achievement = (Dictionary<string, object>)JsonDecode(achievements[id]);
			achievement["date"] = date == null ? null : date.Value.ToString("s");
			return achievement;
		}

		private Dictionary<string, object> Profile(int userId)
		{
			JsonObject user = users[userId];
			return new Dictionary<string, object> { { "userId", userId }, { "username", (string)user["username"] }, { "image", (string)user["image"] } };
		}

		private Dictionary<string, object> SlotInfo(Slot slot)
		{
			return new Dictionary<string, object> { { "slotId", slot.slotId }, { "quantity", slot.quantity }, { "item", JsonDecode(items[slot.itemId]) } };
		}

		/// <summary>Entries from the highest score down, ranked from 1; with friends, only the user and friends.</summary>
		private List<Dictionary<string, object>> Ranked(int leaderboardId, bool friendsOnly, int me)
		{
			IEnumerable<Entry> list = entries.TryGetValue(leaderboardId, out List<Entry> found) ? found : new List<Entry>();
			if (friendsOnly)
			{
				HashSet<int> circle = new HashSet<int>(users[me]["friends"].AsArray().Select(f => (int)f)) { me };
				list = list.Where(e => circle.Contains(e.userId));
			}
			return list.OrderByDescending(e => e.score).Select((e, i) => new Dictionary<string, object> {
				{ "rank", i + 1 }, { "score", e.score }, { "val1", e.val1 }, { "val2", e.val2 }, { "val3", e.val3 }, { "user", Profile(e.userId) } }).ToList();
		}

		private static object JsonDecode(JsonNode node)
		{
			return JsonSerializer.Deserialize<Dictionary<string, object>>(node.ToJsonString());
		}

		private static string Field(Dictionary<string, string> form, string name)
		{
			return form.TryGetValue(name, out string value) ? value : null;
		}

		private static int Int(Dictionary<string, string> form, string name)
		{
			return int.Parse(Field(form, name) ?? throw new ArgumentException("Missing field " + name + "."));
		}

		/// <summary>A 1x1 transparent PNG: the icons and profile images are placeholders.</summary>
		private static readonly byte[] Placeholder = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

		public static void Main(string[] args)
		{
			int port = 5080;
			string seedFile = Path.Combine(AppContext.BaseDirectory, "seed.json");
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				if (args[i] == "--port") port = int.Parse(args[i + 1]);
				if (args[i] == "--seed") seedFile = args[i + 1];
			}
			using (PlatformServer server = new PlatformServer(port, seedFile))
			{
				server.Start();
				Console.WriteLine("Stand-in platform API server listening on http://127.0.0.1:" + port + "/api/");
				Thread.Sleep(Timeout.Infinite);
			}
		}
	}
}
