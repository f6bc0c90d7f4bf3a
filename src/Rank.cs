using System.Collections.Generic;
using Parse;

[ParseClassName("Rank")]
public class Rank : ParseObject
{
	public static List<Rank> ranks;

	[ParseFieldName("title")]
	public string Title
	{
		get { return GetProperty<string>("Title"); }
		set { SetProperty<string>(value, "Title"); }
	}

	[ParseFieldName("description")]
	public string Description
	{
		get { return GetProperty<string>("Description"); }
		set { SetProperty<string>(value, "Description"); }
	}

	[ParseFieldName("score")]
	public int Score
	{
		get { return GetProperty<int>("Score"); }
		set { SetProperty<int>(value, "Score"); }
	}

	/// <summary>
	/// The same walk as PlayerRankStats.SetPlayer: each next rank's score is taken off until the
	/// rest goes negative; a rest that never does reaches the top rank.
	/// </summary>
	public static Rank GetRankByRankScore(int rankScore)
	{
		Rank currentRank = null;
		Rank nextRank = ranks[0];
		for (int i = 1; i < ranks.Count; i++)
		{
			currentRank = nextRank;
			nextRank = ranks[i];
			rankScore -= ranks[i].Score;
			if (rankScore < 0)
			{
				break;
			}
		}
		return rankScore >= 0 ? nextRank : currentRank;
	}
}
