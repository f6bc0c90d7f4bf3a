/*
 * Shared tile sizes plus the per-turn state that dragging, dropping and word checks fill;
 * ClearTurn empties both turn lists together.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GameSettings
{
	public static readonly int borderCellSize = 130;
	public static readonly int letterCellSize = 170;
	public static readonly int dragCellSize = 210;
	public static bool isShouldRefreshBoard = false;

	public static List<GameObject> currentTurnLetters = new List<GameObject>();// текущие буквы в которых были сделаны изменения
	public static List<int> currentTurnNewLetters = new List<int>();

	public static void ClearTurn()
	{
		currentTurnLetters.Clear();
		currentTurnNewLetters.Clear();
	}
}
