using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Validates the tiles placed this turn on the 9x9 board (index = row * 9 + column, 0..80) and
/// records which cells form words.
/// </summary>
public static class ConfirmLetters
{
	public static List<int> positions;
	public static List<int> changedPositions;
	public static List<List<int>> wordsLetters;

	/// <summary>
	/// Resets the shared lists first, so results from an earlier attempt never leak into this one.
	/// Steps run in order: length, line and gaps, dictionary, then changed cells.
	/// </summary>
	public static bool ShouldConfirmNewLetters() {
		positions = new List<int>();
		changedPositions = new List<int>();
	
		wordsLetters = new List<List<int>>();

		// check word length
		if (!ShouldConfirmWordLenght()) {
			return false;
		}
	
		int direction = 0;

		// check word direction
		if(!ShouldConfirmWordDirection(ref direction, ref positions)) {
			return false;
		}

		// check confirm word
		if(!ShouldConfirmWord(positions, direction == 0)) {
			return false;
		}

		// find letters which was changed
		FindChangedPositions();

		return true;
	}

	// Check word lenght
	static bool ShouldConfirmWordLenght() {
		// проверяем, если это первый ход и количество букв в слове равно 1, то буквы не подтверждаем, возвращаем false
		if(GameSessionManager.IsFirstWord() && GameSettings.currentTurnLetters.Count < 2) {
			return false;
		}
		return true;
	}
	
	// Check step direction and initial list of positions
	static bool ShouldConfirmWordDirection(ref int direction, ref List<int> positions) {
		// Sorting puts the first and last tile at the ends, which the same-row and same-column
		// tests below depend on.
		positions = ModelHelper.model.GetUncomfirmedLetters();
		positions.Sort();
	
		// проверяем величину шага для последовательности неподтвержденных букв (горизонтальное или вертикальное слово)
		if(!ShouldConfirmLettersPositions(positions)) {
			return false;
		}

		direction = 0;
		
		// если величина шага кратна 9, то слово горизонтальное (1), иначе - вертикальное (9)
		if(positions[0] / 9 == positions[positions.Count - 1] / 9) {
			CheckDirectionWithStep(1, ref direction, positions);
		} else {
			direction = -1;
		}
		
		if(direction == -1) {
			foreach (int position in positions) {
				if (position % 9 != positions[0] % 9)
				{
					direction = -1;
					return false;
				}
			}
			
			direction = 1;
			CheckDirectionWithStep(9, ref direction, positions);
		}

		// 0 = horizontal, 1 = vertical, -1 = rejected. A single tile counts as horizontal.
		return direction != -1;
	}
	
	// Проверяем, можно ли использовать данные буквы для составления слова
	static bool ShouldConfirmLettersPositions(List<int> newPositions) {
		// для первого слова нужно, чтобы буква в центральной клетке была использована
		if(GameSessionManager.IsFirstWord()) {
			return newPositions.Contains(40);
		}
		
		Model model = ModelHelper.model;
		
		foreach (int letter in newPositions) {
			if(letter % 9 != 8 && (model.cells[letter + 1].state == Cell.State.Letter)) {
				return true;
			}
			if (letter % 9 != 0 && (model.cells[letter - 1].state == Cell.State.Letter)) {
				return true;
			}
			if (letter + 9 < 81 && (model.cells[letter + 9].state == Cell.State.Letter)) {
				return true;
			}
			if (letter - 9 >= 0 && (model.cells[letter - 9].state == Cell.State.Letter)) {
				return true;
			}
		}
	
		return false;
	}
	
	// проверка слова с определенным шагом
	static void CheckDirectionWithStep(int step, ref int direction, List<int> positions) {
		for (int i = positions[0]; i <= positions[positions.Count - 1]; i += step) {
			if (ModelHelper.model.cells[i].value == string.Empty) {
				direction = -1;
				return;
			}			
		}
	}

