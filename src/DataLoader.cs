/*
 * Waits until every DataType category has been reported loaded through EventManager.DataLoaded,
 * and then loads scene "2". Awake marks each category as not loaded, OnEnable subscribes, and each
 * event flips one flag and re-checks the whole set. The static shouldLogin flag lets the scene
 * switch happen only once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class DataLoader : MonoBehaviour
{
    /// <summary>
    /// Static, so once a full load clears it, it stays false for the rest of the run unless
    /// something sets it back, and later complete loads no longer switch scenes.
    /// </summary>
    public static bool shouldLogin = true;

    Dictionary<DataType, bool> dict = new Dictionary<DataType, bool>();

    public enum DataType
    {
        Bet, Purchase, LeagueType, Rank, League, Configuration
    }

    /// <summary>
    /// Seeds every enum value as false; Awake runs before OnEnable on the same component, so the
    /// dictionary is filled before any event can arrive.
    /// </summary>
    void Awake()
    {
        foreach (DataType type in System.Enum.GetValues(typeof(DataType)))
            dict.Add(type, false);
    }

    void OnEnable()
    {
        EventManager.DataLoaded += OnDataLoaded;
    }

    void OnDisable()
    {
        EventManager.DataLoaded -= OnDataLoaded;
    }

    void OnDataLoaded(DataType datatype)
    {
        Debug.Log("==============================================");
        // A repeated event for the same type sets true again, so duplicates change nothing.
        dict[datatype] = true;

        bool isAllLoaded = true;
        foreach (var entry in dict)
        {
            if (!entry.Value)
            {
                Debug.Log("Not Loaded: " + entry.Key.ToString());
                isAllLoaded = false;
            }
        }

        if (isAllLoaded && shouldLogin)
        {
            shouldLogin = false;
            SceneLoader.SLoadScene("2");
        }

        Debug.Log("==============================================");
    }
}
