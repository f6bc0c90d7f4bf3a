// Stand-in for the game's Parse server: an in-memory store seeded from seed.json, with the game's cloud functions.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Parse
{
	internal class Pointer
	{
		public string ClassName, Id;
	}

	internal class Row
	{
		public string ClassName, Id;
		public DateTime CreatedAt, UpdatedAt;
		public Dictionary<string, object> Fields;
	}

	public static class ParseServer
	{
		public static TimeSpan ClockOffset;
		const string EmptyGameData = "{\"lettersStolen1\":0,\"lettersStolen2\":0,\"lettersPlayed1\":0,\"lettersPlayed2\":0,\"longestWord1\":0,\"longestWord2\":0,\"stages\":[{\"defaultLetters\":[],\"turns\":[],\"mapItems\":[]}]}";
		static Dictionary<string, List<Row>> tables;
		static readonly Dictionary<string, string> passwords = new Dictionary<string, string>(), sessions = new Dictionary<string, string>();
		static readonly HashSet<string> codes = new HashSet<string>();
		static readonly Random random = new Random();
		static long coins, potions, capacity;

		internal static DateTime Now => DateTime.UtcNow + ClockOffset;

		public static List<Dictionary<string, object>> Rows(string className)
		{
			return Table(className).Select(r =>
			{
				var d = r.Fields.ToDictionary(kv => kv.Key, kv => Plain(kv.Value));
				d["objectId"] = r.Id;
				d["createdAt"] = r.CreatedAt;
				d["updatedAt"] = r.UpdatedAt;
				return d;
			}).ToList();
		}

		public static void Set(string className, string objectId, string field, object value)
		{
			Update(Get(className, objectId), new Dictionary<string, object> { [field] = ParseObject.Encode(value) });
		}

		static object Plain(object v)
		{
			if (v is Pointer p)
				return p.Id;
			var l = v as List<object>;
			if (l == null)
				return v;
			return l.All(x => x is Pointer) ? l.Select(x => ((Pointer)x).Id).ToList() : (object)l.ToList();
		}

		internal static List<Row> Table(string cls)
		{
			if (tables == null)
				Load();
			if (!tables.TryGetValue(cls, out var t))
				tables[cls] = t = new List<Row>();
			return t;
		}

		static void Load()
		{
			tables = new Dictionary<string, List<Row>>();
			var asm = typeof(ParseServer).Assembly;
			using var stream = asm.GetManifestResourceStream(asm.GetManifestResourceNames().First(n => n.EndsWith("Parse.seed.json")));
			using var doc = JsonDocument.Parse(stream);
			var root = doc.RootElement;
			coins = root.GetProperty("coins").GetInt64();
			potions = root.GetProperty("potions").GetInt64();
			capacity = root.GetProperty("leagueCapacity").GetInt64();
			foreach (var cls in root.GetProperty("classes").EnumerateObject())
				foreach (var row in cls.Value.EnumerateArray())
				{
					var fields = (Dictionary<string, object>)FromJson(row);
					var id = (string)fields["objectId"];
					fields.Remove("objectId");
					Insert(cls.Name, fields, id);
				}
		}

		static object FromJson(JsonElement e)
		{
			switch (e.ValueKind)
			{
				case JsonValueKind.Object:
					if (e.TryGetProperty("__type", out _))
						return new Pointer { ClassName = e.GetProperty("className").GetString(), Id = e.GetProperty("objectId").GetString() };
					return e.EnumerateObject().ToDictionary(p => p.Name, p => FromJson(p.Value));
				case JsonValueKind.Array: return e.EnumerateArray().Select(FromJson).ToList();
				case JsonValueKind.String: return e.GetString();
				case JsonValueKind.Number: return e.TryGetInt64(out var l) ? l : (object)e.GetDouble();
				case JsonValueKind.True: return true;
				case JsonValueKind.False: return false;
				default: return null;
			}
		}

		static string NewId(int length = 10)
		{
			const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
			return new string(Enumerable.Range(0, length).Select(_ => chars[random.Next(chars.Length)]).ToArray());
		}

		internal static Row Get(string cls, string id)
		{
			return Table(cls).FirstOrDefault(r => r.Id == id);
		}

		internal static Row Insert(string cls, Dictionary<string, object> fields, string id = null)
		{
			var now = Now;
			var row = new Row { ClassName = cls, Id = id ?? NewId(), CreatedAt = now, UpdatedAt = now, Fields = fields };
			Table(cls).Add(row);
			return row;
		}

		static Row Update(Row row, Dictionary<string, object> fields)
		{
			foreach (var kv in fields)
				row.Fields[kv.Key] = kv.Value;
			row.UpdatedAt = Now;
			return row;
		}

		internal static Row Save(string cls, string id, Dictionary<string, object> fields, string password)
		{
			var row = Get(cls, id) ?? throw new Exception("Object not found.");
			if (fields.TryGetValue("username", out var name) && UserByName((string)name, id) != null)
				throw new Exception("Account already exists for this username.");
			if (password != null)
				passwords[id] = password;
			return Update(row, fields);
		}

		static Row UserByName(string name, string exceptId = null)
		{
			return Table("_User").FirstOrDefault(r => r.Id != exceptId && Equals(r.Fields.GetValueOrDefault("username"), name));
		}

		internal static Row SignUp(Dictionary<string, object> fields, string password)
		{
			var name = fields.GetValueOrDefault("username") as string;
			if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password) || UserByName(name) != null)
				throw new Exception("Cannot sign up with this username and password.");
			var row = Insert("_User", fields);
			passwords[row.Id] = password;
			return row;
		}

		internal static Row LogIn(string username, string password)
		{
			var row = UserByName(username);
			if (row == null || passwords.GetValueOrDefault(row.Id) != password)
				throw new Exception("Invalid username/password.");
			return row;
		}

		internal static string NewSession(string userId)
		{
			var token = "r:" + NewId(32);
			sessions[token] = userId;
			return token;
		}

		internal static void EndSession(string token)
		{
			if (token != null)
				sessions.Remove(token);
		}

		internal static Row UserBySession(string token)
		{
			return token != null && sessions.TryGetValue(token, out var id) ? Get("_User", id) : null;
		}

		internal static object Call(string name, IDictionary<string, object> p)
		{
			if (name == "GetDate")
				return Now;
			object token = null;
			p?.TryGetValue("X-Parse-Session-Token", out token);
			var me = UserBySession(token as string) ?? throw new Exception("Invalid session token.");
			switch (name)
			{
				case "GetInitialPlayerData":
					string code;
					do code = NewId(6).ToUpperInvariant();
					while (!codes.Add(code) || Table("_User").Any(r => Equals(r.Fields.GetValueOrDefault("code"), code)));
					var first = Table("LeagueType").First(r => r.Fields.GetValueOrDefault("previous") == null);
					return new Dictionary<string, object> { ["code"] = code, ["coins"] = coins, ["potions"] = potions, ["leagueTypeId"] = first.Id };
				case "GetLeague": return GetLeague(me, p["leagueTypeId"] as string, p["leagueId"] as string);
				case "CreateNewGame": return CreateNewGame(me, p["opponentId"] as string, p["betId"] as string);
				case "CreateUser":
					var email = (string)p["email"];
					var user = UserByName(email);
					if (user != null)
						return user;
					user = Insert("_User", new Dictionary<string, object> { ["username"] = email, ["displayedName"] = p["displayedName"], ["photoLink"] = p["photoLink"] });
					passwords[user.Id] = (string)p["password"];
					return user;
				default: throw new Exception("Invalid function: " + name);
			}
		}

		static Row GetLeague(Row me, string typeId, string leagueId)
		{
			Func<Row, List<object>> members = l => l.Fields.GetValueOrDefault("participants") as List<object> ?? new List<object>();
			Func<Row, bool> joined = l => l.Id == leagueId || members(l).Any(x => ((Pointer)x).Id == me.Id);
			var open = Table("League").Where(l => !Equals(l.Fields.GetValueOrDefault("isCompleted"), true)
				&& (l.Fields.GetValueOrDefault("type") as Pointer)?.Id == typeId).ToList();
			var league = open.FirstOrDefault(joined)
				?? open.FirstOrDefault(l => members(l).Count < Convert.ToInt64(l.Fields.GetValueOrDefault("capacity") ?? capacity))
				?? Insert("League", new Dictionary<string, object> { ["type"] = new Pointer { ClassName = "LeagueType", Id = typeId },
					["participants"] = new List<object>(), ["games"] = new List<object>(), ["capacity"] = capacity, ["isCompleted"] = false });
			if (!members(league).Any(x => ((Pointer)x).Id == me.Id))
				Update(league, new Dictionary<string, object> { ["participants"] = members(league).Append(new Pointer { ClassName = "_User", Id = me.Id }).ToList() });
			var played = me.Fields.GetValueOrDefault("playedLeagues") as string;
			if (!(played ?? "").Split(',').Contains(league.Id))
				Update(me, new Dictionary<string, object> { ["playedLeagues"] = string.IsNullOrEmpty(played) ? league.Id : played + "," + league.Id });
			return league;
		}

		static Row CreateNewGame(Row me, string opponentId, string betId)
		{
			var waiting = opponentId == null ? Table("Game").FirstOrDefault(g => g.Fields.GetValueOrDefault("player2") == null
				&& (string)g.Fields.GetValueOrDefault("player1") != me.Id && Equals(g.Fields.GetValueOrDefault("betId"), betId)) : null;
			if (waiting != null)
				return Update(waiting, new Dictionary<string, object> { ["player2"] = me.Id });
			Func<Pointer> chat = () => new Pointer { ClassName = "Chat", Id = Insert("Chat", new Dictionary<string, object> {
				["messages"] = "{\"messages\":[]}", ["initialDate"] = Now, ["isEnabled"] = true }).Id };
			var fields = new Dictionary<string, object> { ["player1"] = me.Id, ["score1"] = 0, ["score2"] = 0, ["playerIndex"] = 1,
				["betId"] = betId, ["data"] = EmptyGameData, ["chat1"] = chat(), ["chat2"] = chat() };
			if (opponentId != null)
				fields["player2"] = opponentId;
			return Insert("Game", fields);
		}
	}
}
