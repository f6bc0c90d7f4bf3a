/*
 * Rebuilds the selected game's last stage on the board and letter pad, records each finished turn
 * into that stage, and opens a new stage with fresh letters and obstacles after three skips in a
 * row. State is shared through ModelHelper.model, the static GameSettings turn lists and the
 * static star counters, which LetterPad raises as tiles land on star cells. Start registers for
 * "SaveTurn" before loading. TurnWasChanged replays only the newest turn, and only for games that
 * are not pass-and-play.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameSessionManagerTest: UnityEngine.MonoBehaviour
{
	
	[SerializeField]
	private LetterPad letterPad;
	[SerializeField] private PopUpTransition newGamePanel;
    private Game game;
    
    /// <summary>
    /// Per-player star tallies, reset in Awake, raised by LetterPad.CreateLetterOnGrid and shown by
    /// PlayerScore.
    /// </summary>
    public static int stars1;
    public static int stars2;
    
    public Grid grid;

    public GameObject noActionsPanel;
    
    private void Awake()
    {
	    stars1 = 0;
	    stars2 = 0;
    }

    void OnEnable()
    {
	    EventManager.TurnWasChanged += TurnWasChanged;
    }

    void OnDisable()
    {
	    EventManager.TurnWasChanged -= TurnWasChanged;
    }
    
	private void Start ()
	{

		NotificationCenter.DefaultCenter().AddObserver(this, "SaveTurn");
		game = GamesManager.Instance.GetSelectedGame();
		
		SetupNoActionPanel();
		InitLastStage();
	}

	void InitLastStage()
	{
		GameData gameData = game.Data;
		Words.InitAvailableLetters(gameData);

		if (gameData.stages.Count != 0)
		{
			Stage stage = gameData.stages[gameData.stages.Count - 1];
			// An empty defaultLetters list marks a stage that was never set up, so it gets six
			// letters from a random word plus generated obstacles, and the game is saved with them
			// before drawing.
			if (stage.defaultLetters.Count == 0)
			{
				InitLetters(stage);
				InitMapItems(stage);
				
				game.Data = gameData;
				game.SaveAsync();
			}

			SetupMapItems(stage);
			SetupLetterPad(stage);
			
			// Replays every action of every turn in the stage; skip actions have position -1, and
			// CreateLetterOnGrid ignores them.
			for (int i = 0; i < stage.turns.Count; i++)
			{
				for (int n = 0; n < stage.turns[i].actions.Count; n++)
				{
					letterPad.CreateLetterOnGrid(
						stage.turns[i].actions[n].position,
						stage.turns[i].actions[n].value,
						stage.turns[i].playerIndex);
				}
			}
		}

		if (ShouldCompleteGame())
		{
			EventManager.OnGameCompleted(game);
		}
	}
	
	private void TurnWasChanged(Game arg0)
	{
		// The event fires for any game, so changes to other games are ignored.
		if (!game.Equals(arg0))
		{
			return;
		}
		GameData gameData = game.Data;
		//показать/скрыть интерфейс отправок ходов
		
		if (!GameSessionManager.IsPassAndPlayMode()) {
			SetupNoActionPanel();

			if (gameData.stages.Count != 0)
			{
				Stage stage = gameData.stages[gameData.stages.Count - 1];
				SetupLetterPad(stage);
				// Only the newest turn is placed, because earlier ones are already on the board. A
				// later stage with no turns yet means a refresh has just opened it, so the board
				// is cleared and the new obstacles are applied.
				if (stage.turns.Count > 0)
				{
					Turn turn = stage.turns[stage.turns.Count - 1];
					foreach (Action act in turn.actions)
					{
						letterPad.CreateLetterOnGrid(act.position, act.value, turn.playerIndex);
					}
				}
				else if(gameData.stages.Count > 1){
					RefreshBoard();
					SetupMapItems(stage);
				}
			}

			if (ShouldCompleteGame())
			{
				EventManager.OnGameCompleted(game);
			}
		}
	}
	
	private void SaveTurn(Notification notification)
	{
		// The payload is true for a skip, as posted by GameBottomPanel.OnSkipPressed.
		bool isSkip = (bool) notification.data;
		GameData gameData = game.Data;
		Stage currentStage = gameData.stages[gameData.stages.Count - 1];
		Turn turn = new Turn();
		turn.playerIndex = game.PlayerIndex;
		if (!isSkip)
		{
			for (int i = 0; i < GameSettings.currentTurnNewLetters.Count; i++)
			{
				Action action = new Action();
				action.position = GameSettings.currentTurnNewLetters[i];
				action.value = ModelHelper.model.cells[GameSettings.currentTurnNewLetters[i]].value;
				turn.actions.Add(action);
			}
			if (PlayerPrefs.GetInt("NewGamePanelWasShowed") == 0)
			{
				PlayerPrefs.SetInt("NewGamePanelWasShowed", 1);
				newGamePanel.Show();
			}
		}
		else
		{
			// A skip is stored as one action at position -1 with an empty value, which is what the
			// backward scan below looks for.
			Action action = new Action();
			action.position = -1;
			action.value = string.Empty;
			turn.actions.Add(action);

			List<Turn> turns = gameData.stages[gameData.stages.Count - 1].turns;
			// The count includes this skip plus the skips at the end of the stage's turns.
			// Example: turns ending [letters, skip, skip] give 3, so the pad gets new letters and
			// a new stage is started. Turns ending [letters, skip] give 2, so only the letters
			// change. With no turns yet nothing happens.
			int skipsInRow = 1;
			
			if (turns.Count > 0)
			{
				for (int i = turns.Count-1; i >= 0; i--)
				{
					if (turns[i].actions[0].position != -1)
					{
						break;
					}

					skipsInRow++;
				}
				if (skipsInRow == 2)
				{
					letterPad.SkipTurn();
				}
				else if (skipsInRow == 3)
				{
					letterPad.SkipTurn();
					GameSettings.isShouldRefreshBoard = true;
				}
			}
		}
		
		// Records the pad's current letters in child order, at most turn.letters.Length of them;
		// InitLetters(stage, turn) copies the first six into a new stage.
		int nextIndex = 0;
		LetterButton[] letterButtons = letterPad.GetComponentsInChildren<LetterButton>();
		foreach (LetterButton lb in letterButtons)
		{
			turn.letters[nextIndex] = lb.GetLetter();
			if (++nextIndex >= turn.letters.Length)
				break;
		}
		currentStage.turns.Add(turn);
		// The skipped turn stays in the old stage; the new stage starts from the pad's letters and
		// newly generated obstacles.
		if (GameSettings.isShouldRefreshBoard)
		{
			GameSettings.isShouldRefreshBoard = false;
			currentStage = new Stage();
			gameData.stages.Add(currentStage);
			InitLetters(currentStage, turn);
			InitMapItems(currentStage);
			RefreshBoard();
		}
		
		game.Data = gameData;
		// The turn passes between players 1 and 2; any other value becomes 1.
		game.PlayerIndex = game.PlayerIndex == 1 ? 2 : 1;
		game.Save();
	
		SetupMapItems(currentStage);
		SetupLetterPad(currentStage);
		SetupNoActionPanel();
		
		if(ShouldCompleteGame()) {
			EventManager.OnGameCompleted(game);
		}
		else if (!GameSessionManager.IsPassAndPlayMode() && game.Player2 != null)
		{
			// A push notification is sent only in remote games that already have a second player.
			OneSignalController.SendNotificationAction("Hey, Wizard!\nIt’s your turn to play against " + Player.GetCurrentPlayer().DisplayedName,
				GameSessionManager.GetPlayer(PlayerIndex.Opponent).OneSignalId, GamesManager.Instance.GetSelectedGame(), NotificationType.Game);
		}
		
		AdManager.instance.ShowInterestial();
	}

	private void SetupLetterPad(Stage stage)
	{
		LetterButton[] letterButtons = letterPad.GetComponentsInChildren<LetterButton>();
		for (int i = 0; i < letterButtons.Length; i++)
		{
			// Requires stage.GetLetters() to have at least as many entries as there are pad
			// buttons.
			letterButtons[i].SetLetter(stage.GetLetters()[i]);
			letterButtons[i].SetupColor();
		}
	}

	void InitLetters(Stage stage)
	{
		string randomWord = Words.GetRandomWord();
		for (int i = 0; i < 6; i++)
		{
			// Requires the random word to have at least six characters; the six are stored in
			// upper case.
			stage.defaultLetters.Add(randomWord[i].ToString().ToUpper());
		}
	}

	void InitLetters(Stage stage, Turn lastTurn)
	{
		for (int i = 0; i < 6; i++)
		{
			stage.defaultLetters.Add(lastTurn.letters[i]);
		}
	}

	void InitMapItems(Stage stage)
	{
		ModelHelper.model.GenerateObstaclePositions();
		
		// Each obstacle's type is taken from the parallel type list at the first index of its
		// cell, so the two model lists must stay aligned.
		foreach (int i in ModelHelper.model.obstaclesCellsIndexes)
		{
			MapItem mapItem = new MapItem();
			mapItem.position = i;
			mapItem.type = ModelHelper.model.obstaclesTypeIndexes[ModelHelper.model.obstaclesCellsIndexes.IndexOf(i)];
			stage.mapItems.Add(mapItem);
		}
	}

	void SetupMapItems(Stage stage)
	{
		List<MapItem> items = stage.mapItems;
		// Rebuilds the model's obstacle lists from the stage's stored map items so they match the
		// saved game, marks those cells as obstacles, then asks for a redraw.
		ModelHelper.model.obstaclesCellsIndexes.Clear();
		ModelHelper.model.obstaclesTypeIndexes.Clear();
		foreach (MapItem item in items)
		{
			ModelHelper.model.cells[item.position].state = Cell.State.Obstacle;
			
			ModelHelper.model.obstaclesCellsIndexes.Add(item.position);
			ModelHelper.model.obstaclesTypeIndexes.Add(item.type);
		}
		NotificationCenter.DefaultCenter().PostNotification("ReloadData");
	}

	void RefreshBoard()
	{
		// Destroys tiles placed under the grid, then asks for a fresh model and a redraw; callers
		// apply obstacles again afterwards with SetupMapItems.
		LetterButton[] letterButtons = grid.GetComponentsInChildren<LetterButton>();
		foreach (LetterButton lb in letterButtons)
		{
			Destroy(lb.gameObject);
		}

		NotificationCenter.DefaultCenter().PostNotification("CreateModel");
		NotificationCenter.DefaultCenter().PostNotification("ReloadData");
	}

	private void SetupNoActionPanel()
	{
		// The overlay appears when the local player is not the player whose turn it is, and the
		// bottom bar switches to waiting or Skip/Shuffle to match.
		noActionsPanel.SetActive(GameSessionManager.GetCurrentPlayerID() != GameSessionManager.GetIDByPlayerIndex(game.PlayerIndex));
		if (noActionsPanel.activeInHierarchy)
		{
			EventManager.BottomPanelWasChanged(GameBottomPanelState.None);
		}
		else
		{
			EventManager.BottomPanelWasChanged(GameBottomPanelState.SkipShuffle);
		}
	}
	
	private bool ShouldCompleteGame()
	{
		// The game ends when either side is flagged complete or either score reaches 25.
		if (game.IsCompleted1 || game.IsCompleted2) {
			return true;
		}
		
		if (game.Score1 >= 25 || game.Score2 >= 25)
		{
			return true;
		}

		return false;
	}
}
