// Stand-in for the TableView UI library: lays out one cell per data-source row under the table view.
using System.Collections.Generic;
using UnityEngine;

public interface ITableViewDataSource
{
	int GetNumberOfRowsForTableView(TableView tableView);
	float GetHeightForRowInTableView(TableView tableView, int row);
	TableViewCell GetCellForRowInTableView(TableView tableView, int row);
}

public class TableViewCell : MonoBehaviour
{
	public virtual string reuseIdentifier => GetType().Name;
}

public class TableView : MonoBehaviour
{
	ITableViewDataSource source;
	bool requiresReload;
	readonly List<TableViewCell> cells = new List<TableViewCell>();

	// A new data source is laid out on the next update.
	public ITableViewDataSource dataSource
	{
		get { return source; }
		set
		{
			source = value;
			requiresReload = true;
		}
	}

	void Update()
	{
		if (requiresReload)
			ReloadData();
	}

	// Old cells are detached at once (so they no longer count as children) and destroyed.
	public void ReloadData()
	{
		requiresReload = false;
		foreach (TableViewCell cell in cells)
		{
			if (cell)
			{
				cell.transform.SetParent(null, false);
				Destroy(cell.gameObject);
			}
		}
		cells.Clear();
		if (dataSource == null) return;
		float y = 0;
		for (int row = 0, rows = dataSource.GetNumberOfRowsForTableView(this); row < rows; row++)
		{
			float height = dataSource.GetHeightForRowInTableView(this, row);
			TableViewCell cell = dataSource.GetCellForRowInTableView(this, row);
			cell.transform.SetParent(transform, false);
			RectTransform rect = cell.GetComponent<RectTransform>();
			rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
			rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, -y);
			y += height;
			cells.Add(cell);
		}
	}

	// Cells are not pooled, so none is ever free for reuse.
	public TableViewCell GetReusableCell(string reuseIdentifier) => null;
}
