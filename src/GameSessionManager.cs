/*
 * Answers questions about the selected game for the current player: which side (1 or 2) they play,
 * who the opponent is, which colors a side uses, who won and whether the first word is still
 * pending. Pass-and-play is detected when both player ids are equal; in that mode the side comes
 * from the game's stored PlayerIndex instead of matching the current player's id.
 */
using UnityEngine;

public static class GameSessionManager
{
	//Returns id of current player in current game
	public static int GetPlayerIndex()
	{
		if (!IsPassAndPlayMode()) {
			return Player.GetCurrentPlayer().ObjectId.Equals(Singleton<GamesManager>.Instance.GetSelectedGame().Player1) ? 1 : 2;
		}
		return GetGamePlayerIndex();
	}

	public static Player GetPlayer(PlayerIndex index, Game game = null)
	{
		if (game == null) {
			game = Singleton<GamesManager>.Instance.GetSelectedGame();
		}

		string playerId = string.Empty;
		switch (index) {
			case PlayerIndex.FirstPlayer:
				playerId = game.Player1;
				break;
			case PlayerIndex.SecondPlayer:
				playerId = game.Player2;
				break;
			case PlayerIndex.Opponent:
				// The opponent is Player2 when the current player is Player1, otherwise Player1.
				playerId = game.Player1 == Player.GetCurrentPlayer().ObjectId ? game.Player2 : game.Player1;
				break;
			case PlayerIndex.Current:
				return Player.GetCurrentPlayer();
		}

		if (playerId == null) {
			return null;
		}

		// A null id returns null early; otherwise the id resolves to the current player object or
		// is looked up through OpponentsManager.
		return Player.GetCurrentPlayer().ObjectId.Equals(playerId) ? Player.GetCurrentPlayer() : Singleton<OpponentsManager>.Instance.GetPlayerById(playerId);
	}

	//Returns id of player, defined when game was created
	public static int GetGamePlayerIndex()
	{
		return Singleton<GamesManager>.Instance.GetSelectedGame().PlayerIndex;
	}

	//Returns id of first player in current game
	public static string GetFirstPlayerID()
	{
		return Singleton<GamesManager>.Instance.GetSelectedGame().Player1;
	}

	//Returns id of second player in current game
	public static string GetSecondPlayerID()
	{
		return Singleton<GamesManager>.Instance.GetSelectedGame().Player2;
	}

	public static string GetCurrentPlayerID()
	{
		return Player.GetCurrentPlayer().ObjectId;
	}

	public static string GetIDByPlayerIndex(int index)
	{
		return index == 1 ? GetFirstPlayerID() : GetSecondPlayerID();
	}

	//Returns true if PlayerId equals to FirstPlayerId, otherwise false
	public static bool IsFirstPlayer()
	{
		if (!IsPassAndPlayMode()) {
			return Player.GetCurrentPlayer().ObjectId.Equals(Singleton<GamesManager>.Instance.GetSelectedGame().Player1);
		}
		return GetGamePlayerIndex() == 1;
	}

	public static bool IsPassAndPlayMode(Game game = null)
	{
		if (game == null) {
			game = Singleton<GamesManager>.Instance.GetSelectedGame();
		}
		return game.Player1 == game.Player2;
	}

	public static int GetPlayerNumber(Game game)
	{
		return Player.GetCurrentPlayer().ObjectId == game.Player1 ? 1 : 2;
	}

	//Returns opponents ID in current game
	public static string GetOpponentID()
	{
		return IsFirstPlayer() ? GetSecondPlayerID() : GetFirstPlayerID();
	}

	public static int GetOpponentIndex() {
		if (!IsPassAndPlayMode ()) {
			return GetPlayerIndex () == 1 ? 2 : 1;
		}
		// In pass-and-play GetPlayerIndex already gives the stored PlayerIndex, which is returned
		// unchanged.
		return GetPlayerIndex ();
	}

	public static PlayerColorConfig GetPlayerColorConfig(int index, Game game = null)
	{
		int gameID = (game == null) ? Singleton<GamesManager>.Instance.GetSelectedGame().ObjectId.GetHashCode() : game.ObjectId.GetHashCode();
		PlayerColorConfig[] configs = Locator.GetPlayerColorConfigs();
		// Adding the side index to the game id's hash gives each game a fixed color per side;
		// Mathf.Abs keeps the modulo non-negative, e.g. hash 7, index 2 and 5 configs pick config
		// 4.
		return configs[Mathf.Abs(gameID + index) % configs.Length];
	}

	//1 цифра если первый выиграл, 2 цифра если второй выиграл
	public static int GameWinnerIndex(Game game = null)
	{
		if (game == null) {
			game = Singleton<GamesManager>.Instance.GetSelectedGame();
		}
		// Once either score reaches 25 the higher score wins, with ties going to side 2; otherwise
		// the side opposite the stored PlayerIndex wins.
		if (game.Score1 >= 25 || game.Score2 >= 25) {
			return game.Score1 > game.Score2 ? 1 : 2;
		}
		return game.PlayerIndex == 1 ? 2 : 1;
	}

	public static bool IsFirstWord()
	{
		GameData gameData = Singleton<GamesManager>.Instance.GetSelectedGame().Data;
		// The first word is still pending while the last stage has no turns or every turn's first
		// action has position -1.
		if (gameData.stages[gameData.stages.Count - 1].turns.Count == 0) {
			return true;
		}
		foreach (Turn turn in gameData.stages[gameData.stages.Count - 1].turns)
		{
			if(turn.actions[0].position != -1) {
				return false;
			}
		}
		return true;
	}
}
