using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;

// One run of the host: the host, the game and the stand-ins load into a context of their own, so each
// test starts from a fresh engine, server and static state. Commands go through the host as from its
// standard input; a test that must act as the server or the store reaches them through Type/Call.
sealed class Sandbox : AssemblyLoadContext
{
	static readonly string[] own = { "Host", "WordGame", "Stubs" };
	static readonly HashSet<string> words = new HashSet<string>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "Dictionary", "UK.txt")).Split(' '));
	readonly StringWriter output = new StringWriter();
	readonly object host;

	// serverClock: how far the server's clock is from this device's when the program starts.
	public Sandbox(TimeSpan serverClock = default)
	{
		ServerClock(serverClock);
		host = System.Activator.CreateInstance(Type("Host"), output);
	}

	protected override Assembly Load(AssemblyName name)
	{
		return own.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
	}

	public Type Type(string name)
	{
		return own.Select(a => LoadFromAssemblyName(new AssemblyName(a)).GetType(name)).First(t => t != null);
	}

	public dynamic Get(string type, string member)
	{
		MemberInfo m = Type(type).GetMember(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.FlattenHierarchy)[0];
		return m is FieldInfo f ? f.GetValue(null) : ((PropertyInfo)m).GetValue(null);
	}

	public dynamic Call(string type, string method, params object[] args)
	{
		return Type(type).GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)
			.First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(null, args);
	}

	public dynamic New(string type)
	{
		return System.Activator.CreateInstance(Type(type));
	}

	public string Run(params string[] commands)
	{
		output.GetStringBuilder().Clear();
		foreach (string command in commands)
			Type("Host").GetMethod("Execute").Invoke(host, new object[] { command });
		return output.ToString();
	}

	// What the engine logs (to standard error) while the commands run.
	public string Logged(params string[] commands)
	{
		var errors = new StringWriter();
		TextWriter stderr = Console.Error;
		Console.SetError(TextWriter.Synchronized(errors));
		Run(commands);
		Console.SetError(stderr);
		return errors.ToString();
	}

	// The texts a show prints under that object name, in screen order.
	public List<string> Shown(string name)
	{
		return Run("show").Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith(name + ": ")).Select(l => l.Substring(name.Length + 2)).ToList();
	}

	public static bool IsWord(string word)
	{
		return words.Contains(word.ToLower());
	}

	public dynamic SelectedGame => Get("GamesManager", "Instance").GetSelectedGame();

	public dynamic Player => Get("Player", "CurrentUser");

	public List<Dictionary<string, object>> Rows(string className)
	{
		return Call("Parse.ParseServer", "Rows", className);
	}

	public Dictionary<string, object> Row(string className, string objectId)
	{
		return Rows(className).Single(r => (string)r["objectId"] == objectId);
	}

	// Writes a field of a server row, as the server or the other player would.
	public void Set(string className, string objectId, string field, object value)
	{
		Call("Parse.ParseServer", "Set", className, objectId, field, value);
	}

	public void ServerClock(TimeSpan offset)
	{
		Type("Parse.ParseServer").GetField("ClockOffset").SetValue(null, offset);
	}

	// Another player, made by the server's CreateUser as the game makes an invited Facebook friend.
	public dynamic User(string name)
	{
		Call("Parse.ParseServer", "Call", "CreateUser", new Dictionary<string, object> { ["X-Parse-Session-Token"] = (string)Player.SessionToken, ["email"] = name, ["password"] = "pw", ["displayedName"] = name, ["photoLink"] = name });
		dynamic user = New("Player");
		user.ObjectId = (string)Rows("_User").Single(r => (string)r["username"] == name)["objectId"];
		return user;
	}

	// A sent notification, counted back from the newest: its receiver, its text and its data.
	public (string to, string text, Dictionary<string, string> data) Sent(int back = 1)
	{
		List<Dictionary<string, object>> outbox = Get("OneSignal", "outbox");
		Dictionary<string, object> sent = outbox[outbox.Count - back];
		return (((List<string>)sent["include_player_ids"])[0], ((Dictionary<string, string>)sent["contents"])["en"], (Dictionary<string, string>)sent["data"]);
	}

	public string SignIn()
	{
		return Run("tap LoginController.LoginAsGuest", "wait 2");
	}

	public string PassAndPlay()
	{
		SignIn();
		return Run("tap Activator.SetStateWithDelay newgame", "tap SelectOpponentController.PassAndPlay", "wait 1");
	}

	// The board rows and the pad as the host's show prints them.
	public (string[] board, string pad) Board()
	{
		string[] lines = Run("show").Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
		int pad = Array.FindIndex(lines, l => l.StartsWith("pad "));
		return (lines.Skip(pad - 9).Take(9).ToArray(), lines[pad].Substring(4));
	}

	// Lays the pad letters in the given order on the given cells, each from where the pad holds it now.
	public void Lay(string letters, IEnumerable<int> cells)
	{
		List<char> pad = Board().pad.ToList();
		foreach ((char letter, int cell) in letters.Zip(cells))
		{
			int slot = pad.IndexOf(letter);
			pad.RemoveAt(slot);
			Run("drag p" + slot + " " + cell);
		}
	}

	// A run of free cells (no tree) for a word: along a row from start when across, else down a column.
	public static IEnumerable<int> Cells(int start, int length, bool across)
	{
		return Enumerable.Range(0, length).Select(i => start + i * (across ? 1 : 9));
	}
}
