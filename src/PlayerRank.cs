/*
 * Shows the title and description of the rank that matches a player's rank score. The player comes
 * from SetPlayer or from the parent PlayerContainer once it holds one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerRank : MonoBehaviour 
{
	private Player player;

	[SerializeField] private Text title;
	[SerializeField] private Text description;
	[SerializeField] private bool shouldUseContainer = true;

	private IEnumerator Start()
	{
		if (shouldUseContainer)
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
	}

	public void SetPlayer(Player value)
	{
        player = value;
		Rank playerRank = Rank.GetRankByRankScore(player.RankScore);

        // Either text field may be left unassigned, so each one is written only when present.
        if (title != null)
            title.text = playerRank.Title;
        
        if (description != null)
            description.text = playerRank.Description;
	}
}
