/*
 * Serves as the TableView data source for the Facebook friends list. ReloadData merges the
 * filtered non-app and app friends, sorts them by name, hands them to SearchFriendManager for the
 * letter index, and then reloads the table. A row is taller when its name starts a new initial
 * letter.
 */
using Parse;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FBFriendsController : MonoBehaviour, ITableViewDataSource
{
    [SerializeField]
    TableView tableView;

    [SerializeField]
    FBFriendCell cellPrefab;

    [HideInInspector]
    public List<FbFriend> fbFriends;

    [SerializeField]
    Transform parent;

    [SerializeField]
    Activator selectBetActivator;
    [SerializeField]
    Activator fbFriendsActivator;

    void Start()
    {
        tableView.dataSource = this;
        ReloadData(string.Empty);
    }

    public void ReloadData(string filter)
    {
        // Copied into a new list, because an empty filter returns the manager's own list, and
        // AddRange would otherwise append app friends to it.
        fbFriends = new List<FbFriend>(FbFriendManager.Instance.GetFbFriendsWithFilter(filter));

        fbFriends.AddRange(new List<FbFriend>(FbFriendManager.Instance.GetAppFbFriendsWithFilter(filter)));

        // Each source list comes back sorted, but their concatenation is not, so the merged list
        // is sorted again.
        fbFriends.Sort(delegate (FbFriend x, FbFriend y)
        {
            return x.name.CompareTo(y.name);
        });

        SearchFriendManager.instance.SetupLetters(fbFriends);
        tableView.ReloadData();
    }

    public RectTransform GetRectOfCellWithIndex(int index)
    {
        // Indexes the cell components currently under parent in hierarchy order, which need not
        // match the table row number.
        return parent.GetComponentsInChildren<FBFriendCell>()[index].gameObject.GetComponent<RectTransform>();
    }

    int ITableViewDataSource.GetNumberOfRowsForTableView(TableView tableView)
    {
        return fbFriends.Count;
    }

    float ITableViewDataSource.GetHeightForRowInTableView(TableView tableView, int row)
    {
        // Example: for "Ann", "Bob", "Bill", the heights are 260 (first row), 260 (B differs from
        // A) and 194 (same B).
        return row == 0 || (row > 0 && char.ToUpper(fbFriends[row].name[0]) != char.ToUpper(fbFriends[row-1].name[0])) ? 260f : 194f;
    }

    TableViewCell ITableViewDataSource.GetCellForRowInTableView(TableView tableView, int row)
    {
        // Reuses a pooled cell when the table has one; otherwise it instantiates the prefab.
        FBFriendCell cell = tableView.GetReusableCell(cellPrefab.reuseIdentifier) as FBFriendCell;

        if (cell == null)
        {
            cell = Instantiate(cellPrefab.gameObject).GetComponent<FBFriendCell>();
        }

        cell.Init(fbFriends[row], selectBetActivator, fbFriendsActivator);

        return cell;
    }
}
