/*
 * Fills a league table row in one of two ways, and both end in Setup. A live participant gets its
 * place and zone header from LeagueManager. A past league's participant gets its place and header
 * from the caller.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of the league table: position, name and score, under a zone header where one starts.
/// </summary>
public class LeagueTableViewCell : TableViewCell
{
	[SerializeField]
	private Text position;
	[SerializeField]
	private Text playerName;
	[SerializeField]
	private Text score;
	[SerializeField]
	private GameObject header;
	[SerializeField]
	private Text headerText;

	public void Init(Player player)
	{
		// The row is 0-based, so the first participant shows place 1 and always gets a header. A
		// player missing from the list gets row -1, which shows as place 0.
		int row = LeagueManager.GetParticipants().IndexOf(player);
		Setup(row + 1, player.DisplayedName, player.LeagueScore, LeagueManager.ShouldShowHeaderForRow(row) ? LeagueManager.GetPlayerZone(player) : string.Empty);
	}

	public void Init(PastLeagueParticipant participant, int position, string header)
	{
		Setup(position, participant._player.DisplayedName, participant._score, header);
	}

	private void Setup(int place, string name, int points, string title)
	{
		position.text = place.ToString();
		playerName.text = name;
		score.text = points.ToString();
		headerText.text = title;
		header.SetActive(!string.IsNullOrEmpty(title));
	}
}