	// Check if word can be confirmed
	// now is only for words from dictionary
	static bool ShouldConfirmWord(List<int> newPositions, bool isHorizontalDirection) {
		// выбираем первую букву и начинам идти от нее горизонтально, пока не встретим пустую клетку.
		// Если длина слова больше 1 - проверяем, есть ли слово в словаре. Если нет - возвращаем false
		// Далее идем по всем словам
		if(isHorizontalDirection) {
			string newWord = string.Empty;
			AddLettersToNewHorizontalWord(HorizontalWordStartIndex(newPositions[0]), ref newWord);
			if(!ContainsWordInDictionary(newWord)) {
				return false;
			}
			
			foreach (int position in newPositions) {
				newWord = string.Empty;
				AddLettersToNewVerticalWord(VerticalWordStartIndex(position), ref newWord);
				if(!ContainsWordInDictionary(newWord)) {
					return false;
				}
			}
		} else {
			string newWord = string.Empty;
			AddLettersToNewVerticalWord(VerticalWordStartIndex(newPositions[0]), ref newWord);
			if (!ContainsWordInDictionary(newWord))
			{
				return false;
			}

			foreach (int position in newPositions)
			{
				newWord = string.Empty;
				AddLettersToNewHorizontalWord(HorizontalWordStartIndex(position), ref newWord);
				if (!ContainsWordInDictionary(newWord))
				{
					return false;
				}
			}
		}
		
		return true;
	}

	static int HorizontalWordStartIndex(int letterPosition) {
		// Stops at column 0 (index % 9 == 0), so a word never wraps back into the row above.
		while (letterPosition % 9 != 0 && ModelHelper.model.cells[letterPosition - 1].value != string.Empty) {
			letterPosition--;
		}
		return letterPosition;
	}

	static int VerticalWordStartIndex(int letterPosition) {
		// Walks up while the cell above holds a letter, stopping at row 0.
		while(letterPosition - 9 >= 0 && ModelHelper.model.cells[letterPosition - 9].value != string.Empty) {
			letterPosition -= 9;
		}
		return letterPosition;
	}

	/// <summary>
	/// Also adds every cell of the word, old or new, to currentTurnNewLetters (no duplicates) and
	/// stores its positions in wordsLetters.
	/// </summary>
	static void AddLettersToNewHorizontalWord(int startWordPosition, ref string word) {
		List<int> lettersPositions = new List<int>();
		int i = startWordPosition;
		// Stops at the end of the row or the first empty cell.
		while (i / 9 == startWordPosition / 9 && ModelHelper.model.cells[i].value != string.Empty) {
			if (!GameSettings.currentTurnNewLetters.Contains(i)) {
				GameSettings.currentTurnNewLetters.Add(i);
			}
			lettersPositions.Add(i);
			word += ModelHelper.model.cells[i++].value;
		}
		wordsLetters.Add(lettersPositions);
	}
	
	static void AddLettersToNewVerticalWord(int startPosition, ref string word) {
		List<int> lettersPositions = new List<int>();
		// i / 9 <= 8 stops after row 8, i.e. index 80.
		for (int i = startPosition; i / 9 <= 8 && ModelHelper.model.cells[i].value != string.Empty; i += 9) {
			word += ModelHelper.model.cells[i].value;
			if(!GameSettings.currentTurnNewLetters.Contains(i)) {
				GameSettings.currentTurnNewLetters.Add(i);
			}
			lettersPositions.Add(i);
		}
		wordsLetters.Add(lettersPositions);
	}

	/// <summary>
	/// One-letter words always pass. A failure shows the wrong word and returns false, which ends
	/// the whole check.
	/// </summary>
	static bool ContainsWordInDictionary(string word) {
		if(word.Length > 1 && !Dictionary.IsDictionaryContain(word)) {
			WrongWord.instance.ShowWrongWord(word);
			return false;
		}
		// The longest-word statistic is updated for every accepted word, including one-letter
		// ones.
		Singleton<GamesManager>.Instance.CalculatePlayerLongestWord(word.Length);
		return true;
	}

	// Find changed positions in letter pad
	static void FindChangedPositions() {
		foreach (int currentTurnNewLetter in GameSettings.currentTurnNewLetters) {
			// Using a corner cell in any word sets the board refresh flag.
			if(ModelHelper.model.cells[currentTurnNewLetter].state == Cell.State.Corner) {
				GameSettings.isShouldRefreshBoard = true;
			}
			// Cells whose playerindex differs from the current player's count as changed; the
			// count is passed to CalculateGameData.
			if(ModelHelper.model.cells[currentTurnNewLetter].playerindex != GameSessionManager.GetPlayerIndex()) {
				changedPositions.Add(currentTurnNewLetter);
			}
		}
	}

	/// <summary>
	/// Call only after ShouldConfirmNewLetters returned true. It marks the placed tiles as Letter,
	/// so they are no longer reported as unconfirmed.
	/// </summary>
	public static void FinishConfirm() {
		Singleton<GamesManager>.Instance.CalculateGameData(positions.Count, changedPositions.Count);
		ModelHelper.model.SaveLetters(positions);
		EventManager.TurnWasApplied.Invoke();
	}
}
