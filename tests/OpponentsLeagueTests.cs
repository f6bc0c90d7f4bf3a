/*
 * Tests the opponents screen and the leagues through Sandbox: favourites and their graph,
 * challenges, payouts and promotions for finished leagues, rank progress, and zone headers in the
 * league table. Cloud makes server calls as the signed-in player, Find reaches a live component,
 * and Table turns the shown text into rows with their zone headers. Most tests set server rows
 * first, then sign in again or reopen a screen so the client reloads them, and only then read the
 * screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

public class OpponentsLeagueTests
{
	// A cloud function called as the signed-in player, as the server answers it.
	static dynamic Cloud(Sandbox game, string function, params object[] pairs)
	{
		// Pairs must alternate names and values, and an odd count throws on pairs[i + 1]. The call
		// blocks on Result, so the server answers before the test goes on.
		var p = new Dictionary<string, object> { ["X-Parse-Session-Token"] = (string)game.Call("Player", "GetCurrentPlayer").SessionToken };
		for (int i = 0; i < pairs.Length; i += 2)
			p[(string)pairs[i]] = pairs[i + 1];
		return ((Task<object>)game.Type("Parse.ParseCloud").GetMethod("CallFunctionAsync").MakeGenericMethod(typeof(object)).Invoke(null, new object[] { function, p })).Result;
	}

	static dynamic Find(Sandbox game, string type)
	{
		// Type.EmptyTypes selects the parameterless FindObjectOfType overload, which is then
		// closed over the game type.
		return game.Type("UnityEngine.Object").GetMethod("FindObjectOfType", Type.EmptyTypes).MakeGenericMethod(game.Type(type)).Invoke(null, null);
	}

	// The league table as shown: "position name score" per row, with the header shown above it (null if none).
	static List<(string header, string row)> Table(Sandbox game)
	{
		var rows = new List<(string header, string row)>();
		string header = null;
		// For example, "Zone: MOVE UP", "Position: 1", "Name: Kim" and "Score: 120" give ("MOVE
		// UP", "1 Kim 120"). Resetting header after each row leaves it on the first row of each
		// zone only.
		foreach (string line in game.Run("show").Split('\n').Select(l => l.TrimEnd('\r')))
		{
			if (line.StartsWith("Zone: "))
				header = line.Substring(6);
			else if (line.StartsWith("Position: "))
			{
				rows.Add((header, line.Substring(10)));
				header = null;
			}
			else if (rows.Count > 0 && (line.StartsWith("Name: ") || line.StartsWith("Score: ")))
				rows[^1] = (rows[^1].header, rows[^1].row + " " + line.Substring(line.IndexOf(' ') + 1));
		}
		return rows;
	}

	[Fact]
	public void OpponentsListsFavouritesGraphAndChallenge()
	{
		var game = new Sandbox();
		game.SignIn();
		game.Run("tap Activator.SetStateWithDelay opponents");
		Assert.Equal(new[] { "NO OPPONENTS YET" }, game.Shown("NoLatest"));
		game.Run("tap OpponentsController.ShowFavouriteOpponents");
		Assert.Equal(new[] { "NO FAVOURITE OPPONENTS YET" }, game.Shown("NoFavourites"));

		string me = game.Call("Player", "GetCurrentPlayer").ObjectId, anna = game.User("Anna").ObjectId, ben = game.User("Ben").ObjectId;
		game.Set("Game", (string)Cloud(game, "CreateNewGame", "opponentId", anna, "betId", "Bet0000001").ObjectId, "score1", 25);
		game.Set("Game", (string)Cloud(game, "CreateNewGame", "opponentId", ben, "betId", "Bet0000001").ObjectId, "score2", 25);
		// Opening each finished game records the result, and AddFavorite marks that opponent;
		// "wait 3" lets the list load first.
		game.Run("tap Activator.SetStateWithDelay games", "wait 3", "press Anna", "tap FavoriteTest.AddFavorite", "tap SceneLoader.LoadScene 2",
			"press Ben", "tap FavoriteTest.AddFavorite", "tap SceneLoader.LoadScene 2", "tap Activator.SetStateWithDelay opponents");
		Assert.Equal(new[] { "Anna", "Ben" }, game.Shown("Name"));
		Assert.Equal(new[] { "1", "0" }, game.Shown("Won"));
		Assert.Equal(new[] { "0", "1" }, game.Shown("Lost"));
		Assert.Equal("{\"opponents\":[{\"id\":\"" + anna + "\",\"isFavorite\":true,\"wonCount\":1,\"lostCount\":0},{\"id\":\"" + ben + "\",\"isFavorite\":true,\"wonCount\":0,\"lostCount\":1}]}",
			game.Row("_User", me)["opponents"]);

		game.Run("tap OpponentsController.ShowFavouriteOpponents");
		Assert.Equal(new[] { "Anna", "Ben" }, game.Shown("Name"));
		Assert.Equal(new[] { "Anna", "Ben" }, game.Shown("Opponent"));
		// The graph's scale is the most games played against any one favourite.
		Assert.Equal(new[] { "1" }, game.Shown("Max"));
		string[] stats = { "Total", "WonPercent", "LostPercent" };
		game.Run("press Anna");
		Assert.Equal(new[] { "1", "100%", "0%" }, stats.Select(s => game.Shown(s).Single()));
		game.Run("press Ben");
		Assert.Equal(new[] { "1", "0%", "100%" }, stats.Select(s => game.Shown(s).Single()));

		// Two more wins against Anna bring her games to three, so the scale becomes 3.
		for (int won = 2; won <= 3; won++)
		{
			game.Set("Game", (string)Cloud(game, "CreateNewGame", "opponentId", anna, "betId", "Bet0000001").ObjectId, "score1", 25);
			game.Run("tap SceneLoader.LoadScene 2", "tap Activator.SetStateWithDelay games", "wait 3", "press Anna");
		}
		game.Run("tap SceneLoader.LoadScene 2", "tap Activator.SetStateWithDelay opponents", "tap OpponentsController.ShowFavouriteOpponents");
		Assert.Equal(new[] { "3" }, game.Shown("Max"));

		game.Run("tap OpponentsController.ShowLatestOpponents", "press Anna 3 0");
		Assert.Equal(4, game.Shown("Bet").Count);
		game.Run("press JACKPOT:120");
		Assert.Equal(new[] { "Anna" }, game.Shown("Name2"));
		Dictionary<string, object> challenge = game.Rows("Game").Last();
		Assert.Equal(new object[] { me, anna, "Bet0000002" }, new[] { challenge["player1"], challenge["player2"], challenge["betId"] });
		// Three wins at the 25 jackpot, less the 50 that the 120-jackpot challenge costs: 100 + 75
		// − 50 = 125.
		Assert.Equal(100 + 3 * 25 - 50, game.Row("_User", me)["coins"]);

		// Without Anna, the graph's scale is Ben's one game.
		game.Run("tap FavoriteTest.AddFavorite", "tap SceneLoader.LoadScene 2", "tap Activator.SetStateWithDelay opponents", "tap OpponentsController.ShowFavouriteOpponents");
		Assert.Equal(new[] { "Ben" }, game.Shown("Opponent"));
		Assert.Equal(new[] { "1" }, game.Shown("Max"));

		// A favourite whose account the server no longer has is left out.
		game.Set("_User", me, "opponents", ((string)game.Row("_User", me)["opponents"]).Replace("[", "[{\"id\":\"gone\",\"isFavorite\":true,\"wonCount\":0,\"lostCount\":0},"));
		AccountTests.SignOut(game);
		game.SignIn();
		game.Run("tap Activator.SetStateWithDelay opponents", "tap OpponentsController.ShowFavouriteOpponents");
		Assert.Equal(new[] { "Ben" }, game.Shown("Name"));
	}

	[Fact]
	public void FinishedLeaguePaysTheWinnerAndPromotesOnTheNextSignIn()
	{
		var game = new Sandbox();
		game.SignIn();
		dynamic me = game.Call("Player", "GetCurrentPlayer");
		string id = me.ObjectId, name = me.DisplayedName, first = me.LeagueId;
		dynamic anna = game.User("Anna"), ben = game.User("Ben");
		game.Set("_User", (string)anna.ObjectId, "leagueScore", 40);
		game.Set("_User", (string)ben.ObjectId, "leagueScore", 20);
		game.Set("_User", id, "leagueScore", 60);
		// Stored in a different order; participantsOrder must come out sorted by score, 60, 40,
		// 20.
		game.Set("League", first, "participants", new List<object> { ben, me, anna });
		game.Set("League", first, "isCompleted", true);
		// The stored guest's next sign-in, as after a restart (reloading scene "1" here would subscribe a second ParseWrapper).
		game.Call("ParseWrapper", "LoginAsGuest");
		game.Run("wait 2");

		Dictionary<string, object> player = game.Row("_User", id);
		string second = (string)player["leagueId"];
		// First place pays 500, so the coins are 100 + 500 = 600. The league score resets, the
		// type moves up, and both leagues are listed as played.
		Assert.Equal(new object[] { 600, "10000", 0, "LeagueT002", first + "," + second },
			new[] { player["coins"], player["scrolls"], player["leagueScore"], player["leagueTypeId"], player["playedLeagues"] });
		Assert.Equal(id + " 60," + anna.ObjectId + " 40," + ben.ObjectId + " 20", game.Row("League", first)["participantsOrder"]);
		Assert.Equal("LeagueT002", game.Row("League", second)["type"]);

		// This sign-in's copy of the player still lists only the finished league.
		game.Run("tap Activator.SetStateWithDelay league");
		var finished = Table(game);
		Assert.Equal(new[] { "1 " + name + " 60", "2 Anna 40", "3 Ben 20" }, finished.Select(r => r.row));
		Assert.Equal("THESE PLAYERS WILL BE PROMOTED TO THE SILVER LEAGUE", finished[0].header);

		// A further sign-in loads the player with the new league, and the scene reload shows it.
		game.Call("ParseWrapper", "LoginAsGuest");
		game.Call("SceneLoader", "SLoadScene", "2");
		game.Run("wait 2");
		// A game won since this sign-in.
		game.Set("_User", id, "leagueScore", 120);
		game.Run("tap Activator.SetStateWithDelay league");
		// `to` is the coming Monday, or today if today is Monday: a Wednesday gives (8 − 3) % 7 =
		// 5 days ahead. The league runs from six days before that date.
		DateTime to = DateTime.Today.AddDays((8 - (int)DateTime.Today.DayOfWeek) % 7);
		Assert.Equal(new[] { "FROM <b>" + to.AddDays(-6).ToString("d") + "</b> TO <b>" + to.ToString("d") + "</b>" }, game.Shown("Duration"));
		var live = new List<(string, string)> { ("MOVE UP", "1 " + name + " 120") };
		Assert.Equal(live, Table(game));
		// Only one league lies in the past, so a second "previous" stays on it, and "next" returns
		// to the live one.
		game.Run("tap PastLeagueController.OnShowPreviousLeague");
		Assert.Equal(finished, Table(game));
		game.Run("tap PastLeagueController.OnShowPreviousLeague");
		Assert.Equal(finished, Table(game));
		game.Run("tap PastLeagueController.OnShowNextLeague");
		Assert.Equal(live, Table(game));
	}

	[Fact]
	public void RankStatsWalkFromTheFirstRankPastTheLast()
	{
		var game = new Sandbox();
		game.SignIn();
		game.Run("tap Activator.SetStateWithDelay profile");
		dynamic stats = Find(game, "PlayerRankStats"), bar = Find(game, "UnityEngine.UI.Slider");
		// 0 points is the first rank, with progress 0; 300 points is a quarter of the way from
		// Novice to Adept; 7000 points is the last rank, whose next rank is itself, with a full
		// bar.
		foreach ((int score, string current, string next, float progress) in new[] { (0, "Apprentice", "Novice", 0f), (300, "Novice", "Adept", 0.25f), (7000, "Grand Wizard", "Grand Wizard", 1f) })
		{
			dynamic player = game.New("Player");
			player.RankScore = score;
			stats.SetPlayer(player);
			Assert.Equal(new[] { current, next }, new[] { game.Shown("CurrentRank").Single(), game.Shown("NextRank").Single() });
			Assert.Equal(progress, (float)bar.value, 3);
			Assert.Equal(current, (string)game.Call("Rank", "GetRankByRankScore", score).Title);
		}
	}

	[Fact]
	public void FinishedLeagueRewardsAndZonesByPlace()
	{
		var game = new Sandbox();
		// Places 1 and 10 pay 500 and 100; places 11 and 0 pay nothing.
		Assert.Equal(new[] { 500, 100, 0, 0 }, new[] { 1, 10, 11, 0 }.Select(place => (int)game.Call("LeagueRewards", "GetRewardByLeaguePosition", place)));

		game.SignIn();
		dynamic league = game.New("League");
		league.IsCompleted = true;
		game.Type("LeagueManager").GetField("league").SetValue(null, (object)league);
		// 23 entries, p0 to p22, scoring 100 − i, except p10, which has 91 and so ties p9.
		game.Call("LeagueManager", "CreateLeagueEntities", string.Join(",", Enumerable.Range(0, 23).Select(i => "p" + i + " " + (i == 10 ? 91 : 100 - i))));
		string Zones(string type)
		{
			league.Type = game.Call("LeagueType", "GetLeagueTypeByID", type);
			return string.Concat(Enumerable.Range(0, 23).Select(i =>
			{
				dynamic player = game.New("Player");
				player.ObjectId = "p" + i;
				// The last word of the zone text, reduced to its first letter: U, S or D.
				return ((string)game.Call("LeagueManager", "GetPlayerZone", player)).Split(' ').Last()[0];
			}));
		}
		// In Silver, the top 11 move up, the next 2 stay and the last 10 drop. Bronze relegates
		// nobody, and the top league promotes nobody.
		Assert.Equal(new string('U', 11) + "SS" + new string('D', 10), Zones("LeagueT002"));
		Assert.Equal(new string('U', 11) + new string('S', 12), Zones("LeagueT001"));
		Assert.Equal(new string('S', 13) + new string('D', 10), Zones("LeagueT005"));
	}

	[Fact]
	public void FinishedLeagueTableHeadsEachZone()
	{
		var game = new Sandbox();
		game.SignIn();
		string league = game.Call("Player", "GetCurrentPlayer").LeagueId;
		dynamic silver = game.New("LeagueType");
		silver.ObjectId = "LeagueT002";
		game.Set("League", league, "type", silver);
		game.Set("League", league, "isCompleted", true);
		game.Set("League", league, "participantsOrder", string.Join(",", Enumerable.Range(0, 23).Select(i => game.User("P" + i).ObjectId + " " + (i == 10 ? 91 : 100 - i))));

		game.Run("tap Activator.SetStateWithDelay league");
		var table = Table(game);
		// Position p shows player P(p − 1) with 101 − p, except position 11, which shows 91.
		Assert.Equal(Enumerable.Range(1, 23).Select(p => p + " P" + (p - 1) + " " + (p == 11 ? 91 : 101 - p)), table.Select(r => r.row));
		string Zone(int position) => "THESE PLAYERS WILL " + (position <= 11 ? "BE PROMOTED TO THE GOLD" : position <= 13 ? "STAY IN THE SILVER" : "BE RELEGATED TO THE BRONZE") + " LEAGUE";
		Assert.All(new[] { 1, 12, 14 }, p => Assert.NotNull(table[p - 1].header));
		object controller = Find(game, "PastLeagueController");
		var height = game.Type("ITableViewDataSource").GetMethod("GetHeightForRowInTableView");
		// Rows are zero-based, so rows 0, 11 and 13, which carry the headers of positions 1, 12
		// and 14, are the only ones 398 high.
		Assert.Equal(new[] { 0, 11, 13 }, Enumerable.Range(0, 23).Where(row => (float)height.Invoke(controller, new object[] { null, row }) == 398));
		Assert.All(table.Where(r => r.header != null), r => Assert.Equal(Zone(int.Parse(r.row.Split(' ')[0])), r.header));
	}
}
