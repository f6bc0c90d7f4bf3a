/*
 * Stores Facebook friends in two lists, non-app and app users, built from dictionaries with name,
 * id and a nested picture.data.url entry. Friends can be fetched with a case-insensitive substring
 * filter and sorted by name, and the first index for a starting letter can be looked up.
 * AddFriendsTest fills the non-app list with random names.
 */
using UnityEngine;
using System.Collections.Generic;
using Parse;

[System.Serializable]
public class FbFriend
{
    public string id;
    public string objectId;
    public string name;
    public string photoUrl;
    public Sprite photo;

    public bool isAppUser;

    public bool isSelected = true;
}

public class FbFriendManager : Singleton<FbFriendManager>
{
    List<FbFriend> fbfriends = new List<FbFriend>();
    List<FbFriend> fbAppFriends = new List<FbFriend>();

    public void AddFriend(object item)
    {
        AddFBFriend(item, false);
    }

    public void AddAppFriend(object item)
    {
        AddFBFriend(item, true);
    }

    private void AddFBFriend(object item, bool isAppFriend)
    {
        // Expects a Dictionary<string, object> with "name" and "id"; a missing key throws, and so
        // does a non-dictionary item.
        Dictionary<string, object> dictionary = item as Dictionary<string, object>;

        FbFriend friend = new FbFriend();
        friend.name = dictionary["name"].ToString();
        friend.id   = dictionary["id"].ToString();

        // The photo path is optional: any failure in the nested lookup is logged and leaves
        // photoUrl null.
        try
        {
            friend.photoUrl = (((dictionary["picture"] as Dictionary<string, object>)["data"] as Dictionary<string, object>)["url"]).ToString();
        }
        catch
        {
            Debug.LogError("Not found photo url for " + friend.name);
        }

        friend.isAppUser = isAppFriend;

        if (!isAppFriend)
            fbfriends.Add(friend);
        else
            fbAppFriends.Add(friend);
    }

    // Fiter and sort FB friends alphabetically
    public List<FbFriend> GetFbFriendsWithFilter(string filter)
    {
        return GetFriendsWithFilter(filter, fbfriends);
    }

    public List<FbFriend> GetAppFbFriendsWithFilter(string filter)
    {
        return GetFriendsWithFilter(filter, fbAppFriends);
    }

    private List<FbFriend> GetFriendsWithFilter(string inFilter, List<FbFriend> listOfFriends)
    {
        List<FbFriend> tempList = new List<FbFriend>();

        // An empty filter returns the stored list itself, so the sort below reorders it in place
        // and callers receive the live list.
        if (inFilter != string.Empty)
        {
            foreach (FbFriend item in listOfFriends)
            {
                // The match is a case-insensitive substring: for example, "an" matches "Dana".
                if (item.name.ToLower().Contains(inFilter.ToLower()))
                    tempList.Add(item);
            }
        }
        else
            tempList = listOfFriends;

        tempList.Sort(delegate (FbFriend x, FbFriend y)
        {
            return x.name.CompareTo(y.name);
        });

        return tempList;
    }

    /// <summary>
    /// Compares the first character exactly, so the case must match; it returns -1 when no name
    /// starts with firstLetter.
    /// </summary>
    public int GetFriendIndex(string firstLetter, List<FbFriend> friendsList)
    {
        for (int i = 0; i < friendsList.Count; i++)
        {
            if (friendsList[i].name[0].ToString() == firstLetter)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Counts only non-app friends.
    /// </summary>
    public int GetFriendsCount()
    {
        return fbfriends.Count;
    }

    public void ClearFriends()
    {
        fbfriends.Clear();
    }

    public void ClearAppFriends()
    {
        fbAppFriends.Clear();
    }

    /// <summary>
    /// Adds 20 friends with five-letter names; Random.Range with ints excludes the maximum, so the
    /// letters run from A to X. The id is taken from the object's hash code.
    /// </summary>
    public void AddFriendsTest()
    {
        for (int i = 0; i < 20; i++)
        {
            FbFriend testFriend = new FbFriend();
            testFriend.id = testFriend.GetHashCode().ToString();
            // name starts null, and string concatenation treats null as empty.
            testFriend.name += (char)('A' + Random.Range(0, 24));
            testFriend.name += (char)('A' + Random.Range(0, 24));
            testFriend.name += (char)('A' + Random.Range(0, 24));
            testFriend.name += (char)('A' + Random.Range(0, 24));
            testFriend.name += (char)('A' + Random.Range(0, 24));

            fbfriends.Add(testFriend);
        }
    }
}
