using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An opponent with the games won and lost against them; a tap challenges them.
/// </summary>
public class OpponentsTableViewCell : TableViewCell
{
	[SerializeField]
	private Text playerName;
	[SerializeField]
	private Text won;
	[SerializeField]
	private Text lost;
	[SerializeField]
	private Button button;

	public void Init(Player player)
	{
		Opponent opponent = Singleton<OpponentsManager>.Instance.GetOpponentByPlayer(player);
		playerName.text = player.DisplayedName;
		won.text = opponent.wonCount.ToString();
		lost.text = opponent.lostCount.ToString();

		// Cells are reused, so the last row's challenge is dropped first.
		button.onClick.RemoveAllListeners();
		button.onClick.AddListener(() => EventManager.OpponentSelected(player.ObjectId));
	}
}
