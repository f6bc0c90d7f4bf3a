/*
 * Declares the serializable game-stage structures: letter actions, turns of six letters, map
 * items, and stages that hold default letters and a history of turns. GetLetters gives a stage's
 * current letters.
 */
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class Action{
	public int position;
	public string value;
}

[System.Serializable]
public class Turn{
	public int playerIndex;
	/// <summary>
	/// The array starts with six null entries until letters are assigned.
	/// </summary>
	public string[] letters = new string[6];
	public List<Action> actions = new List<Action>();
}

[System.Serializable]
public class MapItem{
    public int position;
    public int type;
}

[System.Serializable]
public class Stage {
	/// <summary>
	/// The 6 sets only the starting capacity, so this list starts empty.
	/// </summary>
	public List<string> defaultLetters = new List<string>(6);
	public List<Turn> turns = new List<Turn> ();
        public List<MapItem> mapItems = new List<MapItem>();

	/// <summary>
	/// With no turns this returns the defaultLetters list itself, so changes made by the caller
	/// change the stage. Otherwise it returns a new list copied from the last turn; with three
	/// turns, that is turns[2].letters.
	/// </summary>
	public List<string> GetLetters(){
        if (turns.Count == 0)
        {
            return defaultLetters;
        }
        return turns[turns.Count - 1].letters.ToList<string>();
	}
}
