// Stand-in for the Parse .NET SDK: users, sessions, the installation, queries and cloud calls, over the in-process ParseServer.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
	[ParseClassName("_User")]
	public class ParseUser : ParseObject
	{
		internal string password;

		public static ParseUser CurrentUser { get; private set; }
		public static ParseQuery<ParseUser> Query => new ParseQuery<ParseUser>();
		public string SessionToken { get; private set; }
		public string Password { set { password = value; } }

		[ParseFieldName("username")]
		public string Username
		{
			get { return GetProperty<string>("Username"); }
			set { SetProperty(value, "Username"); }
		}

		public Task SignUpAsync()
		{
			return Run(() =>
			{
				Saved(ParseServer.SignUp(Changes(), password));
				password = null;
				SessionToken = ParseServer.NewSession(ObjectId);
				return CurrentUser = this;
			});
		}

		public static Task<ParseUser> LogInAsync(string username, string password)
		{
			return Run(() =>
			{
				var user = (ParseUser)Materialize(ParseServer.LogIn(username, password));
				user.SessionToken = ParseServer.NewSession(user.ObjectId);
				return CurrentUser = user;
			});
		}

		public static Task LogOutAsync()
		{
			ParseServer.EndSession(CurrentUser?.SessionToken);
			CurrentUser = null;
			return Task.CompletedTask;
		}
	}

	public class ParseSession
	{
		public string SessionToken { get; private set; }

		public static Task<ParseSession> GetCurrentSessionAsync()
		{
			var token = ParseUser.CurrentUser?.SessionToken;
			return ParseObject.Run(() => ParseServer.UserBySession(token) != null ? new ParseSession { SessionToken = token } : throw new Exception("Invalid session token."));
		}
	}

	[ParseClassName("_Installation")]
	public class ParseInstallation : ParseObject
	{
		public static ParseInstallation CurrentInstallation { get; } = new ParseInstallation();

		[ParseFieldName("deviceToken")]
		public string DeviceToken => GetProperty<string>("DeviceToken");
	}

	public class ParseQuery<T> where T : ParseObject
	{
		readonly string className = ParseObject.ClassOf(typeof(T));
		readonly Func<Row, bool> match = r => true;

		public ParseQuery() { }

		ParseQuery(Func<Row, bool> match) { this.match = match; }

		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			var v = ParseObject.Encode(value);
			return new ParseQuery<T>(r => match(r) && Same(Get(r, key), v));
		}

		public ParseQuery<T> WhereContainedIn<TIn>(string key, IEnumerable<TIn> values)
		{
			var vs = values.Select(v => ParseObject.Encode(v)).ToList();
			return new ParseQuery<T>(r => match(r) && vs.Any(v => Same(Get(r, key), v)));
		}

		public ParseQuery<T> Or(params ParseQuery<T>[] others)
		{
			return new ParseQuery<T>(r => match(r) || others.Any(o => o.match(r)));
		}

		public Task<IEnumerable<T>> FindAsync()
		{
			return ParseObject.Run(() => (IEnumerable<T>)Results().ToList());
		}

		public Task<T> FirstAsync()
		{
			// The query runs against the in-process store and, when nothing matches, fails with a
			// plain Exception, unlike the Parse SDK, which raises a ParseException with the
			// ObjectNotFound code.
			return ParseObject.Run(() => Results().FirstOrDefault() ?? throw new Exception("No results matched the query."));
		}

		IEnumerable<T> Results()
		{
			// Every matching row is returned with no cap, unlike Parse, whose queries return at
			// most 100 results unless a limit is set.
			return ParseServer.Table(className).Where(match).ToList().Select(r => (T)ParseObject.Materialize(r));
		}

		static object Get(Row r, string key)
		{
			return key == "objectId" ? r.Id : r.Fields.GetValueOrDefault(key);
		}

		static bool Same(object a, object b)
		{
			if (a is Pointer p)
				return b is Pointer q && p.Id == q.Id && p.ClassName == q.ClassName;
			if ((a is int || a is long || a is double) && (b is int || b is long || b is double))
				return Convert.ToDouble(a) == Convert.ToDouble(b);
			return Equals(a, b);
		}
	}

	public static class ParseCloud
	{
		public static Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
		{
			return ParseObject.Run(() =>
			{
				var result = ParseServer.Call(name, parameters?.ToDictionary(kv => kv.Key, kv => ParseObject.Encode(kv.Value)));
				return (T)(result is Row row ? ParseObject.Materialize(row) : result);
			});
		}
	}
}
