/*
 * Holds the board's cell objects in index order and has a data source fill each one on reload; it
 * can also hide placed tiles by disabling their graphics without removing them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Grid : MonoBehaviour
{
	private IGridDataSource dataSource;
	public List<GameObject> cells;
	
	public void SetDataSource(IGridDataSource value)
	{
		dataSource = value;
	}
	
	public void ReloadData()
	{
		for(int i=0; i<cells.Count;i++)
		{
			// The list index is passed as the cell's board position, so the list order must match
			// the model's cell order.
			dataSource.SetupCell(cells[i], i);
		}
	}

	public void HideLetters()
	{
		LetterButton[] letterButtons = GetComponentsInChildren<LetterButton>();
		foreach (LetterButton lb in letterButtons)
		{
			Graphic[] graphics = lb.gameObject.GetComponentsInChildren<Graphic>();
			foreach (Graphic gr in graphics)
			{
				gr.enabled = false;
			}
		}
	}
}
