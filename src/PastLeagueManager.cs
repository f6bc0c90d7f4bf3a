using System.Collections.Generic;
using UnityEngine.Events;

public static class PastLeagueManager
{
	/// <summary>
	/// The current league's fetched copy becomes LeagueManager's, so the live table shows its scores.
	/// </summary>
	public static void LoadLeagueWithID(string id, UnityAction<League> loaded)
	{
		League league = new League();
		league.ObjectId = id;
		league.Fetch(delegate(League fetched)
		{
			if (fetched.ObjectId == LeagueManager.league.ObjectId)
			{
				LeagueManager.Init(fetched);
			}
			loaded(fetched);
		});
	}

	public static List<LeagueEntity> GetEntitiesInLeague(League league)
	{
		return LeagueManager.CreateLeagueEntities(league.ParticipantsOrder);
	}

	/// <summary>
	/// A player who left the league comes back as an unfetched Player with that id.
	/// </summary>
	public static Player GetParticipantByID(string id, League league)
	{
		foreach (Player participant in league.Participants)
		{
			if (participant.ObjectId == id)
			{
				return participant;
			}
		}
		Player player = new Player();
		player.ObjectId = id;
		return player;
	}
}
