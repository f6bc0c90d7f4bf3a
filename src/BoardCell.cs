/*
 * Renders one board square: a background sprite is picked at random once per instance, and each
 * Setup shows, hides or swaps the item sprite by the cell's state and tints the background for
 * highlighting.
 */
using UnityEngine;
using UnityEngine.UI;


public class BoardCell : MonoBehaviour {
	[SerializeField]
	private CellConfig config;
	[SerializeField]
	private Image bg;
	[SerializeField]
	private Image item;
	/// <summary>
	/// Setup runs on every reload, and this flag keeps the random background from being rolled
	/// again each time.
	/// </summary>
	private bool isInited;

	private void Init(Cell cell) {

		isInited = true;
		
		bg.sprite = cell.isEven ? config.boardRounded[Random.Range(0, config.boardRounded.Length)] : config.boardCurved[Random.Range(0, config.boardCurved.Length)];
	}

	public void Setup(Cell cell, UnityEngine.Events.UnityAction selectedAction) {

		if (!isInited) {
			Init(cell);
		}

		item.gameObject.SetActive(true);
		
		switch (cell.state) {
			case Cell.State.Empty:
			case Cell.State.Letter:
				item.gameObject.SetActive(false);
				break;
			case Cell.State.Corner:
				item.sprite = config.corner;
				break;
			case Cell.State.Obstacle:
				item.sprite = config.obstacles[ModelHelper.model.GetObstacleTypeByCell(cell)];
				break;
			case Cell.State.Star:
				item.sprite = config.star;
				break;
		}
		// Central cells keep their existing colour and are never tinted.
		if(!cell.isCentral) bg.color = cell.isHighlighted ? config.highlighted : Color.white;
	}

	
}
