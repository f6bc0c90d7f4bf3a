// Stand-in for the Facebook Unity SDK: signs in the account of account.json and answers Graph queries and app requests from it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void FacebookDelegate<T>(T result) where T : IResult;
	public enum HttpMethod { GET }
	public enum OGActionType { TURN }

	public interface IResult
	{
		string RawResult { get; }
		string Error { get; }
		bool Cancelled { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}
	public interface ILoginResult : IResult { }
	public interface IGraphResult : IResult { }
	public interface IAppRequestResult : IResult { }

	class Result : ILoginResult, IGraphResult, IAppRequestResult
	{
		public string RawResult { get; }
		public string Error { get; }
		public bool Cancelled { get; init; }
		public IDictionary<string, object> ResultDictionary { get; }

		public Result(Dictionary<string, object> dict, string error = null)
		{
			ResultDictionary = dict;
			RawResult = dict == null ? null : JsonSerializer.Serialize(dict);
			Error = error;
		}
	}

	public static class FB
	{
		static readonly JsonElement account = JsonDocument.Parse(typeof(FB).Assembly.GetManifestResourceStream(
			typeof(FB).Assembly.GetManifestResourceNames().First(n => n.EndsWith("account.json")))).RootElement;
		static int requestCount;
		static bool cancelNext;

		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn { get; private set; }
		public static string AppId => account.GetProperty("appId").GetString();

		public static void Init(InitDelegate onInitComplete)
		{
			IsInitialized = true;
			onInitComplete();
		}

		// Only a test's own call: the player closes the next login dialog.
		public static void CancelNextLogin() => cancelNext = true;

		/// <summary>
		/// No dialog appears. Each call signs in at once and reports every requested permission as
		/// granted, unless CancelNextLogin came first, whereas the SDK lets the player cancel or
		/// decline.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback = null)
		{
			if (cancelNext)
			{
				cancelNext = false;
				callback?.Invoke(new Result(null) { Cancelled = true });
				return;
			}
			IsLoggedIn = true;
			callback?.Invoke(new Result(new Dictionary<string, object> { ["user_id"] = account.GetProperty("id").GetString(), ["granted_permissions"] = new List<object>(permissions) }));
		}

		// Graph paths: only "me"; fields are selected from the account as the Graph API nests them.
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
		{
			// The method argument is ignored.
			int q = query.IndexOf("?fields=");
			Result result;
			try
			{
				if (!IsLoggedIn)
					throw new InvalidOperationException("(#2500) An active access token must be used to query information about the current user.");
				if (q < 0 || query.Substring(0, q).Trim('/') != "me")
					throw new InvalidOperationException("(#803) Some of the aliases you requested do not exist: " + query);
				result = new Result(Select(account, query.Substring(q + 8)));
			}
			catch (Exception e)
			{
				result = new Result(null, e.Message);
			}
			callback(result);
		}

		/// <summary>
		/// Shows no dialog and ignores the message, title, data and action type. Each call succeeds
		/// for every id in to, whereas the SDK lets the player pick recipients or cancel.
		/// </summary>
		public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to,
			string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			callback?.Invoke(new Result(new Dictionary<string, object> { ["request"] = (++requestCount).ToString(), ["to"] = new List<object>(to) }));
		}

		static Dictionary<string, object> Select(JsonElement node, string fields)
		{
			var dict = new Dictionary<string, object>();
			for (int i = 0, start = 0, depth = 0; i <= fields.Length; i++)
			{
				char c = i < fields.Length ? fields[i] : ',';
				if (c == '{' || c == '(') depth++;
				else if (c == '}' || c == ')') depth--;
				else if (c == ',' && depth == 0)
				{
					string field = fields.Substring(start, i - start);
					int sub = field.IndexOf('{');
					string name = (sub < 0 ? field : field.Substring(0, sub)).Split('.')[0];
					if (!node.TryGetProperty(name, out JsonElement value))
						throw new KeyNotFoundException("(#100) Tried accessing nonexisting field (" + name + ")");
					dict[name] = name == "picture" ? Data(new Dictionary<string, object> { ["url"] = value.GetString() })
						: value.ValueKind == JsonValueKind.Array ? Data(value.EnumerateArray().Select(x => (object)Select(x, sub < 0 ? "id,name" : field[(sub + 1)..^1])).ToList())
						: value.GetString();
					start = i + 1;
				}
			}
			return dict;
		}

		static Dictionary<string, object> Data(object value) => new Dictionary<string, object> { ["data"] = value };
	}
}
