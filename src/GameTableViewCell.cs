using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A game of the list: the players and scores, under its group's header when first; a tap opens it.
/// </summary>
public class GameTableViewCell : TableViewCell
{
	[SerializeField]
	private GameObject header;
	[SerializeField]
	private Text headerText;
	[SerializeField]
	private Text playerName;
	[SerializeField]
	private Text opponentName;
	[SerializeField]
	private Text playerScore;
	[SerializeField]
	private Text opponentScore;
	[SerializeField]
	private Button button;

	public void Init(Game game, bool isFirst)
	{
		// The same groups as GamesTableViewController.
		headerText.text = game.Player1.Equals(game.Player2) ? "PASS AND PLAY" : game.IsLocalTurn() ? "YOUR TURN" : "THEIR TURN";
		header.SetActive(isFirst);

		playerName.text = Player.GetCurrentPlayer().DisplayedName;
		opponentName.text = game.Player2 == null ? "Waiting for opponent" : GameSessionManager.GetPlayer(PlayerIndex.Opponent, game).DisplayedName;

		bool isFirstSeat = GameSessionManager.GetPlayerNumber(game) == 1;
		playerScore.text = (isFirstSeat ? game.Score1 : game.Score2).ToString();
		opponentScore.text = (isFirstSeat ? game.Score2 : game.Score1).ToString();

		button.onClick.AddListener(() =>
		{
			Singleton<GamesManager>.Instance.SetSelectGame(game);
			SceneLoader.SLoadScene("4");
		});
	}
}
