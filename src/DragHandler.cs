/*
 * Lets a letter tile be dragged from the letter pad onto the board or between pad slots. While a
 * drag is active, Update raycasts under the pointer: entering a pad slot posts SetObjectInPosition
 * for that slot, and entering a board cell posts HighLightCellInPosition so its row and column
 * light up. The last-cell fields stop repeated posts for the same cell. OnEndDrag clears the
 * highlight and, if no drop target took the tile, sends it back to an empty pad slot.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class DragHandler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public static GameObject itemBeingDragged;

	private Canvas canvas;
	private CanvasGroup canvasGroup;
	private RectTransform rectTransform;
	private LetterButton letterButton;
	private bool isDragging;

	public int lastSwapedCell = -1;
	public static int lastBoardCell = -1;

	/// <summary>
	/// Waits frame by frame until a parent Canvas exists, because the tile is re-parented under it
	/// during a drag. Tiles not under a LetterPad get the first DragHandler in their own hierarchy
	/// disabled, and GetComponentInChildren includes this object itself.
	/// </summary>
	IEnumerator Start()
	{
		while (!canvas) {
			canvas = GetComponentInParent<Canvas>();
			yield return null;
		}

		canvasGroup = GetComponent<CanvasGroup>();
		letterButton = GetComponent<LetterButton>();
		rectTransform = GetComponent<RectTransform>();
		if(GetComponentInParent<LetterPad>() == null) {
			GetComponentInChildren<DragHandler>().enabled = false;
		}
	}

	private void Update()
	{
		if (isDragging) {
			RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
			if (hit.collider && hit.collider.tag == "LetterPadCell" && lastSwapedCell != hit.collider.gameObject.GetComponent<Slot>().position) {
				lastBoardCell = -1;
				lastSwapedCell = hit.collider.gameObject.GetComponent<Slot>().position;
				NotificationCenter.DefaultCenter().PostNotification(this, "HighLightCellInPosition", -1);
				NotificationCenter.DefaultCenter().PostNotification(this, "SetObjectInPosition", lastSwapedCell);
			}
			else if (hit.collider && hit.collider.tag == "BoardCell" && lastBoardCell != hit.collider.gameObject.GetComponent<Slot>().position) {
				lastBoardCell = hit.collider.gameObject.GetComponent<Slot>().position;
				lastSwapedCell = -1;
				NotificationCenter.DefaultCenter().PostNotification(this, "HighLightCellInPosition", lastBoardCell);
			}
		}
	}

	void ClearValues()
	{
		lastBoardCell = -1;
		lastSwapedCell = -1;
	}
	
	public void OnBeginDrag(PointerEventData eventData)
	{
		FirstTurnPanel.instance.Hide();
		if(!gameObject.GetComponentInParent<Slot>().isLetterPad) {
			// Picking a tile up off the board clears that board cell in the model, so the letter
			// no longer counts as placed.
			ModelHelper.model.SetLetterInPosition(string.Empty, gameObject.GetComponentInParent<Slot>().position);
		}
		LetterWinMessage.instance.HideMessage();
		itemBeingDragged = gameObject;
		transform.parent = canvas.transform;
		letterButton.SetDragState();
		rectTransform.sizeDelta = new Vector2(GameSettings.dragCellSize, GameSettings.dragCellSize);

		isDragging = true;
		// Lets raycasts pass through the dragged tile to the drop targets underneath.
		canvasGroup.blocksRaycasts = false;
    }

	public void OnDrag(PointerEventData eventData)
	{
		transform.position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0);
    }

	public void OnEndDrag(PointerEventData eventData){
		NotificationCenter.DefaultCenter().PostNotification(this, "HighLightCellInPosition", -1);
		// Still being parented to the canvas means no drop handler claimed the tile, so it returns
		// to the first empty pad slot and leaves this turn's letters; with none left the bottom
		// panel switches to SkipShuffle.
		if(transform.parent == canvas.transform) {
			rectTransform.sizeDelta = new Vector2(GameSettings.letterCellSize, GameSettings.letterCellSize);
			transform.parent = LetterPad.instance.slots[LetterPad.instance.GetEmptySlot()].transform;
			transform.localPosition = Vector3.zero;
			letterButton.SetNormalState();
			if (GameSettings.currentTurnLetters.Contains(letterButton.gameObject)) {
				GameSettings.currentTurnLetters.Remove(letterButton.gameObject);
			}
			if (GameSettings.currentTurnLetters.Count == 0) {
				EventManager.BottomPanelWasChanged.Invoke(GameBottomPanelState.SkipShuffle);
			}
		}
    
     	isDragging = false;
     	canvasGroup.blocksRaycasts = true;
		itemBeingDragged = null;
		transform.localScale = Vector3.one;
		ClearValues();
    }
}
