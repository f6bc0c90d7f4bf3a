using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The bag of letters still free in the current round: English tile counts less the letters on
/// the board.
/// </summary>
public static class Words
{
	private const string letters = "EAIONRTLSUDGBCMPFHVWYKJXQZ";
	private static readonly int[] counts = { 12, 9, 9, 8, 6, 6, 6, 4, 4, 4, 4, 3, 2, 2, 2, 2, 2, 2, 2, 2, 2, 1, 1, 1, 1, 1 };
	private static List<string> availableLetters = new List<string>();

	/// <summary>
	/// The board is what the last stage's turns left on each position; the letters of turn, when
	/// given, are taken out as well.
	/// </summary>
	public static void InitAvailableLetters(GameData data, Turn turn = null)
	{
		availableLetters = new List<string>();
		for (int i = 0; i < letters.Length; i++)
		{
			for (int n = 0; n < counts[i]; n++)
			{
				availableLetters.Add(letters[i].ToString());
			}
		}

		Dictionary<int, string> board = new Dictionary<int, string>();
		if (data.stages.Count > 0)
		{
			foreach (Turn t in data.stages[data.stages.Count - 1].turns)
			{
				foreach (Action action in t.actions)
				{
					if (action.position != -1 && !string.IsNullOrEmpty(action.value))
					{
						board[action.position] = action.value;
					}
				}
			}
		}

		List<string> used = new List<string>(board.Values);
		if (turn != null)
		{
			foreach (Action action in turn.actions)
			{
				used.Add(action.value);
			}
		}
		foreach (string letter in used)
		{
			availableLetters.Remove(letter.ToUpper());
		}
	}

	public static string GetRandomLetter()
	{
		if (availableLetters.Count == 0)
		{
			return letters[Random.Range(0, letters.Length)].ToString();
		}
		int index = Random.Range(0, availableLetters.Count);
		string letter = availableLetters[index];
		availableLetters.RemoveAt(index);
		return letter;
	}

	public static string GetRandomWord()
	{
		string word = Dictionary.GetWordFromDictionary();
		while (word.Length < 6)
		{
			word = Dictionary.GetWordFromDictionary();
		}
		return word;
	}

	/// <summary>
	/// A word that fills the pad's free slots, upper case, or empty when no draw finds one.
	/// </summary>
	public static string AddWordToInitial(string padLetters)
	{
		int length = 6 - padLetters.Length;
		for (int i = 0; i < 1000 && length > 0; i++)
		{
			string word = Dictionary.GetWordFromDictionary();
			if (word.Length == length)
			{
				return word.ToUpper();
			}
		}
		return string.Empty;
	}
}
