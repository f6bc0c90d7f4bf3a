using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The player's league: its participants by score, the final order once completed, and the zones
/// that promote or relegate.
/// </summary>
public static class LeagueManager
{
	public static League league;
	private static List<LeagueEntity> entities = new List<LeagueEntity>();

	public static void Init(League value)
	{
		league = value;
		// Another client may already have written the final order.
		CreateLeagueEntities(league.ParticipantsOrder);
	}

	public static List<Player> GetParticipants()
	{
		return league.Participants.OrderByDescending(player => player.LeagueScore).ToList();
	}

	/// <summary>
	/// Parses "id score,id score" and keeps the result as the league's final order.
	/// </summary>
	public static List<LeagueEntity> CreateLeagueEntities(string order)
	{
		entities = new List<LeagueEntity>();
		if (!string.IsNullOrEmpty(order))
		{
			foreach (string item in order.Split(','))
			{
				string[] fields = item.Split(' ');
				entities.Add(new LeagueEntity { playerID = fields[0], score = int.Parse(fields[1]) });
			}
		}
		return entities;
	}

	public static int GetPlayerPosition(Player player)
	{
		return entities.FindIndex(entity => entity.playerID == player.ObjectId) + 1;
	}

	public static int GetLeagueNumber()
	{
		int number = 0;
		for (LeagueType type = GetFullType(league.Type); type.Previous != null; type = GetFullType(type.Previous))
		{
			number++;
		}
		return number;
	}

	/// <summary>
	/// The zones of PastLeagueController, on the final order once the league is completed, else on
	/// the live scores.
	/// </summary>
	public static string GetPlayerZone(Player player)
	{
		List<int> scores;
		int index;
		if (league.IsCompleted)
		{
			scores = entities.ConvertAll(entity => entity.score);
			index = entities.FindIndex(entity => entity.playerID == player.ObjectId);
		}
		else
		{
			List<Player> participants = GetParticipants();
			scores = participants.ConvertAll(participant => participant.LeagueScore);
			index = participants.IndexOf(player);
		}

		LeagueType type = GetFullType(league.Type);
		if (index >= 0 && index < GetLastMoveUp(scores) && type.Next != null)
		{
			return "MOVE UP";
		}
		if (index >= GetLastMoveDown(scores) && type.Previous != null)
		{
			return "MOVE DOWN";
		}
		return "STAY";
	}

	public static bool ShouldShowHeaderForRow(int row)
	{
		List<int> scores = GetParticipants().ConvertAll(participant => participant.LeagueScore);
		return row == 0 || row == GetLastMoveUp(scores) || row == GetLastMoveDown(scores);
	}

	public static string GetNextLeagueName(League value)
	{
		LeagueType type = GetFullType(value.Type);
		return GetFullType(type.Next ?? type).Name;
	}

	public static string GetPreviousLeagueName(League value)
	{
		LeagueType type = GetFullType(value.Type);
		return GetFullType(type.Previous ?? type).Name;
	}

	public static string GetCurrentLeagueName(League value)
	{
		return GetFullType(value.Type).Name;
	}

	// Pointers come back filled one level only, so links are followed through the loaded types.
	private static LeagueType GetFullType(LeagueType type)
	{
		return LeagueType.GetLeagueTypeByID(type.ObjectId);
	}

	private static int GetLastMoveUp(List<int> scores)
	{
		int i = 10;
		while (i < scores.Count && scores[i] == scores[i - 1])
		{
			i++;
		}
		return i;
	}

	private static int GetLastMoveDown(List<int> scores)
	{
		int moveUp = GetLastMoveUp(scores);
		int lastMoveDown = scores.Count - 10;
		if (lastMoveDown < moveUp)
		{
			return moveUp + 1;
		}
		while (scores[lastMoveDown - 1] == scores[scores.Count - 10] && moveUp < lastMoveDown - 1)
		{
			lastMoveDown--;
		}
		return lastMoveDown;
	}
}
