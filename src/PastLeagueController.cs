/*
 * Shows league standings in a table view and steps through the leagues the player has played. A
 * running league lists live participants from LeagueManager. A completed one builds player and
 * score pairs from its entities, fetches each player, and splits the rows into promoted, staying
 * and relegated bands with headers. CleanData empties both lists and shows a spinner before each
 * load, and the load callback fills them and reloads the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pairs a past league's player with the score from its league entity; rows keep the entity order.
/// </summary>
public class PastLeagueParticipant
{
	public Player _player;
	public int _score;
}

public class PastLeagueController : MonoBehaviour, ITableViewDataSource
{
	[SerializeField]
	private TableView tableView;
	[SerializeField]
	private LeagueTableViewCell cellPrefab;
	[SerializeField]
	private Text leagueDuration;

	private List<Player> leagueOpponents;
	private List<PastLeagueParticipant> pastLeagueOpponents;

	private List<string> userLeagues;
	private League currentLeague;

	private void Awake()
	{
		string completedLeagues = Player.GetCurrentPlayer().PlayedLeagues;

		// PlayedLeagues is split on commas into league IDs, and OnEnable opens the last entry.
		// With no entries the list holds only the current league.
		userLeagues = string.IsNullOrEmpty(completedLeagues) ? new List<string> { LeagueManager.league.ObjectId }
															 : new List<string>(completedLeagues.Split(',').ToList());
	}

	private void OnEnable()
	{
		tableView.dataSource = this;
		ReloadData(userLeagues.Count > 0 ? userLeagues[userLeagues.Count - 1] : string.Empty);
	}

	public void OnShowPreviousLeague()
	{
		// If the shown league is not in the list, IndexOf gives -1 and this lands on index 0. At
		// either end of the list the index is clamped, so the same league reloads.
		int currentIndex = userLeagues.IndexOf(currentLeague.ObjectId);
		ReloadData(userLeagues[(currentIndex > 0) ? currentIndex - 1 : 0]);
	}

	public void OnShowNextLeague()
	{
		int currentIndex = userLeagues.IndexOf(currentLeague.ObjectId);
		ReloadData(userLeagues[(currentIndex < userLeagues.Count - 1) ? currentIndex + 1 : userLeagues.Count - 1]);
	}

	public void ReloadData(string leagueID)
	{
		// An empty ID stands for the current league.
		leagueID = (leagueID == string.Empty) ? LeagueManager.league.ObjectId : leagueID;

		CleanData();

		PastLeagueManager.LoadLeagueWithID(leagueID, delegate(League league)
		{
			currentLeague = league;
			if (!league.IsCompleted)
			{
				leagueOpponents = LeagueManager.GetParticipants();
				ModalWindowManager.instance.HideSpinner();
			}
			else
			{
				List<LeagueEntity> entities = PastLeagueManager.GetEntitiesInLeague(league);
				foreach (LeagueEntity entity in entities)
				{
					PastLeagueParticipant participant = new PastLeagueParticipant();
					participant._player = PastLeagueManager.GetParticipantByID(entity.playerID, league);
					participant._score = entity.score;

					pastLeagueOpponents.Add(participant);
				}

				foreach(PastLeagueParticipant participant in pastLeagueOpponents)
				{
					// Each completed fetch hides the spinner and reloads the table, so rows fill
					// in as players arrive.
					participant._player.Fetch(delegate
					{
						ModalWindowManager.instance.HideSpinner();
						tableView.ReloadData();
					});
				}
			}

			tableView.ReloadData();

			DateTime leagueStart = currentLeague.CreatedAt.Value;
			// Walks back to the Monday on or before CreatedAt; a Thursday creation date gives the
			// Monday three days earlier.
			for (;leagueStart.DayOfWeek != DayOfWeek.Monday;leagueStart = leagueStart.AddDays(-1))
			{
				;
			}

			// The range moves back a week when that Monday is today, or when the week from that
			// Monday has not ended by server time for a completed league.
			if (leagueStart.Date == DateTime.Today.Date || (currentLeague.IsCompleted && leagueStart.Date.AddDays(7).CompareTo(ParseDate.GetDate()) > 0))
			{
				leagueStart = leagueStart.Date.AddDays(-7);
			}

			// The range shown runs from the day after leagueStart to seven days after it.
			leagueDuration.text = "FROM <b>" + leagueStart.Date.AddDays(1).ToString("d") + "</b>" + " TO <b>" + leagueStart.Date.AddDays(7).ToString("d") + "</b>";
		});
	}

	private void CleanData()
	{
		currentLeague = null;
		leagueOpponents = new List<Player>();
		pastLeagueOpponents = new List<PastLeagueParticipant>();
		tableView.ReloadData();
		ModalWindowManager.instance.ShowSpinner();
	}

	int ITableViewDataSource.GetNumberOfRowsForTableView(TableView tableView)
	{
		// Before a load finishes, currentLeague is null and the empty live list is counted.
		return currentLeague != null && currentLeague.IsCompleted ? pastLeagueOpponents.Count : leagueOpponents.Count;
	}

	float ITableViewDataSource.GetHeightForRowInTableView(TableView tableView, int row)
	{
		if (!currentLeague.IsCompleted)
		{ 
			// 398 is the height of a row that carries a header band, and 194 the height without
			// one.
			return LeagueManager.ShouldShowHeaderForRow(row) ? 398 : 194;
		}

		return ShouldShowHeader(row) ? 398 : 194;
	}

	TableViewCell ITableViewDataSource.GetCellForRowInTableView(TableView tableView, int row)
	{
		var cell = tableView.GetReusableCell(cellPrefab.reuseIdentifier) as LeagueTableViewCell;

		if (cell == null)
        {
			cell = Instantiate(cellPrefab.gameObject).GetComponent<LeagueTableViewCell>();
		}

		if (currentLeague == null || !currentLeague.IsCompleted)
		{
			cell.Init(leagueOpponents[row]);
		}
		else
		{
			// The displayed rank is row + 1, and the header text comes from the row's band.
			cell.Init(pastLeagueOpponents[row], row + 1, GetHeaderData(row));
		}

        return cell;
    }
	
	private bool ShouldShowHeader(int row)
	{
		// Headers open the first row, the first staying row and the first relegated row.
		return row == 0 || GetLastMoveUp() == row || GetLastMoveUp() + GetLastStay() == row;
	}

	private string GetHeaderData(int row)
	{
		// Rows above GetLastMoveUp are promoted, rows from GetLastMoveDown on are relegated, and
		// the rest stay.
		if (row < GetLastMoveUp())
		{
			return "THESE PLAYERS WILL BE PROMOTED TO THE " + LeagueManager.GetNextLeagueName(currentLeague).ToUpper() + " LEAGUE";
		}
		
		if (row >= GetLastMoveDown())
		{
			return "THESE PLAYERS WILL BE RELEGATED TO THE " + LeagueManager.GetPreviousLeagueName(currentLeague).ToUpper() + " LEAGUE";
		}

		return "THESE PLAYERS WILL STAY IN THE " + LeagueManager.GetCurrentLeagueName(currentLeague).ToUpper() + " LEAGUE";
	}

	private int GetLastMoveUp()
	{
		// The top ten move up, extended past ties. With 12 rows and equal scores at rows 9, 10 and
		// 11 the result is 12. With fewer than ten rows it is 10.
		int i = 10;
		while (i < pastLeagueOpponents.Count && (pastLeagueOpponents[i]._score == pastLeagueOpponents[i - 1]._score))
		{
			i++;
		}

		return i;
	}

	private int GetLastStay()
	{
		return GetLastMoveDown() - GetLastMoveUp();
	}

	private int GetLastMoveDown()
	{
		int moveUp = GetLastMoveUp();
		// The bottom ten move down, so 25 rows give 15. Ties with row Count-10 pull the cut upward
		// but not below moveUp + 1, and when Count-10 is under moveUp the cut is moveUp + 1.
		int lastMoveDown = pastLeagueOpponents.Count - 10;

		if (lastMoveDown < moveUp)
		{
			lastMoveDown = moveUp + 1;
		}
		else
		{
			while (pastLeagueOpponents[lastMoveDown - 1]._score == pastLeagueOpponents[pastLeagueOpponents.Count - 10]._score
				   && (moveUp < lastMoveDown - 1))
			{
				lastMoveDown--;
			}
		}

		return lastMoveDown;
	}
}
