/*
 * Checks the game flow through Sandbox: the games list, starting and joining games with bets and
 * coins, moves and timers coming from the server, winning and its rewards, and the rules for the
 * winner and rank score. NewGame creates games on the server directly, as another player's device
 * would. Each test then makes server rows change and runs "wait" steps so the client picks up the
 * change before the assertions read the screen. A few rules are called in isolation through
 * reflection on game objects built in the Sandbox.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xunit;

public class GameFlowTests
{
	// A game that player1 starts in a session of their own; without player2 it waits for a random opponent.
	static string NewGame(Sandbox game, string player1, string player2, string bet = "Bet0000002")
	{
		game.Call("Parse.ParseServer", "Call", "CreateNewGame", new Dictionary<string, object> { ["X-Parse-Session-Token"] = game.Call("Parse.ParseServer", "NewSession", player1), ["opponentId"] = player2, ["betId"] = bet });
		return (string)game.Rows("Game").Last()["objectId"];
	}

	static object TileColour(Sandbox game, int cell)
	{
		object slot = game.Get("LetterPad", "instance").grid.cells[cell];
		// Picks the generic, parameterless overload of GetComponentInChildren, then closes it over
		// the game's own Text type.
		MethodInfo find = slot.GetType().GetMethods().First(m => m.Name == "GetComponentInChildren" && m.IsGenericMethod && m.GetParameters().Length == 0);
		return ((dynamic)find.MakeGenericMethod(game.Type("UnityEngine.UI.Text")).Invoke(slot, null)).color;
	}

	[Fact]
	public void GamesListGroupsTheGamesFollowsTheServerAndOpensAGame()
	{
		var game = new Sandbox();
		game.PassAndPlay();
		string me = game.Player.ObjectId, anna = game.User("Anna").ObjectId, bob = game.User("Bob").ObjectId;
		NewGame(game, me, anna);
		string theirs = NewGame(game, bob, me);
		game.Set("Game", NewGame(game, me, bob), "isCompleted1", true);
		game.Run("tap SceneLoader.LoadScene 2", "wait 2");
		Assert.Equal(new[] { "YOUR TURN", "THEIR TURN", "PASS AND PLAY" }, game.Shown("Group"));
		Assert.Equal(new[] { "Anna", "Bob", (string)game.Player.DisplayedName }, game.Shown("OpponentName"));

		// The server now says Bob has 7 and it is player 2's turn, which is me; after the wait,
		// that game joins the YOUR TURN group.
		game.Set("Game", theirs, "score1", 7);
		game.Set("Game", theirs, "playerIndex", 2);
		game.Run("wait 2");
		Assert.Equal(new[] { "YOUR TURN", "PASS AND PLAY" }, game.Shown("Group"));
		Assert.Equal(new[] { "0", "7", "0" }, game.Shown("OpponentScore"));

		game.Run("press Bob");
		Assert.StartsWith("scene 4", game.Run("show"));
		Assert.Equal(theirs, (string)game.SelectedGame.ObjectId);
		Assert.Equal(new[] { "7" }, game.Shown("Score1"));
	}

	[Fact]
	public void NewGameChecksTheCoinsTakesTheRateNotifiesAndOpensTheBoard()
	{
		var game = new Sandbox();
		game.SignIn();
		string me = game.Player.ObjectId, name = game.Player.DisplayedName, rival = game.User("Rival").ObjectId;
		game.Set("_User", rival, "oneSignalId", "rival-device");
		// Zed waits at the bet whose jackpot is 1200, which the starting 100 coins cannot afford,
		// so the first try creates no game.
		NewGame(game, game.User("Zed").ObjectId, null, "Bet0000004");
		string waiting = NewGame(game, rival, null);

		game.Run("tap Activator.SetStateWithDelay newgame", "tap SelectOpponentController.RandomOpponent", "press JACKPOT:1200");
		Assert.Equal(new[] { "You don't have enough coins" }, game.Shown("InfoText"));
		Assert.Equal(2, game.Rows("Game").Count);

		// Joins the rival's waiting game at the 120 jackpot: the coins go from 100 to 50, and the
		// rival, as player1, is shown as Name1.
		game.Run("press OK", "press JACKPOT:120");
		Assert.Equal(me, game.Row("Game", waiting)["player2"]);
		Assert.Equal(50, game.Row("_User", me)["coins"]);
		Assert.Equal(("rival-device", "It's a Spell-Off!\n" + name + " has challenged you to a Word Duel!", waiting), (game.Sent().to, game.Sent().text, game.Sent().data["gameID"]));
		Assert.Equal(new[] { "Rival" }, game.Shown("Name1"));

		game.Run("tap SceneLoader.LoadScene 2", "tap Activator.SetStateWithDelay opponents", "press Rival", "press JACKPOT:25");
		Dictionary<string, object> challenge = game.Rows("Game").Last();
		Assert.Equal(new object[] { me, rival, "Bet0000001" }, new[] { challenge["player1"], challenge["player2"], challenge["betId"] });
		Assert.Equal(40, game.Row("_User", me)["coins"]);
		Assert.Equal(("rival-device", challenge["objectId"]), (game.Sent().to, (object)game.Sent().data["gameID"]));
		Assert.Equal(new[] { name }, game.Shown("Name1"));

		// A pass-and-play game has me as both players and takes no coins.
		game.Run("tap SceneLoader.LoadScene 2", "tap Activator.SetStateWithDelay newgame", "tap SelectOpponentController.PassAndPlay");
		Dictionary<string, object> passAndPlay = game.Rows("Game").Last();
		Assert.Equal(new object[] { me, me }, new[] { passAndPlay["player1"], passAndPlay["player2"] });
		Assert.Equal(40, game.Row("_User", me)["coins"]);
		Assert.Equal(passAndPlay["objectId"], (string)game.SelectedGame.ObjectId);
		Assert.StartsWith("scene 4", game.Run("show"));

		// Nobody waits at this bet, so the new game has no opponent to challenge yet.
		string errors = game.Logged("tap SceneLoader.LoadScene 2", "tap Activator.SetStateWithDelay newgame", "tap SelectOpponentController.RandomOpponent", "press JACKPOT:25");
		// The new game has no player2 key at all.
		Assert.False(game.Rows("Game").Last().ContainsKey("player2"));
		Assert.StartsWith("scene 4", game.Run("show"));
		Assert.DoesNotContain("SelectBetController", errors);
	}

	[Fact]
	public void OtherPlayersMoveAppearsOnTheOpenBoardAndTheTimerEndsTheGame()
	{
		var game = new Sandbox();
		game.SignIn();
		string me = game.Player.ObjectId, id = NewGame(game, game.User("Bob").ObjectId, me);
		// The board is first opened, and saved, twenty hours before Bob's move.
		game.ServerClock(TimeSpan.FromHours(-20));
		game.Run("wait 2", "press Bob");
		game.ServerClock(TimeSpan.Zero);
		string pad = game.Board().pad;
		Assert.StartsWith("03:59:", game.Shown("TimeLeft").Single());
		Assert.Contains("no button", game.Run("tap GameBottomPanel.OnSkipPressed"));

		// Bob's turn as stored game data: the pad's letters placed on cells 37 to 42, and PLANET
		// as his new rack, which the player's refilled pad must show.
		string move = "{\"playerIndex\":1,\"letters\":[\"P\",\"L\",\"A\",\"N\",\"E\",\"T\"],\"actions\":["
			+ string.Join(",", pad.Select((letter, i) => "{\"position\":" + (37 + i) + ",\"value\":\"" + letter + "\"}")) + "]}";
		game.Set("Game", id, "data", ((string)game.Row("Game", id)["data"]).Replace("\"turns\":[]", "\"turns\":[" + move + "]"));
		game.Set("Game", id, "score1", 6);
		game.Set("Game", id, "playerIndex", 2);
		game.Run("wait 2");
		(string[] board, string refilled) = game.Board();
		Assert.Equal(pad, board[4].Substring(1, 6));
		Assert.Equal("PLANET", refilled);
		Assert.Equal(new[] { "6" }, game.Shown("Score1"));
		// Cell 40 lies inside 37 to 42, so it belongs to player 1, and its letter takes player 1's
		// colour.
		Assert.Equal(1, (int)game.Get("ModelHelper", "model").cells[40].playerindex);
		Assert.Equal((object)game.Call("GameSessionManager", "GetPlayerColorConfig", 1, null).text, TileColour(game, 40));
		// Opened again from the list, the day counts from Bob's move.
		game.Run("tap SceneLoader.LoadScene 2", "wait 2", "press Bob");
		Assert.StartsWith("23:59:", game.Shown("TimeLeft").Single());

		// A day and a minute back puts Bob's move past the 24-hour limit, so the next skip ends
		// the game in my favour.
		game.ServerClock(-TimeSpan.FromDays(1) - TimeSpan.FromMinutes(1));
		game.Run("tap GameBottomPanel.OnSkipPressed");
		Assert.Equal(new[] { "00:00:00" }, game.Shown("TimeLeft"));
		Assert.Equal(new[] { "YOU WON!" }, game.Shown("Title"));
		Assert.Equal(true, game.Row("Game", id)["isCompleted2"]);
	}

	[Fact]
	public void WinningAt25PaysTheBetAndOffersFavouriteRematchAndResign()
	{
		var game = new Sandbox();
		game.SignIn();
		string me = game.Player.ObjectId, name = game.Player.DisplayedName, bob = game.User("Bob").ObjectId, id = NewGame(game, me, bob);
		string resigned = NewGame(game, me, game.User("Cid").ObjectId);
		game.Set("_User", bob, "oneSignalId", "bob-device");
		// 19 plus the six letters played below makes 25, the winning score.
		game.Set("Game", id, "score1", 19);
		// Cid resigns a game that this device has opened before: opened again, it ends.
		game.Run("wait 2", "press Cid", "tap SceneLoader.LoadScene 2");
		game.Set("Game", resigned, "isCompleted2", true);
		game.Run("wait 2", "press Cid");
		Assert.Equal(true, game.Row("Game", resigned)["isCompleted1"]);
		game.Run("tap SceneLoader.LoadScene 2", "wait 2", "press Bob", "drag p0 37", "drag p0 38", "drag p0 39", "drag p0 40", "drag p0 41", "drag p0 42", "tap GameBottomPanel.OnPlayPressed", "wait 5");

		Dictionary<string, object> player = game.Row("_User", me);
		// 220 is the starting 100 plus the 120 jackpot; the win adds 120 to coinsEarned and
		// leagueScore and 100 to rankScore.
		Assert.Equal(new object[] { 220, 120, 120, 100 }, new[] { player["coins"], player["coinsEarned"], player["leagueScore"], player["rankScore"] });
		Assert.Contains("{\"id\":\"" + bob + "\",\"isFavorite\":false,\"wonCount\":1,\"lostCount\":0}", (string)player["opponents"]);
		Assert.Equal(true, game.Row("Game", id)["isCompleted1"]);
		Assert.Equal(("bob-device", "Oh no! " + name + " just beat you :(\nWhy not ask for a rematch?", id), (game.Sent().to, game.Sent().text, game.Sent().data["gameID"]));
		string shown = game.Run("show");
		foreach (string text in new[] { "Title: YOU WON!", "FinalScore: 25", "Played1: 6", "Longest1: 6", "Label: REMATCH" })
			Assert.Contains(text, shown);
		Assert.DoesNotContain("Favourite:", shown);

		// Each tap toggles the favourite: the first sets it, the second clears it.
		game.Run("tap GameOver.SetOpponentAsFavourite");
		Assert.Equal(new[] { "FAVOURITE" }, game.Shown("Favourite"));
		Assert.Contains("\"isFavorite\":true", (string)game.Row("_User", me)["opponents"]);
		game.Run("tap GameOver.SetOpponentAsFavourite");
		Assert.Empty(game.Shown("Favourite"));

		game.Run("press REMATCH");
		Dictionary<string, object> rematch = game.Rows("Game").Last();
		Assert.Equal(new object[] { me, bob, "Bet0000002" }, new[] { rematch["player1"], rematch["player2"], rematch["betId"] });
		// The rematch keeps the 50-coin bet: 220 − 50 = 170.
		Assert.Equal(170, game.Row("_User", me)["coins"]);
		Assert.Equal(rematch["objectId"], (string)game.SelectedGame.ObjectId);

		game.Run("tap GameOverManager.OnGameResigned");
		Assert.Equal(true, game.Row("Game", (string)rematch["objectId"])["isCompleted1"]);
		Assert.StartsWith("scene 2", game.Run("show"));
	}

	[Fact]
	public void WinnerIsFirstTo25ElseTheOneNotToMove()
	{
		var game = new Sandbox();
		// Builds an unsaved Game with the given scores and player to move, and asks
		// GameWinnerIndex for the winner. For example, (25, 25, 1) gives 2, the player not to
		// move.
		int Winner(int score1, int score2, int toMove)
		{
			dynamic g = game.New("Game");
			g.Score1 = score1;
			g.Score2 = score2;
			g.PlayerIndex = toMove;
			return game.Call("GameSessionManager", "GameWinnerIndex", g);
		}
		Assert.Equal(1, Winner(25, 10, 2));
		Assert.Equal(2, Winner(25, 25, 1));
		Assert.Equal(2, Winner(12, 20, 1));
		Assert.Equal(1, Winner(20, 12, 2));
	}

	[Fact]
	public void RankScoreGoesDown100ButNotBelowZero()
	{
		var game = new Sandbox();
		game.SignIn();
		// A bare GameOverManager on a new GameObject, with a selected game in which the rival has
		// 25, so CalculateRankScore sees a loss.
		dynamic me = game.Player, g = game.New("Game"), manager = ((dynamic)System.Activator.CreateInstance(game.Type("UnityEngine.GameObject"), "Rules")).AddComponent(game.Type("GameOverManager"));
		g.Player1 = me.ObjectId;
		g.Player2 = "Rival00001";
		g.Score2 = 25;
		game.Get("GamesManager", "Instance").SetSelectGame(g);
		int Rank(int before)
		{
			me.RankScore = before;
			game.Type("GameOverManager").GetMethod("CalculateRankScore", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(manager, null);
			return me.RankScore;
		}
		// 150 − 100 = 50, while 60 − 100 stops at 0.
		Assert.Equal(50, Rank(150));
		Assert.Equal(0, Rank(60));
	}
}
