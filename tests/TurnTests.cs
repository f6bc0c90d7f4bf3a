/*
 * Plays pass-and-play and online turns on the 9 by 9 board and checks what is drawn, scored, saved
 * to the game row's JSON data and sent. Cells are numbered row by row, so cell c sits on row c / 9
 * and column c % 9. Helpers find dictionary words among pad arrangements, lay tiles, check that a
 * refused Play leaves everything unchanged, and drive a tile drag by hand to read the highlighted
 * cells. The saved data holds stages; each stage holds turns, each turn holds its actions
 * (position and letter, -1 for a skip) and the pad left after it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Xunit;

public class TurnTests
{
	/// <summary>
	/// Row 4, columns 1 to 6: cells 37..42.
	/// </summary>
	static readonly List<int> across = Sandbox.Cells(37, 6, true).ToList();

	/// <summary>
	/// Every ordered pick of length letters, using each position of letters at most once: "AB" with
	/// length 2 gives "AB" and "BA", and six letters give 720 six-letter strings, with repeats when
	/// a letter occurs twice.
	/// </summary>
	static IEnumerable<string> Arrangements(string letters, int length)
	{
		return length == 0 ? new[] { "" } : letters.SelectMany((c, i) => Arrangements(letters.Remove(i, 1), length - 1).Select(s => c + s));
	}

	/// <summary>
	/// The first six-letter arrangement found in the dictionary; First throws if the pad holds
	/// none.
	/// </summary>
	static string WordOf(string pad)
	{
		return Arrangements(pad, 6).First(Sandbox.IsWord);
	}

	/// <summary>
	/// Sorting makes two pads equal when they hold the same letters in any order.
	/// </summary>
	static string Sorted(string letters)
	{
		return string.Concat(letters.OrderBy(c => c));
	}

	static Dictionary<string, object> GameRow(Sandbox game)
	{
		return game.Rows("Game").Single();
	}

	static JsonElement Data(Sandbox game)
	{
		// The row's data field holds the game state as a JSON string.
		return JsonDocument.Parse((string)GameRow(game)["data"]).RootElement;
	}

	static IEnumerable<T> Each<T>(JsonElement list, System.Func<JsonElement, T> select)
	{
		return list.EnumerateArray().Select(select);
	}

	// A pass-and-play game whose first word, the first pad, lies on 37..42; returns the board it started with.
	static (Sandbox game, string word, string[] empty) FirstWord()
	{
		var game = new Sandbox();
		game.PassAndPlay();
		(string[] empty, string word) = game.Board();
		game.Lay(word, across);
		game.Run("tap GameBottomPanel.OnPlayPressed", "wait 1");
		return (game, word, empty);
	}

	static string Scores(string shown)
	{
		// Only the score lines are kept, so a refused move may add messages but must not change
		// scores.
		return string.Join(" ", shown.Split('\n').Where(l => l.StartsWith("Score")));
	}

	// Lays the letters and presses Play: the move is refused and board, pad and scores are as before. Returns the screen after Play.
	static string Refused(Sandbox game, string letters, IEnumerable<int> cells)
	{
		(string[] board, string pad) = game.Board();
		string scores = Scores(game.Run("show"));
		game.Lay(letters, cells);
		// The show right after Play holds any refusal message, and it is returned for the caller
		// to check.
		string shown = game.Run("tap GameBottomPanel.OnPlayPressed", "show");
		(string[] after, string padAfter) = game.Board();
		Assert.Equal(board, after);
		// The tiles go back to the pad, possibly in other slots, so only the letters are compared.
		Assert.Equal(Sorted(pad), Sorted(padAfter));
		Assert.Equal(scores, Scores(shown));
		return shown;
	}

	// Drags the first pad tile over a board cell as the pointer does, reads the highlighted cells, then drops it there.
	static List<int> Hover(Sandbox game, int cell)
	{
		dynamic pad = game.Get("LetterPad", "instance");
		// The tile is the child of pad slot 0; the target is the Slot component on the given board
		// cell.
		dynamic tile = pad.slots[0].transform.GetChild(0).gameObject.GetComponent(game.Type("DragHandler"));
		dynamic slot = pad.grid.cells[cell].GetComponent(game.Type("Slot"));
		dynamic pointer = game.New("UnityEngine.EventSystems.PointerEventData");
		// The pointer is read from Input.mousePosition, so it is set to the tile before the drag
		// begins and to the cell before OnDrag.
		var mouse = game.Type("UnityEngine.Input").GetProperty("mousePosition");
		mouse.SetValue(null, pad.slots[0].transform.position);
		tile.OnBeginDrag(pointer);
		mouse.SetValue(null, slot.transform.position);
		tile.OnDrag(pointer);
		// One frame lets the highlight follow the drag before the flags of all 81 cells are read.
		game.Call("UnityEngine.EngineLoop", "RunFrame");
		dynamic model = game.Get("ModelHelper", "model");
		List<int> lit = Enumerable.Range(0, 81).Where(i => (bool)model.cells[i].isHighlighted).ToList();
		// Dropping and ending the drag places the tile; wait 0 lets the host settle the move.
		slot.OnDrop(pointer);
		tile.OnEndDrag(pointer);
		game.Run("wait 0");
		return lit;
	}

	[Fact]
	public void ATurnMovesTilesIsPlayedSavedAndPassedToTheOtherPlayer()
	{
		var game = new Sandbox();
		// The other player has a device of their own and joins the waiting game on the server.
		dynamic rival = game.New("Player");
		rival.Username = "rival";
		rival.Password = "password";
		rival.SignUpAsync().Wait();
		game.Call("Parse.ParseUser", "LogOutAsync");
		game.Set("_User", (string)rival.ObjectId, "oneSignalId", "rival-device");
		game.SignIn();
		// A random opponent with the bet labelled 10 leaves the game waiting; setting player2 on
		// the row stands for the rival joining, and wait 3 lets the game see it.
		game.Run("tap Activator.SetStateWithDelay newgame", "tap SelectOpponentController.RandomOpponent", "press <b>10</b>", "wait 1");
		string id = (string)GameRow(game)["objectId"];
		game.Set("Game", id, "player2", (string)rival.ObjectId);
		game.Run("wait 3");
		(string[] empty, string word) = game.Board();

		// Hovering over 37 lights row 4 and column 1, the cells with c / 9 == 4 or c % 9 == 1; the
		// tile is then dropped there.
		Assert.Equal(Enumerable.Range(0, 81).Where(c => c / 9 == 4 || c % 9 == 1), Hover(game, 37));
		game.Run("drag p0 37");  // onto a taken cell: the tile goes back
		(string[] board, string pad) = game.Board();
		Assert.Equal(word[0], board[4][1]);
		// The pad shows _ for an empty slot, and the remaining letters have moved up.
		Assert.Equal(word.Substring(1) + "_", pad);
		game.Lay(word.Substring(1), across.Skip(1));
		string shown = game.Run("show");
		Assert.Contains("Label: PLAY", shown);
		Assert.DoesNotContain("WinMessage", shown);
		// Dragging 42 back to pad slot 5 leaves . on the board and refills the pad's last slot.
		game.Run("drag 42 p5");
		(board, pad) = game.Board();
		Assert.Equal(word.Substring(0, 5) + ".", board[4].Substring(1, 6));
		Assert.Equal(word.Substring(5) + "_____", pad);
		// Cancel returns every laid tile, leaving the board as dealt; Shuffle reorders the pad
		// without changing its letters.
		game.Run("tap GameBottomPanel.OnCancelPressed");
		(board, pad) = game.Board();
		Assert.Equal(empty, board);
		Assert.Equal(Sorted(word), Sorted(pad));
		game.Run("tap GameBottomPanel.OnShufflePressed");
		Assert.Equal(Sorted(word), Sorted(game.Board().pad));

		int ads = game.Get("UnityEngine.Advertisements.Advertisement", "shownCount");
		// Laid one cell further left, on 36..41, the same word is credited with one star.
		List<int> overStar = Sandbox.Cells(36, 6, true).ToList();
		game.Lay(word, overStar);
		shown = game.Run("tap GameBottomPanel.OnPlayPressed", "wait 2", "show");
		(board, pad) = game.Board();
		Assert.Equal(word, board[4].Substring(0, 6));
		// Six new tiles score 6; the pad is refilled with a word, the row's turn passes to player
		// 2, and the rival's device is told.
		Assert.Contains("Score1: 6", shown);
		Assert.Contains("Stars1: 1", shown);
		Assert.Contains("Waiting: WAITING FOR THE OTHER PLAYER", shown);
		Assert.Contains(Arrangements(pad, 6), Sandbox.IsWord);
		Assert.Equal(2L, System.Convert.ToInt64(GameRow(game)["playerIndex"]));
		// The saved turn records the mover, each laid cell and letter in laying order, and the pad
		// left after the turn.
		JsonElement turn = Data(game).GetProperty("stages")[0].GetProperty("turns")[0];
		Assert.Equal(1, turn.GetProperty("playerIndex").GetInt32());
		Assert.Equal(overStar, Each(turn.GetProperty("actions"), a => a.GetProperty("position").GetInt32()));
		Assert.Equal(word, string.Concat(Each(turn.GetProperty("actions"), a => a.GetProperty("value").GetString())));
		Assert.Equal(pad, string.Concat(Each(turn.GetProperty("letters"), l => l.GetString())));
		var sent = game.Sent();
		Assert.Equal(("rival-device", id), (sent.to, sent.data["gameID"]));
		Assert.Contains("your turn", sent.text);
		// Completing the turn shows one more ad.
		Assert.Equal(ads + 1, (int)game.Get("UnityEngine.Advertisements.Advertisement", "shownCount"));
	}

	[Fact]
	public void PlayTakesAStraightUnbrokenMoveOnTheCentreOrTouchingALetterWhoseWordsAreAllInTheDictionary()
	{
		var game = new Sandbox();
		game.PassAndPlay();
		string word = game.Board().pad;
		Refused(game, word.Substring(0, 1), new[] { 40 });  // one letter
		Refused(game, word, Sandbox.Cells(10, 6, true));  // off the centre
		Refused(game, word, new[] { 38, 39, 40, 41, 42, 51 });  // bent
		Refused(game, word, new[] { 37, 38, 39, 40, 41, 43 });  // a gap
		// The first arrangement that is not a word, laid on 37..42, is refused and named in the
		// Word: message.
		string scrambled = Arrangements(word, 6).First(w => !Sandbox.IsWord(w));
		Assert.Contains("Word: " + scrambled, Refused(game, scrambled, across));
		game.Lay(word, across);
		game.Run("tap GameBottomPanel.OnPlayPressed", "wait 1");
		Assert.Equal(word, game.Board().board[4].Substring(1, 6));

		string second = WordOf(game.Board().pad);
		// Row 8 touches no letter, so the move is refused with no Word: line.
		Assert.DoesNotContain("Word:", Refused(game, second, Sandbox.Cells(73, 6, true)));  // touches nothing
		// Under the first word: six new tiles and six taken ones, which with 13 points would win.
		game.Set("Game", (string)GameRow(game)["objectId"], "score2", 13);
		// wait 3 lets the game reload the row with score2 at 13.
		game.Run("wait 3");
		// Row 5, under the first word: each tile there also forms a two-letter word down its
		// column.
		List<int> below = across.Select(c => c + 9).ToList();
		game.Lay(second, below);
		Assert.Contains("WinMessage: THIS WORD WINS THE GAME!", game.Run("show"));
		// Taking the last tile back removes the win message; Cancel then returns the rest.
		game.Run("drag " + below[5] + " p0");
		Assert.DoesNotContain("WinMessage", game.Run("show"));
		game.Run("tap GameBottomPanel.OnCancelPressed");
		// The first column pair (top letter from the first word, bottom from the second) that is
		// not a word; the move is refused and names it. First throws if every pair is a word.
		string crossing = Enumerable.Range(0, 6).Select(i => word.Substring(i, 1) + second[i]).First(w => !Sandbox.IsWord(w));
		Assert.Contains("Word: " + crossing, Refused(game, second, below));
	}

	[Fact]
	public void AMoveScoresItsNewTilesAndTheOtherPlayersTilesItTakes()
	{
		(Sandbox game, string word, _) = FirstWord();
		string pad = game.Board().pad;
		// A word down a column through one letter of the first word, the rest from the pad.
		(string cross, int column, int at) = (from c in Enumerable.Range(0, 6) from m in new[] { 6, 5, 4, 3, 2 } from i in Enumerable.Range(0, m) where i <= 4 && m - i <= 5
			from rest in Arrangements(pad, m - 1) let w = rest.Insert(i, word.Substring(c, 1)) where Sandbox.IsWord(w) select (w, c + 1, i)).First();
		// Letter k lands on row 4 - at + k, so letter at sits on row 4 over the first word.
		List<int> cells = Enumerable.Range(0, cross.Length).Select(k => (4 - at + k) * 9 + column).ToList();
		// Only the cells off row 4 are laid; the board letter stays where it is.
		game.Lay(cross.Remove(at, 1), cells.Where(c => c / 9 != 4));
		string shown = game.Run("tap GameBottomPanel.OnPlayPressed", "wait 1", "show");

		Assert.Equal(cross, string.Concat(cells.Select(c => game.Board().board[c / 9][c % 9])));
		// The first player keeps 6; the second scores cross.Length - 1 new tiles plus the one
		// taken.
		Assert.Contains("Score1: 6", shown);
		Assert.Contains("Score2: " + cross.Length, shown);
		JsonElement data = Data(game);
		// Played, taken and longest-word counts for each player.
		Assert.Equal(new[] { 6, 0, 6, cross.Length - 1, 1, cross.Length }, new[] { "lettersPlayed1", "lettersStolen1", "longestWord1", "lettersPlayed2", "lettersStolen2", "longestWord2" }.Select(f => data.GetProperty(f).GetInt32()));
		JsonElement turn = data.GetProperty("stages")[0].GetProperty("turns")[1];
		Assert.Equal(2, turn.GetProperty("playerIndex").GetInt32());
		// The taken cell, 36 + column on row 4, is among the turn's actions.
		Assert.Contains(36 + column, Each(turn.GetProperty("actions"), a => a.GetProperty("position").GetInt32()));
	}

	[Fact]
	public void TheSecondSkipInARowDealsNewLettersAndTheThirdANewBoard()
	{
		(Sandbox game, _, string[] empty) = FirstWord();
		(string[] board, string pad) = game.Board();
		// A first skip changes neither the board nor the pad.
		game.Run("tap GameBottomPanel.OnSkipPressed");
		Assert.Equal(board, game.Board().board);
		Assert.Equal(pad, game.Board().pad);
		// A second skip in a row deals a different pad that still holds a word, on the same board.
		game.Run("tap GameBottomPanel.OnSkipPressed");
		string dealt = game.Board().pad;
		Assert.NotEqual(Sorted(pad), Sorted(dealt));
		Assert.Contains(Arrangements(dealt, 6), Sandbox.IsWord);
		Assert.Equal(board, game.Board().board);
		// A third skip clears the board back to its first state and opens a second stage.
		game.Run("tap GameBottomPanel.OnSkipPressed");
		Assert.Equal(empty, game.Board().board);

		JsonElement stages = Data(game).GetProperty("stages");
		Assert.Equal(2, stages.GetArrayLength());
		List<JsonElement> turns = stages[0].GetProperty("turns").EnumerateArray().ToList();
		// Stage 0 keeps the word and the three skips, with players alternating; each skip's first
		// action sits at -1.
		Assert.Equal(new[] { 1, 2, 1, 2 }, turns.Select(t => t.GetProperty("playerIndex").GetInt32()));
		Assert.All(turns.Skip(1), t => Assert.Equal(-1, t.GetProperty("actions")[0].GetProperty("position").GetInt32()));
		Assert.Equal(dealt, string.Concat(Each(turns[2].GetProperty("letters"), l => l.GetString())));
		// The new stage's default letters are the pad now shown, and the row gives the next move
		// to player 1.
		Assert.Equal(game.Board().pad, string.Concat(Each(stages[1].GetProperty("defaultLetters"), l => l.GetString())));
		Assert.Equal(1L, System.Convert.ToInt64(GameRow(game)["playerIndex"]));
	}

	[Fact]
	public void AWordOnACornerBringsANewBoardAfterTheTurn()
	{
		(Sandbox game, _, string[] empty) = FirstWord();
		string second = WordOf(game.Board().pad);
		// The other player's letter, as a saved turn puts it on the board, ends the word on row 0 that starts on the corner.
		game.Get("LetterPad", "instance").CreateLetterOnGrid(5, second.Substring(5), 1);
		// Five pad letters on cells 0..4 complete the word with the letter already on cell 5.
		game.Lay(second.Substring(0, 5), Sandbox.Cells(0, 5, true));
		game.Run("tap GameBottomPanel.OnPlayPressed", "wait 1");

		(string[] board, string pad) = game.Board();
		// After the turn the board is back to its first state. Stage 0's second turn spells the
		// word, taken letter included, and stage 1 starts with the shown pad and no turns.
		Assert.Equal(empty, board);
		JsonElement stages = Data(game).GetProperty("stages");
		Assert.Equal(2, stages.GetArrayLength());
		Assert.Equal(second, string.Concat(stages[0].GetProperty("turns")[1].GetProperty("actions").EnumerateArray().Take(6).Select(a => a.GetProperty("value").GetString())));
		Assert.Equal(pad, string.Concat(Each(stages[1].GetProperty("defaultLetters"), l => l.GetString())));
		Assert.Equal(0, stages[1].GetProperty("turns").GetArrayLength());
	}

	[Fact]
	public void TheLetterBagLacksTheLettersOnTheBoardAndOfTheTurnAndGivesAnyLetterWhenEmpty()
	{
		var game = new Sandbox();
		var fromJson = game.Type("UnityEngine.JsonUtility").GetMethod("FromJson");
		// The J of the earlier stage stays in the bag; only the last stage's letters are taken
		// out.
		string earlier = "{\"turns\":[{\"actions\":[{\"position\":4,\"value\":\"J\"}]}]}";
		// In the last stage, the E on 41 appears twice but is taken out once, the skip's empty
		// letter takes nothing, and the lower-case x takes out an X.
		string last = "{\"turns\":[{\"actions\":[{\"position\":40,\"value\":\"Z\"},{\"position\":41,\"value\":\"E\"}]},{\"actions\":[{\"position\":-1,\"value\":\"\"}]},"
			+ "{\"actions\":[{\"position\":41,\"value\":\"E\"},{\"position\":42,\"value\":\"x\"}]}]}";
		object data = fromJson.MakeGenericMethod(game.Type("GameData")).Invoke(null, new object[] { "{\"stages\":[" + earlier + "," + last + "]}" });
		// The turn in progress takes out a K.
		object turn = fromJson.MakeGenericMethod(game.Type("Turn")).Invoke(null, new object[] { "{\"actions\":[{\"position\":0,\"value\":\"K\"}]}" });
		game.Call("Words", "InitAvailableLetters", data, turn);

		// The letter counts sum to 98; taking out one E, Z, X and K leaves 94 draws, which must
		// empty the bag exactly.
		string drawn = string.Concat(Enumerable.Range(0, 94).Select(_ => (string)game.Call("Words", "GetRandomLetter")));
		string bag = string.Concat("EAIONRTLSUDGBCMPFHVWYKJXQZ".Select((c, i) => new string(c, new[] { 12, 9, 9, 8, 6, 6, 6, 4, 4, 4, 4, 3, 2, 2, 2, 2, 2, 2, 2, 2, 2, 1, 1, 1, 1, 1 }[i])));
		Assert.Equal(Sorted(bag.Remove(bag.IndexOf('E'), 1).Replace("Z", "").Replace("X", "").Replace("K", "")), Sorted(drawn));
		// Once the bag is empty, a draw still gives a letter from A to Z.
		Assert.InRange(((string)game.Call("Words", "GetRandomLetter")).Single(), 'A', 'Z');
	}
}
