/*
 * Drives whole account flows through Sandbox: guest sign-up, Facebook sign-up and linking, taking
 * over an invited account, the profile screen, and the saved board file. Each test builds its own
 * Sandbox and reads results from the stored rows, PlayerPrefs and the text that "show" returns.
 * SignOut followed by SignIn stands in for a restart, and the tests use that pair to prove a
 * second sign-in reuses the stored account. The board test writes a dictionary file and a
 * persistent data folder, and deletes both before it ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

public class AccountTests
{
	/// <summary>
	/// The values the assertions expect the Facebook sign-in to store as username and photoLink;
	/// Photo also serves as the invited account's username.
	/// </summary>
	const string FacebookId = "10150000000000001", Photo = "https://photos.example/alex-sample.jpg";

	/// <summary>
	/// The empty default means a cleared or missing key reads as "" rather than null.
	/// </summary>
	static string Pref(Sandbox game, string key)
	{
		return game.Call("UnityEngine.PlayerPrefs", "GetString", key, "");
	}

	/// <summary>
	/// Joins the named fields with spaces, in the order given, so one assertion checks several
	/// columns; a missing key joins as empty. For example, username and coins give "WW_abc 100".
	/// </summary>
	static string Fields(Dictionary<string, object> row, params string[] names)
	{
		return string.Join(" ", names.Select(n => row.GetValueOrDefault(n)));
	}

	/// <summary>
	/// The first line of the "show" output names the current scene, as "scene 2".
	/// </summary>
	static string Scene(Sandbox game)
	{
		return game.Run("show").Split('\n')[0].Trim();
	}

	// Logs out through Parse and goes back to the sign-in scene, as a restarted game would be.
	internal static void SignOut(Sandbox game)
	{
		game.Call("Parse.ParseUser", "LogOutAsync");
		game.Call("SceneLoader", "SLoadScene", "1");
		game.Run("wait 1");
	}

	/// <summary>
	/// Does nothing; it becomes the UnityAction&lt;object&gt; passed to InviteFriend as both of its
	/// callbacks.
	/// </summary>
	static void Ignore(object result)
	{
	}

	[Fact]
	public void GuestSignsUpLoadsTheSessionAndComesBackUnderTheStoredName()
	{
		var game = new Sandbox();
		game.SignIn();
		// Counts the OnPlayerLogged subscribers so the test can later prove that a second sign-in
		// adds none.
		int handlers = ((Delegate)game.Get("EventManager", "OnPlayerLogged")).GetInvocationList().Length;
		Dictionary<string, object> row = game.Rows("_User").Single();
		// A guest's username is "WW_" followed by its own objectId.
		string id = (string)row["objectId"], name = "WW_" + id;
		Assert.Equal(name + " 100 3 LeagueT001", Fields(row, "username", "coins", "potions", "leagueTypeId"));
		Assert.Matches("^[A-Z0-9]{6}$", (string)row["code"]);
		Assert.Equal(name, Pref(game, "GuestUserName"));
		Assert.Contains(id, (IEnumerable<object>)game.Rows("League").Single(l => (string)l["objectId"] == (string)row["leagueId"])["participants"]);

		string profile = game.Run("tap Activator.SetStateWithDelay profile", "show");
		Assert.StartsWith("scene 2", profile);
		// The profile shows only the first seven characters of the name: "WW_" and four characters
		// of the id.
		foreach (string shown in new[] { "Name: " + name.Substring(0, 7), "Code: " + row["code"], "Coins: 100", "Potions: 3 POTIONS", "Rank: Apprentice", "League: BRONZE LEAGUE" })
			Assert.Contains(shown, profile);
		Assert.Contains(name.Substring(0, 7), game.Run("tap Activator.SetStateWithDelay league", "show"));
		game.Run("tap PlayerCoins.OnCoinsPressed");
		Assert.Equal(5, game.Shown("Offer").Count);
		game.Run("tap Activator.SetStateWithDelay newgame", "tap SelectOpponentController.RandomOpponent");
		Assert.Equal(4, game.Shown("Bet").Count);

		SignOut(game);
		Assert.Equal("scene 1", Scene(game));
		game.SignIn();
		Assert.Equal("scene 2", Scene(game));
		Assert.Equal(id, (string)game.Player.ObjectId);
		Assert.Single(game.Rows("_User"));
		Assert.Equal(handlers, ((Delegate)game.Get("EventManager", "OnPlayerLogged")).GetInvocationList().Length);

		SignOut(game);
		// A stored guest name with no matching account: the login must stay on scene 1, drop the
		// wait overlay, and create no new row.
		game.Call("UnityEngine.PlayerPrefs", "SetString", "GuestUserName", "WW_unknown");
		string refused = game.Run("tap LoginController.LoginAsGuest", "wait 2", "show");
		Assert.StartsWith("scene 1", refused);
		Assert.DoesNotContain("PLEASE WAIT", refused);
		Assert.Null(game.Player);
		Assert.Single(game.Rows("_User"));
	}

	[Fact]
	public void FacebookSignsUpTurnsAGuestIntoThePlayerAndTakesOverAnInvitedPlayer()
	{
		var fresh = new Sandbox();
		// A cancelled login leaves nothing waiting, so the next one signs up once.
		fresh.Call("Facebook.Unity.FB", "CancelNextLogin");
		fresh.Run("tap LoginController.LoginWithFB", "wait 2");
		// Logged returns what these steps log; the second tap must sign up without a "Cannot sign
		// up" error.
		Assert.DoesNotContain("Cannot sign up", fresh.Logged("tap LoginController.LoginWithFB", "wait 2"));
		Dictionary<string, object> row = fresh.Rows("_User").Single();
		Assert.Equal(FacebookId + " Alex Sample " + Photo + " 100", Fields(row, "username", "displayedName", "photoLink", "coins"));
		SignOut(fresh);
		fresh.Run("tap LoginController.LoginWithFB", "wait 2");
		Assert.Equal("scene 2", Scene(fresh));
		Assert.Equal(row["objectId"], (string)fresh.Player.ObjectId);
		Assert.Single(fresh.Rows("_User"));

		var guest = new Sandbox();
		guest.SignIn();
		string guestId = guest.Player.ObjectId;
		// Linking Facebook from a guest's profile rewrites the same row, leaving one user and
		// clearing the stored guest name.
		guest.Run("tap Activator.SetStateWithDelay profile", "tap LoginController.LoginWithFB", "wait 2");
		Assert.Equal(FacebookId + " Alex Sample " + Photo, Fields(guest.Row("_User", guestId), "username", "displayedName", "photoLink"));
		Assert.Single(guest.Rows("_User"));
		Assert.Equal("", Pref(guest, "GuestUserName"));
		string profile = guest.Run("tap Activator.SetStateWithDelay profile", "show");
		Assert.Contains("Name: Alex Sample", profile);
		Assert.DoesNotContain("PLEASE WAIT", profile);

		// Another player invites the account by its photo link, as FBFriendCell does for a friend not yet playing.
		var invited = new Sandbox();
		invited.SignIn();
		// The delegate type comes from game.Type, so it is the UnityAction`1 that InviteFriend
		// takes, closed over object.
		var done = Delegate.CreateDelegate(invited.Type("UnityEngine.Events.UnityAction`1").MakeGenericType(typeof(object)), typeof(AccountTests).GetMethod(nameof(Ignore), BindingFlags.NonPublic | BindingFlags.Static));
		invited.Call("ParseWrapper", "InviteFriend", Photo, "password", "Alex Sample", done, done);
		invited.Run("wait 1");
		// Until it is claimed, the invited account's username is the photo link.
		string invitedId = (string)invited.Rows("_User").Single(r => (string)r["username"] == Photo)["objectId"];
		SignOut(invited);
		invited.Run("tap LoginController.LoginWithFB", "wait 2");
		Assert.Equal("scene 2", Scene(invited));
		Assert.Equal(invitedId, (string)invited.Player.ObjectId);
		// The Facebook login finds the invited row, so it becomes this player, with the Facebook
		// id as its username. Two rows remain: the inviter and the invited.
		Assert.Equal(FacebookId + " Alex Sample 100 LeagueT001", Fields(invited.Row("_User", invitedId), "username", "displayedName", "coins", "leagueTypeId"));
		Assert.Equal(2, invited.Rows("_User").Count);
	}

	[Fact]
	public void ProfileShowsThePlayerRenamesOnlyWithoutFacebookAndShowsHelp()
	{
		var game = new Sandbox();
		game.SignIn();
		string id = game.Player.ObjectId;
		// Won 2 + 1 = 3 and lost 1 + 1 = 2 across the two opponents, so the profile shows Played:
		// 5.
		string opponents = "{\"opponents\":[{\"id\":\"a\",\"wonCount\":2,\"lostCount\":1},{\"id\":\"b\",\"wonCount\":1,\"lostCount\":1}]}";
		foreach ((string field, object value) in new (string, object)[] { ("rankScore", 250), ("coinsEarned", 75), ("coins", 140), ("potions", 5), ("opponents", opponents) })
			game.Set("_User", id, field, value);
		game.Call("UnityEngine.PlayerPrefs", "SetInt", "Gifts", 2);
		// Signing out and back in reloads the player, so the profile shows the server fields just
		// changed.
		SignOut(game);
		game.SignIn();

		string profile = game.Run("tap Activator.SetStateWithDelay profile", "show");
		string code = (string)game.Row("_User", id)["code"];
		foreach (string shown in new[] { "Name: WW_" + id.Substring(0, 4), "Code: " + code, "CodeNEW: " + code, "Rank: Novice", "RankDescription: Knows a few spells",
			"CurrentRank: Novice", "NextRank: Adept", "Played: 5", "Won: 3", "Lost: 2", "League: BRONZE LEAGUE", "CoinsEarned: 75", "Coins: 140", "Potions: 5 POTIONS", "Gifts: 2" })
			Assert.Contains(shown, profile);

		// Renaming is allowed while no Facebook account is linked.
		game.Run("tap ProfileController.OnChangeName", "type NameField Merlin", "tap ProfileController.OnSaveNewUserName");
		Assert.Equal(new[] { "Merlin" }, game.Shown("Name"));
		Assert.Equal("Merlin", game.Row("_User", id)["displayedName"]);

		string help = game.Run("tap ProfileController.OnHelpButtonPressed", "show");
		Assert.Contains("Label: OKAY, GOT IT!", help);
		Assert.DoesNotContain("InfoText: ", help);

		// Once Facebook is linked, the rename screen offers no SAVE, and the Facebook name
		// replaces "Merlin".
		game.Run("tap LoginController.LoginWithFB", "wait 2", "tap Activator.SetStateWithDelay profile", "tap ProfileController.OnChangeName");
		List<string> labels = game.Shown("Label");
		Assert.Contains("CHANGE NAME", labels);
		Assert.DoesNotContain("SAVE", labels);
		Assert.Equal("Alex Sample", game.Row("_User", id)["displayedName"]);
	}

	[Fact]
	public void BoardFileRoundTripsLanguageChangeReloadsWordsAndClockFollowsTheServer()
	{
		// The Sandbox gets a two-day negative TimeSpan; the last assertion still expects just
		// under a full day left on the turn.
		var game = new Sandbox(TimeSpan.FromDays(-2));
		game.PassAndPlay();
		(string[] empty, string pad) = game.Board();

		// The board is nine wide, so cell 37 is row 4, column 1 (4 × 9 + 1); the check on
		// played[4].Substring(1, 6) relies on this.
		game.Lay(pad, Sandbox.Cells(37, 6, true));
		string words = Path.Combine(AppContext.BaseDirectory, "Resources", "Dictionary", "XX.txt");
		// A dictionary holding only two words, so the pad's word is refused: the screen names it
		// and the board stays empty.
		File.WriteAllText(words, "spell wand");
		game.Call("Dictionary", "SetDictionaryLanguage", "XX");
		Assert.Equal("XX", Pref(game, "DictionaryLanguage"));
		Assert.Contains("Word: " + pad, game.Run("tap GameBottomPanel.OnPlayPressed", "show"));
		// Deleted before the next assertion, so no later language lookup finds it.
		File.Delete(words);
		Assert.Equal(empty, game.Board().board);

		game.Call("Dictionary", "SetDictionaryLanguage", "UK");
		game.Lay(pad, Sandbox.Cells(37, 6, true));
		game.Run("tap GameBottomPanel.OnPlayPressed", "wait 1");
		string[] played = game.Board().board;
		Assert.Equal(pad, played[4].Substring(1, 6));
		dynamic model = game.Get("ModelHelper", "model");
		// A text fingerprint of every cell's fields, compared before saving and after loading.
		string Cells() => string.Join(" ", ((IEnumerable<object>)model.cells).Select(c => { dynamic d = c; return $"{d.value}{d.state}{d.isHighlighted}{d.isEven}{d.playerindex}{d.isCentral}"; }));
		string saved = Cells();
		model.SaveModel();
		// Rebuilds an empty nine-wide model, so the check that follows proves that LoadModel, and
		// not the old state, restores the board.
		model.CreateModel(9);
		Assert.NotEqual(played, game.Board().board);
		model.LoadModel();
		// Removes the saved file after it has been loaded, so no other Sandbox finds it.
		Directory.Delete((string)game.Get("UnityEngine.Application", "persistentDataPath"), true);
		Assert.Equal(saved, Cells());
		Assert.Equal(played, game.Board().board);

		TimeSpan left = game.SelectedGame.TimeLeft();
		Assert.InRange(left, new TimeSpan(23, 59, 0), new TimeSpan(23, 59, 59));
	}
}
