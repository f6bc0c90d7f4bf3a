/// <summary>
/// A serializable pairing of a player ID string with an integer score.
/// </summary>
[System.Serializable]
public class LeagueEntity{
	public string playerID;
	public int score;
}
