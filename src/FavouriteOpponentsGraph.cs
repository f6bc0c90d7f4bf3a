/*
 * Draws a bar graph of favourite opponents. OnEnable copies the favourites from OpponentsManager
 * and rebuilds the graph. ReloadData removes the old bars, sorts the opponents by games played,
 * records the largest count, creates one cell per opponent, widens the content to fit them, and
 * labels the axis. ShowStats opens or closes a stats panel for the tapped opponent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Parse;

public class FavouriteOpponentsGraph : MonoBehaviour
{
    /// <summary>
    /// Static and reset on each reload; it is computed before any cell is created, so it already
    /// holds the new maximum when each GraphCell.Init runs.
    /// </summary>
    public static int maxGamesPlayed = 0;

    [SerializeField]
    RectTransform content;

    [SerializeField]
    Text[] values;

    [SerializeField]
    List<Player> favouriteOpponents;

    [SerializeField]
    Object cellPrefab;

    [SerializeField]
    FavouriteOpponentsGraphStats panelStats;

    /// <summary>
    /// Set in Awake; if several instances exist, the last one to wake is the one stored.
    /// </summary>
    public static FavouriteOpponentsGraph instance;

    /// <summary>
    /// ObjectId of the opponent whose stats are open; it is cleared when the same opponent is
    /// tapped again.
    /// </summary>
    string lastStatsSender;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        favouriteOpponents = new List<Player>(OpponentsManager.Instance.GetFavoriteOpponents());

        ReloadData();
    }

    void ReloadData()
    {
        GraphCell[] tempList = content.GetComponentsInChildren<GraphCell>();

        // Destroys the parent of each GraphCell, so the prefab's root holds the cell in a child.
        // Destroy takes effect at the end of the frame.
        foreach(GraphCell g in tempList)
            Destroy(g.transform.parent.gameObject);

        // Sorts in descending order of won plus lost; for example, opponents with 5 and 3 games
        // end up as 5 then 3.
        favouriteOpponents.Sort(delegate(Player x, Player y)
            {
                Opponent opX = OpponentsManager.Instance.GetOpponentByPlayer(x);
                Opponent opY = OpponentsManager.Instance.GetOpponentByPlayer(y);
                if(opX.wonCount + opX.lostCount == opY.wonCount + opY.lostCount)
                    return 0;
                else if(opX.wonCount + opX.lostCount < opY.wonCount + opY.lostCount)
                    return 1;

                return -1;
            }
        );

        maxGamesPlayed = 0;
        foreach (Player player in favouriteOpponents)
        {
            Opponent op = OpponentsManager.Instance.GetOpponentByPlayer(player);
            if (op.wonCount + op.lostCount > maxGamesPlayed)
                maxGamesPlayed = op.wonCount + op.lostCount;
        }

        foreach (Player player in favouriteOpponents)
        {
            GameObject go = Instantiate(cellPrefab, content.transform) as GameObject;
            go.transform.localScale = Vector3.one;

            go.GetComponentInChildren<GraphCell>().Init(player);
        }

        GridLayoutGroup cg = content.GetComponent<GridLayoutGroup>();
        // Width equals one cell plus spacing per opponent; for example, a cellSize.x of 100, a
        // spacing of 20 and 4 opponents give 480.
        content.sizeDelta = new Vector2((cg.cellSize.x + cg.spacing.x) * favouriteOpponents.Count, content.sizeDelta.y);

        values[0].text = maxGamesPlayed.ToString();
        // Integer division: a maximum of 7 labels the midpoint as 3.
        values[1].text = (maxGamesPlayed/2).ToString();
    }

    public void ShowStats(Player sender, Image bg, int wonCount, int loseCount)
    {
        // Posted first, so previously dimmed cells reset before a new background is dimmed.
        NotificationCenter.DefaultCenter().PostNotification("UnhighlightGraphCell");

        // Tapping the same opponent while its panel is open closes the panel.
        if (panelStats.gameObject.activeInHierarchy && lastStatsSender == sender.ObjectId)
        {
            panelStats.gameObject.SetActive(false);
            lastStatsSender = string.Empty;
        }
        else
        {
            panelStats.gameObject.SetActive(true);
            lastStatsSender = sender.ObjectId;
            panelStats.SetData(wonCount, loseCount);
            // Sets the alpha to 0.7 instantly (duration 0), ignoring the time scale.
            bg.CrossFadeAlpha(0.7f, 0f, true);
        }
    }
}
