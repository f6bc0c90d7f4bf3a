/*
 * A drop target for letter tiles, tagged as either a board cell or a rack cell. Its letter
 * property returns the tile it holds, or the slot itself when the model marks its cell as an
 * obstacle, so obstacles count as occupied. A drop on a free slot places the dragged tile here. A
 * drop on an occupied slot broadcasts TryToSetNewLetter with DragHandler.lastBoardCell, and the
 * slot at that position takes the tile.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;


public class Slot : MonoBehaviour, IDropHandler
{
    public GameObject letter
    {
        get
        {
            if (transform.childCount > 0 && gameObject.GetComponentInChildren<LetterButton>() != null)
            {
                // Takes the first child as the tile whenever any child holds a LetterButton.
                return transform.GetChild(0).gameObject;
            }
            // The obstacle check uses this slot's position as an index into the model's cells.
            if (ModelHelper.model.cells[position].state == Cell.State.Obstacle)
            {
                return gameObject;
            }
            return null;
        }
    }
    private BoxCollider2D bcollider;
    public int position;
    public bool isEmptySlot;
    public bool isLetterPad;
    void Awake()
    {
        bcollider = GetComponent<BoxCollider2D>();
        NotificationCenter.DefaultCenter().AddObserver(this, "TryToSetNewLetter");
    }

    void Update()
    {
        // Recomputed every frame; board cells switch their collider off while occupied and back on
        // when freed.
        isEmptySlot = letter == null ? true : false;
        if (gameObject.tag == "BoardCell")
        {
            bcollider.enabled = isEmptySlot;
        }
    }

    public void OnDrop(PointerEventData eventData)
    {
        
        if (!letter)
        {
            TryToSetNewLetter(null);
        }
        else NotificationCenter.DefaultCenter().PostNotification(this, "TryToSetNewLetter", DragHandler.lastBoardCell);
    }
    void TryToSetNewLetter(Notification notification)
    {
        // A direct call targets this slot. A broadcast carries the target position, and every
        // listening slot runs this but only the one whose position matches moves the tile.
        int newPosition = (notification == null) ? position : (int)notification.data;
        if (position == newPosition)
        {
            DragHandler.itemBeingDragged.transform.SetParent(transform);
            DragHandler.itemBeingDragged.transform.localPosition = Vector3.zero;
            if (gameObject.tag == "BoardCell")
            {
                // The tile is added to the turn list once, even when it moves from one board cell
                // to another.
                if (!GameSettings.currentTurnLetters.Contains(DragHandler.itemBeingDragged))
                {
                    GameSettings.currentTurnLetters.Add(DragHandler.itemBeingDragged);
                }
                DragHandler.itemBeingDragged.GetComponent<RectTransform>().sizeDelta = new Vector2(GameSettings.borderCellSize, GameSettings.borderCellSize);
                EventManager.LetterWasDropped(position, DragHandler.itemBeingDragged.GetComponentInChildren<LetterButton>().GetLetter());
                // Any tile placed on the board switches the bar to Play/Cancel.
                EventManager.BottomPanelWasChanged(GameBottomPanelState.PlayCancel);
            }
            else if (gameObject.tag == "LetterPadCell")
            {
                if (GameSettings.currentTurnLetters.Contains(DragHandler.itemBeingDragged))
                {
                    GameSettings.currentTurnLetters.Remove(DragHandler.itemBeingDragged);
                }
                // Returning the last played tile to the rack brings back Skip/Shuffle.
                if (GameSettings.currentTurnLetters.Count == 0)
                {
                    EventManager.BottomPanelWasChanged(GameBottomPanelState.SkipShuffle);
                }
                DragHandler.itemBeingDragged.GetComponent<RectTransform>().sizeDelta = new Vector2(GameSettings.letterCellSize, GameSettings.letterCellSize);

                DragHandler.itemBeingDragged.GetComponentInChildren<LetterButton>().SetNormalState();
            }
            // Repacks the rack after any placement so no gaps remain.
            NotificationCenter.DefaultCenter().PostNotification("SetupSlotsNativeOrder");
        }
        // The win message is checked again on every drop, even when no slot matched.
        if (PrecalculateScore.ShouldShowWinMessage())
        {
            LetterWinMessage.instance.ShowMessage();
        }
        else
        {
            LetterWinMessage.instance.HideMessage();
        }
    }
    void SetupSlotsOrder()
    {
        NotificationCenter.DefaultCenter().PostNotification("SetupSlotsNativeOrder");
        
    }
}
