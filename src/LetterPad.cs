/*
 * Manages the six-slot rack of letter tiles and creates tiles on the grid. Named notifications
 * reorder, shuffle, confirm, cancel or refill the rack, and public methods let
 * GameSessionManagerTest replay stored actions and regenerate letters after skips. Tiles played
 * this turn stay in GameSettings.currentTurnLetters until confirm or cancel clears the turn. Grid
 * placement writes each cell's value, state and owner into ModelHelper.model.
 */
using System;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class LetterPad : MonoBehaviour
{
    /// <summary>
    /// Set to the most recently awakened pad.
    /// </summary>
    public static LetterPad instance;
    public GameObject[] slots;
    public GameObject letterPrefab;
    public Grid grid;
    private const int countOfLetters=6;
    
    void Awake()
    {
        instance = this;
        NotificationCenter.DefaultCenter().AddObserver(this, "SetupSlotsNativeOrder");
        NotificationCenter.DefaultCenter().AddObserver(this, "SetObjectInPosition");
        NotificationCenter.DefaultCenter().AddObserver(this, "ShuffleLetters");
        NotificationCenter.DefaultCenter().AddObserver(this, "ConfirmTurn");
        NotificationCenter.DefaultCenter().AddObserver(this, "CancelTurn");
        NotificationCenter.DefaultCenter().AddObserver(this, "CreateNewLetters");
    }

    /// <summary>
    /// Builds a turn from the letters just played, with positions set to 0, to update the available
    /// letters. It then joins the letters still on the pad and passes them to
    /// Words.AddWordToInitial. New tile number p takes character p of the result, or a random
    /// upper-case letter past its end.
    /// </summary>
    void CreateNewLetters() {
	    Turn newTurn = new Turn();
	    foreach (GameObject letterObject in GameSettings.currentTurnLetters) {
		    Action act = new Action();
		    act.position = 0;
		    act.value =  letterObject.GetComponentInChildren<LetterButton>().GetLetter();
		    newTurn.actions.Add(act);
	    }
	    Words.InitAvailableLetters(GamesManager.Instance.GetSelectedGame().Data, newTurn);

	    string initString = "";
	    LetterButton[] letterButtons = gameObject.GetComponentsInChildren<LetterButton>();
	    foreach (var lb in letterButtons) {
		    initString += lb.GetLetter();
	    }
	    initString = Words.AddWordToInitial(initString);
	    
	    for (int position = 0; position < GameSettings.currentTurnLetters.Count; position++) {
		    // New tiles fill the rack from the last slot backwards; after three played letters
		    // they go into slots 5, 4 and 3.
		    int index = countOfLetters - (position + 1);
		    GameObject go = Instantiate(letterPrefab, Vector3.zero, Quaternion.identity);
		    go.transform.SetParent(slots[index].transform);
		    go.transform.localPosition = Vector3.zero;
		    go.transform.localScale = Vector3.one;
		    go.GetComponentInChildren<LetterButton>().SetLetter(position < initString.Length ? initString[position].ToString() : Words.GetRandomLetter().ToUpper());

	    }
    }
    
    public void CreateLetterOnGrid(int position, string value, int playerIndex)
    {
        // Position -1 marks a skip action, so nothing is placed.
        if (position == -1)
        {
            return;
        }

        // If a tile is already in the cell, only its colour and owner change and the star counters
        // are left alone, so replaying a turn does not count a star twice.
        if (grid.cells[position].GetComponentInChildren<LetterButton>() != null)
        {
            grid.cells[position].GetComponentInChildren<LetterButton>().SetColorByIndex(playerIndex);
            ModelHelper.model.cells[position].playerindex = playerIndex;
            return;
        }

        GameObject go = Instantiate(letterPrefab, Vector3.zero, Quaternion.identity);
        go.transform.SetParent(grid.cells[position].transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        // Tiles on the grid use the board cell size, and CancelTurn sets returned tiles back to
        // the rack size.
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(GameSettings.borderCellSize, GameSettings.borderCellSize);

        go.GetComponentInChildren<LetterButton>().SetLetter(value);
        ModelHelper.model.cells[position].value = value;
        ModelHelper.model.cells[position].state = Cell.State.Letter;
        ModelHelper.model.cells[position].playerindex = playerIndex;
        go.GetComponentInChildren<LetterButton>().SetColorByIndex(playerIndex);

        // A star counts only when a new tile is created on a star cell; any player index other
        // than 1 counts toward player 2.
        if (ModelHelper.model.starsCellsIndexes.Contains(position))
        {
	        if (playerIndex == 1)
	        {
		        GameSessionManagerTest.stars1++;
	        }
	        else
	        {
		        GameSessionManagerTest.stars2++;
	        }
        }
    }
    
    
    /// <summary>
    /// Returns the first slot without a tile; if every slot is full it logs an error and falls back
    /// to slot 5.
    /// </summary>
    public int GetEmptySlot()
    {
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i].GetComponentInChildren<LetterButton>() == null)
            {
                return i;
            }
        }
        Debug.LogError("Это не должно выполниться никогда!");
        return 5;
    }
    /// <summary>
    /// Moves the tiles into slots by their current child order, packing them into the first slots
    /// and closing gaps left by dragged tiles.
    /// </summary>
    void SetupSlotsNativeOrder()
    {
        LetterButton[] letterButtons = gameObject.GetComponentsInChildren<LetterButton>();
        for(int i=0; i<letterButtons.Length; i++)
	        {
		        letterButtons[i].transform.SetParent(slots[i].transform);
		        letterButtons[i].transform.localPosition = Vector3.zero;
	        }
    }

    /// <summary>
    /// Keeps the slot at the given index free and packs the other tiles around it; with position 2
    /// and five tiles, they go to slots 0, 1, 3, 4 and 5.
    /// </summary>
    void SetObjectInPosition(Notification notification)
    {
        int position = (int)notification.data;
	    int objectIndex = 0;
	    LetterButton[] letterButtons = gameObject.GetComponentsInChildren<LetterButton>();
	    for (int i = 0; i < slots.Length; i++)
	    {
		    if (i == position)
			    continue;
		    if (objectIndex >= letterButtons.Length)
		    {
			    break;
		    }
		    letterButtons[objectIndex].transform.SetParent(slots[i].transform);
		    letterButtons[objectIndex].transform.localPosition = Vector3.zero;
		    objectIndex++;
	    }
    }

    void ShuffleLetters()
    {
        // Fisher–Yates shuffle: each index swaps with a random index from itself to the end, since
        // the integer Random.Range excludes its upper bound. The tiles are then placed into the
        // slots in the new order.
        var letterButtons = gameObject.GetComponentsInChildren<LetterButton>();
        for (int i = 0; i < letterButtons.Length; i++)
	        {
		        var temp = letterButtons[i];
		        int randomIndex = UnityEngine.Random.Range(i, letterButtons.Length);
		        letterButtons[i] = letterButtons[randomIndex];
		        letterButtons[randomIndex] = temp;
	        }
	
	        for(int i=0; i<letterButtons.Length; i++)
	        {
		        letterButtons[i].transform.SetParent(slots[i].transform);
		        letterButtons[i].transform.localPosition = Vector3.zero;
	        }
    }

    void ConfirmTurn()
    {
	    // Locks each tile played this turn in place by disabling its drag handler and the collider
	    // found on it or its parents.
	    foreach (GameObject go in GameSettings.currentTurnLetters)
	    {
		    go.GetComponentInChildren<DragHandler>().enabled = false;
		    //отключить их боксколайдер
		    go.GetComponentInParent<Collider2D>().enabled = false;
		    go.GetComponentInChildren<LetterButton>().SetNormalState();
	    }
	    
	    // The tiles left on the rack take the opponent's colours as the turn passes.
	    LetterButton[] letterButtons = gameObject.GetComponentsInChildren<LetterButton>();
	    foreach (LetterButton lb in letterButtons)
	    {
	        lb.SetColorByIndex(GameSessionManager.GetOpponentIndex());
	    }
	    GameSettings.ClearTurn();
	    NotificationCenter.DefaultCenter().PostNotification("ReloadData");
    }

    private void CancelTurn()
    {
	    // Each returned tile takes the first empty slot at that moment, so the rack refills from
	    // left to right.
	    if (GameSettings.currentTurnLetters.Count > 0)
	    {
		    foreach (GameObject go in GameSettings.currentTurnLetters)
		    {
			    int startIndex = GetEmptySlot();
			    go.transform.SetParent(slots[startIndex].transform);
			    go.transform.localPosition = Vector3.zero;
			    go.GetComponent<RectTransform>().sizeDelta =
				    new Vector2(GameSettings.letterCellSize, GameSettings.letterCellSize);
			    go.GetComponentInChildren<LetterButton>().SetNormalState();
		    }
	    }
	    // Unconfirmed letters are removed from the model before ClearTurn empties the turn lists.
	    ModelHelper.model.CancelUnconfirmedLetters();
	    LetterWinMessage.instance.HideMessage();
	    GameSettings.ClearTurn();
	    NotificationCenter.DefaultCenter().PostNotification("ReloadData");
    }

    public void SkipTurn()
    {
	    // Cancels first so that played tiles are back on the rack and every tile gets a new
	    // letter.
	    CancelTurn();
	    //добавить слово
	    LetterButton[] letterButtons = gameObject.GetComponentsInChildren<LetterButton>();
	    string word = Words.GetRandomWord();
	    Debug.Log(word);
	    int nextLetter = 0;
	    foreach (LetterButton lb in letterButtons)
	    {
		    // The random word's letters fill the tiles in order, and a random letter is used past
		    // the word's end; ShuffleLetters then reorders them.
		    lb.SetLetter(nextLetter < word.Length ? word[nextLetter++].ToString().ToUpper() : Words.GetRandomLetter().ToUpper());
		    lb.SetColorByIndex(GameSessionManager.GetPlayerIndex());
	    }
			
	    //после этого происходит шафл
	    ShuffleLetters();
	    
	    GameSettings.ClearTurn();
	    NotificationCenter.DefaultCenter().PostNotification("ReloadData");
    }
}
