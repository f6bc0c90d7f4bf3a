// The host's scene "4": the board of the selected game.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static void BuildBoard(Transform canvas)
	{
		var config = ScriptableObject.CreateInstance<CellConfig>();
		config.star = Blank("star");
		config.corner = Blank("corner");
		config.obstacles = new[] { Blank("tree"), Blank("rock"), Blank("bush"), Blank("stump") };
		config.boardRounded = new[] { Blank("rounded") };
		config.boardCurved = new[] { Blank("curved") };
		config.highlighted = new Color(1f, 0.9f, 0.6f);

		GameObject letter = Node("Letter", prefabs);
		((RectTransform)letter.transform).sizeDelta = new Vector2(GameSettings.letterCellSize, GameSettings.letterCellSize);
		Text text = Label("Letter", letter.transform);
		Add<LetterButton>(letter, "textLetter", text, "bg", Add<Image>(letter), "bg2", Picture("Face", letter.transform), "outline", Add<Outline>(text.gameObject),
			"sparkle", Add<Animator>(Node("Sparkle", letter.transform)), "smoke", Add<Animator>(Node("Smoke", letter.transform)));
		Add<CanvasGroup>(letter);
		Add<DragHandler>(letter);

		GameObject star = Node("WinStar", prefabs);
		Add<Animator>(Node("Animation", star.transform));
		Add<WinStar>(star);

		Transform board = Node("Board", canvas).transform;
		Grid grid = Add<Grid>(Node("Grid", board));
		for (int i = 0; i < 81; i++)
		{
			GameObject cell = Node("Cell" + i, grid.transform, (i % 9 - 4) * 140, (4 - i / 9) * 140);
			cell.tag = "BoardCell";
			Add<BoxCollider2D>(cell).size = new Vector2(GameSettings.borderCellSize, GameSettings.borderCellSize);
			Add<Slot>(cell, "position", i);
			Add<BoardCell>(cell, "config", config, "bg", Add<Image>(cell), "item", Picture("Item", cell.transform));
			grid.cells.Add(cell);
		}
		Add<GameGridController>(board.gameObject, "grid", grid);

		GameObject pad = Node("LetterPad", canvas, 0, -900);
		var slots = new GameObject[6];
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i] = Node("Slot" + i, pad.transform, (i - 2.5f) * 180, 0);
			slots[i].tag = "LetterPadCell";
			Add<BoxCollider2D>(slots[i]).size = new Vector2(GameSettings.letterCellSize, GameSettings.letterCellSize);
			Add<Slot>(slots[i], "position", i, "isLetterPad", true);
			Object.Instantiate(letter, slots[i].transform);
		}
		LetterPad letterPad = Add<LetterPad>(pad, "slots", slots, "letterPrefab", letter, "grid", grid);

		Transform top = Node("Top", canvas, 0, 900).transform;
		Transform[] starTargets = new Transform[2];
		for (int player = 1; player <= 2; player++)
		{
			GameObject seat = Node("Player" + player, top, player == 1 ? -400 : 400, 0);
			Add<PlayerContainer>(seat, "index", player == 1 ? PlayerIndex.FirstPlayer : PlayerIndex.SecondPlayer);
			Add<PlayerName>(Node("Name" + player, seat.transform));
			Add<AspectRatioFitter>(Add<PlayerPhotoNEW>(Node("Photo" + player, seat.transform)).gameObject);
			Add<PlayerScore>(Label("Score" + player, seat.transform).gameObject, "playerNumber", player, "stars", Label("Stars" + player, seat.transform));
			GameObject wizard = Node("Wizard" + player, seat.transform);
			Add<Image>(wizard);
			Add<PlayerWizard>(wizard, "playerIndex", player, "animator", Add<Animator>(wizard));
			starTargets[player - 1] = seat.transform;
		}
		Add<Timer>(Node("Timer", top), "timer", Label("TimeLeft", top));
		GameObject bet = Node("GameBet", top);
		Label("Bet", bet.transform);
		Add<GameBet>(bet);
		Wire("FAVOURITE", top, "FavoriteTest.AddFavorite", Add<FavoriteTest>(top.gameObject).AddFavorite);
		SceneLoader loader = Add<SceneLoader>(top.gameObject);
		Wire("MENU", top, "SceneLoader.LoadScene", () => loader.LoadScene("2"), "2");

		Transform bottom = Node("BottomPanel", canvas, 0, -1100).transform;
		GameBottomPanel panel = Add<GameBottomPanel>(bottom.gameObject);
		GameObject chat = Node("Chat", bottom);
		Add<Button>(chat);
		Add<GameBottomPanel>(bottom.gameObject, "playBt", Wire("PLAY", bottom, "GameBottomPanel.OnPlayPressed", panel.OnPlayPressed).gameObject,
			"cancelBt", Wire("CANCEL", bottom, "GameBottomPanel.OnCancelPressed", panel.OnCancelPressed).gameObject,
			"skipBt", Wire("SKIP", bottom, "GameBottomPanel.OnSkipPressed", panel.OnSkipPressed).gameObject,
			"shuffleBt", Wire("SHUFFLE", bottom, "GameBottomPanel.OnShufflePressed", panel.OnShufflePressed).gameObject,
			"chatBt", chat, "waiting", Label("Waiting", bottom, "WAITING FOR THE OTHER PLAYER").gameObject);

		GameObject noActions = Node("NoActionsPanel", canvas, 0, 0, false);
		PopUpTransition newGamePanel = Popup("NewGamePanel", canvas, out GameObject newGame, out _);
		Label("Message", newGame.transform, "WELL DONE! YOUR FIRST WORD IS ON THE BOARD");
		Add<GameSessionManagerTest>(canvas.gameObject, "letterPad", letterPad, "newGamePanel", newGamePanel, "grid", grid, "noActionsPanel", noActions);

		GameObject wrong = Node("WrongWord", canvas);
		GameObject wrongPanel = Node("Panel", wrong.transform, 0, 0, false);
		Add<WrongWord>(wrong, "panel", wrongPanel, "word", Label("Word", wrongPanel.transform));
		GameObject winMessage = Node("LetterWinMessage", canvas);
		Add<LetterWinMessage>(winMessage, "message", Label("WinMessage", winMessage.transform, "THIS WORD WINS THE GAME!", false).gameObject);
		GameObject winScore = Node("WinScoreText", canvas);
		Add<WinScoreText>(winScore, "winScoreText", Label("WinScore", winScore.transform), "animator", Add<Animator>(winScore));
		Add<TurnAnimator>(Node("TurnAnimator", canvas), "grid", grid, "winStarPrefab", star, "starTargets", starTargets);
		GameObject firstTurn = Node("FirstTurnPanel", canvas);
		Label("Hint", firstTurn.transform, "DRAG YOUR LETTERS ONTO THE BOARD; THE FIRST WORD COVERS THE CENTRE");
		Add<FirstTurnPanel>(firstTurn);

		BuildGameOver(canvas, board.gameObject);
		Add<AdManager>(Node("AdManager", canvas));
		Modals(canvas);
	}

	static void BuildGameOver(Transform canvas, GameObject board)
	{
		GameObject overPanel = Node("GameOver", canvas, 0, 0, false);
		Transform over = overPanel.transform;
		GameObject[] titles = { Label("Title", over, "GAME OVER", false).gameObject, Label("Title", over, "YOU WON!", false).gameObject, Label("Title", over, "YOU LOST", false).gameObject };
		Transform statistics = Node("Statistics", over).transform;
		var sequence = new GameObject[6];
		for (int i = 0; i < sequence.Length; i++)
		{
			int player = i % 2 + 1;
			string kind = i < 2 ? "isPlayed" : i < 4 ? "isStolen" : "isLongest";
			Text value = Label(kind.Substring(2) + player, statistics, "", false);
			Add<GameOverData>(value.gameObject, kind, true, "playerIndex", player);
			sequence[i] = value.gameObject;
		}
		var data = new GameObject[2];
		var score = new GameObject[2];
		var smoke = new Animator[2];
		var winHat = new GameObject[2];
		var loseHat = new GameObject[2];
		var wizards = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			data[i] = Node("PlayerData" + (i + 1), over, 0, 0, false);
			Add<PlayerContainer>(data[i], "index", i == 0 ? PlayerIndex.FirstPlayer : PlayerIndex.SecondPlayer);
			Add<PlayerName>(Node("Name", data[i].transform));
			score[i] = Label("FinalScore", data[i].transform, "", false).gameObject;
			Add<PlayerScore>(score[i], "playerNumber", i + 1);
			smoke[i] = Add<Animator>(data[i]);
			winHat[i] = Node("WinHat", data[i].transform);
			loseHat[i] = Node("LoseHat", data[i].transform);
			wizards[i] = Node("Wizard", data[i].transform, 0, 0, false);
		}
		GameOverManager manager = Add<GameOverManager>(canvas.gameObject, "gameOverPanel", overPanel);
		GameObject rematch = Wire("REMATCH", over, "GameOverManager.OnRematchPressed", manager.OnRematchPressed).gameObject;
		rematch.SetActive(false);
		GameOver gameOver = Add<GameOver>(overPanel);
		Add<GameOver>(overPanel, "titles", titles, "board", board, "contentBoard", Node("ContentBoard", over, 0, 0, false).transform, "playersData", data,
			"playersScore", score, "playersSmoke", smoke, "winHat", winHat, "loseHat", loseHat, "wizards", wizards,
			"favourite", Label("Favourite", over, "FAVOURITE"), "rematch", rematch, "opponent", Node("Opponent", over, 0, 0, false),
			"statisticsSequence", sequence, "statisticsParent", statistics.gameObject);
		Wire("ADD TO FAVOURITES", over, "GameOver.SetOpponentAsFavourite", gameOver.SetOpponentAsFavourite);
		Wire("RESIGN", canvas, "GameOverManager.OnGameResigned", manager.OnGameResigned);
	}
}
