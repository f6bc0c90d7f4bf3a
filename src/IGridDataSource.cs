/*
 * Fills a grid cell's GameObject with the data for the cell's index.
 */
using UnityEngine;

public interface IGridDataSource
{
	void SetupCell(GameObject cellGO, int index);
}
