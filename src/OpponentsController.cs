/*
 * Feeds a TableView with either the favourite or the latest opponents of the current player, taken
 * from OpponentsManager. The button that is not interactable marks the list being shown. The
 * empty-state text for that list appears only when the list has no rows. Each switch replaces
 * cachedOpponents and reloads the table, which then asks this data source for the row count,
 * heights and cells.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OpponentsController : MonoBehaviour, ITableViewDataSource
{
    [SerializeField]
    private TableView tableView;
    [SerializeField]
    private OpponentsTableViewCell cellPrefab;
    [SerializeField]
    private Button latestOpponents;
    [SerializeField]
    private Button favoriteOpponents;
    [SerializeField]
    private Text noFavouritesText;
    [SerializeField]
    private Text noLatestText;

    List<Player> cachedOpponents;

    void Start()
    {
        tableView.dataSource = this;
		// On start, only the tab whose button is already non-interactable can show its empty text.
		noLatestText.gameObject.SetActive (!latestOpponents.interactable && cachedOpponents.Count == 0);
		noFavouritesText.gameObject.SetActive (!favoriteOpponents.interactable && cachedOpponents.Count == 0);
    }

    public void ShowFavouriteOpponents()
    {
        latestOpponents.interactable = true;
        favoriteOpponents.interactable = false;

        cachedOpponents = Singleton<OpponentsManager>.Instance.GetFavoriteOpponents();
        tableView.ReloadData();

		noLatestText.gameObject.SetActive (false);
		noFavouritesText.gameObject.SetActive (cachedOpponents.Count == 0);
    }

    public void ShowLatestOpponents()
    {
        latestOpponents.interactable = false;
        favoriteOpponents.interactable = true;

        cachedOpponents = Singleton<OpponentsManager>.Instance.GetLatestOpponents();
        tableView.ReloadData();

		noFavouritesText.gameObject.SetActive (false);
		noLatestText.gameObject.SetActive (cachedOpponents.Count == 0);
    }

    int ITableViewDataSource.GetNumberOfRowsForTableView(TableView tableView)
    {
        return cachedOpponents.Count;
    }

    float ITableViewDataSource.GetHeightForRowInTableView(TableView tableView, int row) 
    {
        // Every row has the same fixed height of 238.
        return 238f;
    }

    TableViewCell ITableViewDataSource.GetCellForRowInTableView(TableView tableView, int row)
    {
        // Reuses a pooled cell with the prefab's reuse identifier, and instantiates a new copy of
        // the prefab only when none is free.
        OpponentsTableViewCell cell = tableView.GetReusableCell(cellPrefab.reuseIdentifier) as OpponentsTableViewCell;

        if (cell == null)
        {
            cell = Instantiate(cellPrefab.gameObject).GetComponent<OpponentsTableViewCell>();
        }
        cell.Init(cachedOpponents[row]);
        return cell;
    }
}
