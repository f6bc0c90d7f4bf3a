/*
 * Connects the board Grid view to a Model: it creates the 9x9 model, serves as the grid's data
 * source and redraws after highlight notifications. Dropped letters are written to the model
 * without a redraw here.
 */
using UnityEngine;

public class GameGridController : MonoBehaviour, IGridDataSource
{
	[SerializeField]
	private Grid grid;
	private Model model;

	void Awake()
	{
		NotificationCenter.DefaultCenter().AddObserver(this, "ReloadData");
		NotificationCenter.DefaultCenter().AddObserver(this, "CreateModel");
		NotificationCenter.DefaultCenter().AddObserver(this, "HighLightCellInPosition");
		EventManager.LetterWasDropped += SetLetterInPosition;
        model = new Model();
		CreateModel();
    }

	void Start()
	{
	    ReloadData();
	}

	void CreateModel() {
		model.CreateModel(9);
		grid.SetDataSource(this);
		ReloadData();
	}

	void ReloadData() {
		grid.ReloadData();
	}

	void HighLightCellInPosition(Notification notification) {
		model.HighlightCellInPosition((int)notification.data);
		ReloadData();
	}

	void SetLetterInPosition(int number, string text) {
	    model.SetLetterInPosition(text, number);
	}

	public Grid GetGrid()
	{
		return grid;
	}

	/// <summary>
	/// Each grid cell learns its board index, used by drag raycasts, and gets the matching model
	/// cell.
	/// </summary>
	void IGridDataSource.SetupCell(GameObject cellGO, int index)
	{
		cellGO.GetComponent<Slot>().position = index;
		cellGO.GetComponent<BoardCell>().Setup(model.cells[index], () => { });
	}
}
