public static class LeagueRewards
{
	private static readonly int[] rewards = { 500, 300, 200, 100, 100, 100, 100, 100, 100, 100 };

	/// <summary>
	/// Coins for a 1-based final position; places past the table get nothing.
	/// </summary>
	public static int GetRewardByLeaguePosition(int position)
	{
		return position >= 1 && position <= rewards.Length ? rewards[position - 1] : 0;
	}
}
