using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerRankStats : MonoBehaviour 
{
	[SerializeField]
	private Text currentRankTitle;
	[SerializeField]
	private Text currentRankDescription;
	[SerializeField]
	private Text nextRankTitle;
	[SerializeField]
	private Text nextRankDescription;

	[SerializeField]
	private Slider progressBar;

	private Player player;

	private IEnumerator Start()
	{
		var container = gameObject.GetComponentInParent<PlayerContainer>();

		if (container != null)
		{
            while (container.player == null)
			{
				yield return null;
			}

            this.SetPlayer(container.player);
		}
	}

	/// <summary>
	/// Finds the current and next rank by taking each next rank's score off the player's score
	/// until it goes negative.
	/// </summary>
	public void SetPlayer(Player value)
	{
        player = value;
		int rankScore = player.RankScore;

		Rank currentRank = null;
		Rank nextRank = Rank.ranks[0];

		for (int i = 1; i < Rank.ranks.Count; i++)
		{
			currentRank = nextRank;
			nextRank = Rank.ranks[i];
			
			rankScore -= Rank.ranks[i].Score;

			if (rankScore < 0)
			{
				break;
			}
		}

		if (rankScore >= 0)
		{
			currentRank = nextRank;
		}

		currentRankTitle.text = currentRank.Title;
		currentRankDescription.text = currentRank.Description;

		nextRankTitle.text = nextRank.Title;
		nextRankDescription.text = nextRank.Description;

		// Below the top rank the remainder is negative, so it gives the share of the next rank
		// already reached, e.g. -30 of 100 gives 0.7; at the top rank the bar is full.
		progressBar.value = 1f + (float)rankScore / nextRank.Score;
	}
}
