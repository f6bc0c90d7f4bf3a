/*
 * Checks whether the unconfirmed letters on the board form a valid placement that would bring the
 * player's score to 25 or more. The letters must attach to the board (the first word must cover
 * the centre), lie in one row or column with no gaps, and then every cell of the main word and of
 * each crossing word is collected. The score is the number of new letters, plus each collected
 * cell owned by another player index, plus the player's stored game score.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class PrecalculateScore
{
	/// <summary>
	/// Holds the cells of every word the move forms. It is cleared at the start of each check,
	/// filled by the AddLetters methods and read by CalculatePlayerScore.
	/// </summary>
	static List<int> precalculateNewLetters = new List<int>();

	public static bool ShouldShowWinMessage()
	{
		precalculateNewLetters.Clear();

		List<int> newPositions = new List<int>();
		int direction = 0;

		if (!ShouldConfirmWordDirection(out direction, out newPositions))
		{
			return false;
		}
		
		if (!ShouldConfirmWord(newPositions, direction == 0))
		{
			return false;
		}

		// A direction of 0 means horizontal.
		return CalculatePlayerScore(newPositions.Count) >= 25;
	}

	private static bool ShouldConfirmWordDirection(out int direction, out List<int> positions)
	{
		positions = ModelHelper.model.GetUncomfirmedLetters();

		// Order the letters from top to down, left right
		positions.Sort();

		// Confirm that the letters are connected to existing words or is the first word
		if (!ShouldConfirmLettersPositions(positions))
		{
			direction = -1;
			return false;
		}

		// Cells index a 9×9 board row by row: p / 9 is the row and p % 9 the column, so 20, 21 and
		// 22 share row 2. The direction is 0 for horizontal, 1 for vertical and -1 when rejected.
		direction = 0;

		// Chekc if the word is horizontal
		if (positions[0] / 9 == positions[positions.Count - 1] / 9)
		{
			CheckDirectionWithStep(1, ref direction, positions);
		}
		else
		{
			direction = -1;
		}

		// Check if the word is vertical
		if (direction == -1)
		{
			// Vertical needs every letter in the first letter's column; 13, 22 and 31 all sit in
			// column 4.
			foreach (int p in positions)
			{
				if (p % 9 != positions[0] % 9)
				{
					direction = -1;
					return false;
				}
			} 

			direction = 1;

			CheckDirectionWithStep(9, ref direction, positions);
		}
		
		// Return false if there are gaps between the player's letters
		return direction != -1;
	}

	private static bool ShouldConfirmLettersPositions(List<int> newPositions)
	{
		if (GameSessionManager.IsFirstWord())
		{
			// If the player's letter is in the middle of the board
			return newPositions.Contains(40);
		}

		Model model = ModelHelper.model;

		// Otherwise one new letter touching an existing Letter cell on any side is enough. The
		// column tests stop a neighbour from wrapping across row ends.
		foreach (int p in newPositions)
		{
			if (p % 9 != 8 && model.cells[p + 1].state == Cell.State.Letter) // Right
			{
				return true;
			}

			if (p % 9 != 0 && model.cells[p - 1].state == Cell.State.Letter) // Left
			{
				return true;
			}

			if (p + 9 < 81 && model.cells[p + 9].state == Cell.State.Letter) // Under
			{
				return true;
			}

			if (p - 9 >= 0 && model.cells[p - 9].state == Cell.State.Letter) // Above
			{
				return true;
			}
		}

		return false;
	}
	
	private static void CheckDirectionWithStep(int step, ref int direction, List<int> positions)
	{
		// Every cell from the first letter to the last, at the given step, must hold a value, so
		// 20, 21 and 23 fail on the empty cell 22.
		for (int i = positions[0]; i <= positions[positions.Count - 1]; i = i + step)
		{
			if (ModelHelper.model.cells[i].value == string.Empty)
			{
				direction = -1;
				return;
			}
		}
	}

	private static bool ShouldConfirmWord(List<int> newPositions, bool isHorizontalDirection)
	{
		if (isHorizontalDirection)
		{
			string word = string.Empty;

			// This collects the main word through the first letter and the crossing word through
			// each new letter into precalculateNewLetters; the method returns true for any input.
			AddLettersToNewHorizontalWord(HorizontalWordStartIndex(newPositions[0]), ref word);

			foreach (int p in newPositions)
			{
				word = string.Empty;
				AddLettersToNewVerticalWord(VerticalWordStartIndex(p), ref word);
			}
		}
		else  
		{
			string word = string.Empty;

			AddLettersToNewVerticalWord(VerticalWordStartIndex(newPositions[0]), ref word);

			foreach (int p in newPositions)
			{
				word = string.Empty;
				AddLettersToNewHorizontalWord(HorizontalWordStartIndex(p), ref word);
			}
		}

		return true;
	}
	
	private static int HorizontalWordStartIndex(int letterPosition)
	{
		// Walks left until column 0 or an empty cell.
		while (letterPosition % 9 != 0 && ModelHelper.model.cells[letterPosition - 1].value != string.Empty)
		{
			letterPosition--;
		}

		return letterPosition;
	}

	private static int VerticalWordStartIndex(int letterPosition)
	{
		while (letterPosition - 9 >= 0 && ModelHelper.model.cells[letterPosition - 9].value != string.Empty)
		{
			letterPosition -= 9;
		}

		return letterPosition;
	}

	private static void AddLettersToNewHorizontalWord(int startWordPosition, ref string word)
	{
		int i = startWordPosition;
		// The row test ends the walk at the row's end. From row 8 it reaches index 81 at most, and
		// 81 / 9 is 9, so the test fails before that cell is read.
		while (i / 9 == startWordPosition / 9 && ModelHelper.model.cells[i].value != string.Empty)
		{
			if (!precalculateNewLetters.Contains(i))
			{
				precalculateNewLetters.Add(i);
			}

			word += ModelHelper.model.cells[i++].value;
		}
	}
		
	private static void AddLettersToNewVerticalWord(int startPosition, ref string word)
	{
		int  i = startPosition;
		// i / 9 <= 8 keeps the index below 81 before the cell is read.
		while (i / 9 <= 8 && ModelHelper.model.cells[i].value != string.Empty)
		{
			word += ModelHelper.model.cells[i].value;

			if (!precalculateNewLetters.Contains(i))
			{
				precalculateNewLetters.Add(i);
			}

			i += 9;
		}
	}

	private static int CalculatePlayerScore(int newPositionsCount)
	{
		foreach (int newLetterPosition in precalculateNewLetters)
		{
			// Each collected cell owned by another player index adds one. For example, 3 new
			// letters, 2 such cells and a stored score of 20 give 25, which is enough for the win
			// message.
			if (ModelHelper.model.cells[newLetterPosition].playerindex != GameSessionManager.GetPlayerIndex())
			{
				newPositionsCount++;
			}
		}

		Game game = Singleton<GamesManager>.Instance.GetSelectedGame();

		// Player index 1 adds Score1, and any other index adds Score2.
		return newPositionsCount + ((GameSessionManager.GetPlayerIndex() == 1)? game.Score1 : game.Score2);
	}
}
