using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar of the favourite opponents graph: games played against that opponent, scaled to the most.
/// </summary>
public class GraphCell : TableViewCell
{
	[SerializeField]
	private Image bar;
	[SerializeField]
	private Button button;
	[SerializeField]
	private Text playerName;

	void Awake()
	{
		NotificationCenter.DefaultCenter().AddObserver(this, "UnhighlightGraphCell");
	}

	public void Init(Player player)
	{
		Opponent opponent = Singleton<OpponentsManager>.Instance.GetOpponentByPlayer(player);
		playerName.text = player.DisplayedName;
		int maxGamesPlayed = FavouriteOpponentsGraph.maxGamesPlayed;
		bar.fillAmount = maxGamesPlayed == 0 ? 0f : (float)(opponent.wonCount + opponent.lostCount) / maxGamesPlayed;
		button.onClick.AddListener(() => FavouriteOpponentsGraph.instance.ShowStats(player, bar, opponent.wonCount, opponent.lostCount));
	}

	void UnhighlightGraphCell()
	{
		bar.CrossFadeAlpha(1f, 0f, true);
	}
}
