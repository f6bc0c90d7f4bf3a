using UnityEngine;
using Parse;
using UnityEngine.Events;

public class GameOverManager: MonoBehaviour {
	public GameObject gameOverPanel;

	bool wasRewarded;

	void OnEnable() {
		// Reset on each enable, so a completed game is handled at most once while the panel stays enabled.
		wasRewarded = false;
		EventManager.OnGameCompleted += GameCompleted;
	}

	void OnDisable() {
		EventManager.OnGameCompleted -= GameCompleted;
	}

	public void GameCompleted(Game game) {
		if (wasRewarded) {
			return;
		}
		wasRewarded = true;
		if (gameOverPanel != null) {
			gameOverPanel.SetActive(true);
		}
		// Показываем окно GameOver
		// Опрделяем кто победил по количеству очков, учитывая, что количество очков < 25
		// Если побелил наш игрок, то нам уходит его ставка и наша ставка
		// Если мы проиграли, то нам ничего не уходит

		// обновляем статус игры у текущего игрока
		if (GameSessionManager.IsPassAndPlayMode()) {
			game.IsCompleted1 = true;
			game.IsCompleted2 = true;
		} else {
			if (GameSessionManager.GetPlayerNumber(game) == 1) {
				game.IsCompleted1 = true;
			} else {
				game.IsCompleted2 = true;
			}
		}

		game.Save();
		if (!GameSessionManager.IsPassAndPlayMode()) {
			// Only the winner adds the reward to coins, earned coins and league score, then
			// notifies the opponent.
			if (GameSessionManager.GameWinnerIndex() == GameSessionManager.GetPlayerIndex()) {
				int winCoins = Bet.GetBetById(Singleton<GamesManager>.Instance.GetSelectedGame().BetId).Reward;
		 		Debug.Log("[GameOver] Add bet: " + winCoins);
				Player.GetCurrentPlayer().Coins += winCoins;
				Player.GetCurrentPlayer().CoinsEarned += winCoins;
				Player.GetCurrentPlayer().LeagueScore += winCoins;
				OneSignalController.SendNotificationAction("Oh no! " + Player.GetCurrentPlayer().DisplayedName + " just beat you :(\nWhy not ask for a rematch?", GameSessionManager.GetPlayer(PlayerIndex.Opponent, game).OneSignalId, game, NotificationType.Game);
			}
			// Completed-game count and rank are updated for the loser too, but not in
			// pass-and-play.
			CalculateRankScore();
			Singleton<OpponentsManager>.Instance.IncreaseCompletedGameCount(GameSessionManager.GameWinnerIndex() == GameSessionManager.GetPlayerIndex(), GameSessionManager.GetOpponentID());
		}
	}

	public void OnGameResigned() {
		Game game = Singleton<GamesManager>.Instance.GetSelectedGame();
		if (GameSessionManager.GetPlayerNumber(game) == 1) {
			game.IsCompleted1 = true;
		} else {
			game.IsCompleted2 = true;
		}
		game.Save();
		Singleton<GamesManager>.Instance.RemoveGame(game);
        SceneLoader.SLoadScene("2");
	}

	/// <summary>
	/// Win gives +100 rank, loss gives -100 but never below zero, e.g. 60 goes to 0.
	/// </summary>
	void CalculateRankScore() {
		int rankFactor = 100;
		if (GameSessionManager.GameWinnerIndex() == GameSessionManager.GetPlayerIndex()) {
			Player.GetCurrentPlayer().RankScore += rankFactor;
		} else {
			Player.GetCurrentPlayer().RankScore = Player.GetCurrentPlayer().RankScore - rankFactor < 0 ? 0 : Player.GetCurrentPlayer().RankScore - rankFactor;
		}
	}

	public void OnRematchPressed()
	{
		// The rematch uses the same bet, and its rate is taken from coins only once the new game
		// has been created.
		Bet bet = Bet.GetBetById(Singleton<GamesManager>.Instance.GetSelectedGame().BetId);
		ParseWrapper.CreateNewGame(GameSessionManager.GetOpponentID(), bet.ObjectId, (arg0) => {
			Player.GetCurrentPlayer().Coins -= bet.Rate;
			EventManager.OnGameLoaded(arg0 as Game);
		});
	}
}
