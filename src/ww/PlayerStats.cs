/*
 * Shows a player's game statistics, summed over that player's records against each opponent, along
 * with the league name and the coins earned. The player comes from SetPlayer or from the parent
 * PlayerContainer once it holds one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ww
{
	public class PlayerStats : MonoBehaviour
	{
		private Player player;

		[SerializeField] private Text played;
		[SerializeField] private Text won;
		[SerializeField] private Text lost;
		[SerializeField] private Text rank;
		[SerializeField] private Text coinsEarned;
		[SerializeField] private Text scrollsWon;
		[SerializeField] private Image wonBackground;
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
			this.player = value;

			int playedGames = 0;
			int wonGames = 0;
			int lostGames = 0;

			// Any exception in this block logs an error and returns, and fields set before the
			// exception keep their new values.
			try
			{
				foreach (var opponent in this.player.Opponents.opponents)
				{
					// Played is the sum of won and lost for each opponent, so played always equals
					// won plus lost.
					playedGames += opponent.wonCount + opponent.lostCount;
					wonGames += opponent.wonCount;
					lostGames += opponent.lostCount;
				}

					Debug.Log(Mathf.CeilToInt(1.5f));
					Debug.Log(Mathf.FloorToInt(1.5f));

				this.played.text = playedGames.ToString();
				this.won.text = wonGames.ToString();
				this.lost.text = lostGames.ToString();
				this.rank.text = LeagueType.GetLeagueTypeByID(value.LeagueTypeId).Name.ToUpper() + " LEAGUE";
				this.coinsEarned.text = value.CoinsEarned.ToString();
				this.scrollsWon.text = "0";
				// The fill shows the share of games won, so 3 wins in 4 games give 0.75. With no
				// games played the fill is 0.5.
				this.wonBackground.fillAmount = (playedGames != 0) ? ( (float) wonGames / playedGames) : 0.5f;
			}
			catch
			{
				Debug.LogError("Current player should sign up in WW!");
				return;
			}
		}
	}
}
