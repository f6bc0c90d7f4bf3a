/*
 * Holds game statistics in paired fields for players one and two, plus the game's stages.
 */
using System.Collections.Generic;

[System.Serializable]
public class GameData {
	public int lettersStolen1;
	public int lettersStolen2;
	public int lettersPlayed1;
	public int lettersPlayed2;
	public int longestWord1;
	public int longestWord2;
	/// <summary>
	/// Starts as an empty list, so new games can add stages without a null check.
	/// </summary>
	public List<Stage> stages = new List<Stage>();
}
