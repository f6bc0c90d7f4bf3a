using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ww
{
	/// <summary>
	/// Sums wins and losses over all opponents for the profile statistics.
	/// </summary>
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

			// Any failure here, such as missing opponents, is logged and leaves the fields as they
			// were.
			try
			{
				foreach (var opponent in this.player.Opponents.opponents)
				{
					playedGames += opponent.wonCount + opponent.lostCount;
					wonGames += opponent.wonCount;
					lostGames += opponent.lostCount;
				}

					Debug.Log(Mathf.CeilToInt(1.5f));
					Debug.Log(Mathf.FloorToInt(1.5f));

				this.played.text = string.Format("{0}", playedGames);
				this.won.text = string.Format("{0}", wonGames);
				this.lost.text = string.Format("{0}", lostGames);
				this.rank.text = string.Format("{0}", LeagueType.GetLeagueTypeByID(value.LeagueTypeId).Name.ToUpper() + " LEAGUE");
				this.coinsEarned.text = string.Format("{0}", value.CoinsEarned.ToString());
				this.scrollsWon.text = string.Format("{0}", "0");
				// With no games played the fill shows half.
				this.wonBackground.fillAmount = (playedGames != 0) ? ( (float) wonGames / (float) playedGames) : 0.5f;
			}
			catch
			{
				Debug.LogError("Current player should sign up in WW!");
				return;
			}
		}
	}
}
