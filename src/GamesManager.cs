using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The signed-in player's games that they have not completed, refreshed from the server every few
/// seconds, and the game open on the board.
/// </summary>
public class GamesManager : Singleton<GamesManager>
{
	private List<Game> games = new List<Game>();
	private Game selectedGame;

	void Awake()
	{
		EventManager.OnGameLoaded += GameLoaded;
	}

	IEnumerator Start()
	{
		while (true)
		{
			if (Player.IsLogged())
			{
				ParseWrapper.GetActiveGames(GamesLoaded);
			}
			yield return new WaitForSeconds(3);
		}
	}

	/// <summary>
	/// The list holds the fetched copies, but the game open on the board keeps its object and sees
	/// the changes through Game.Update.
	/// </summary>
	void GamesLoaded(List<Game> result)
	{
		string playerId = Player.GetCurrentPlayer().ObjectId;
		List<Game> activeGames = new List<Game>();
		foreach (Game game in result)
		{
			if (game.Player1 == playerId && !game.IsCompleted1 || game.Player2 == playerId && !game.IsCompleted2)
			{
				Game knownGame = GetGameWithId(game.ObjectId);
				bool isOpen = knownGame != null && knownGame == selectedGame;
				// A copy fetched before this device's last save is stale.
				bool isStale = knownGame != null && knownGame.UpdatedAt > game.UpdatedAt;
				if (isOpen && !isStale)
				{
					knownGame.Update(game);
				}
				activeGames.Add(isOpen || isStale ? knownGame : game);
			}
		}
		games = activeGames;
		EventManager.GamesListUpdated(games);
	}

	void GameLoaded(Game game)
	{
		RemoveGame(game);
		games.Add(game);
		EventManager.GamesListUpdated(games);
		SetSelectGame(game);
		SceneLoader.SLoadScene("4");
	}

	public static List<Game> GetGames()
	{
		return Instance.games;
	}

	public Game GetSelectedGame()
	{
		return selectedGame;
	}

	public void SetSelectGame(Game game)
	{
		selectedGame = game;
	}

	public Game GetGameWithId(string id)
	{
		return games.Find(game => game.ObjectId == id);
	}

	public void RemoveGame(Game game)
	{
		games.Remove(game);
	}

	public void CalculatePlayerLongestWord(int length)
	{
		GameData data = selectedGame.Data;
		if (selectedGame.PlayerIndex == 1)
		{
			data.longestWord1 = Mathf.Max(data.longestWord1, length);
		}
		else
		{
			data.longestWord2 = Mathf.Max(data.longestWord2, length);
		}
		selectedGame.Data = data;
	}

	/// <summary>
	/// The turn scores one point per new tile and one per tile taken from the other player.
	/// </summary>
	public void CalculateGameData(int newLetters, int takenLetters)
	{
		GameData data = selectedGame.Data;
		if (selectedGame.PlayerIndex == 1)
		{
			selectedGame.Score1 += newLetters + takenLetters;
			data.lettersPlayed1 += newLetters;
			data.lettersStolen1 += takenLetters;
		}
		else
		{
			selectedGame.Score2 += newLetters + takenLetters;
			data.lettersPlayed2 += newLetters;
			data.lettersStolen2 += takenLetters;
		}
		selectedGame.Data = data;
	}
}
