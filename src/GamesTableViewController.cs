/*
 * Rebuilds a scrolling list of game cells from GamesManager's games. On start it clears the
 * selected game and builds the list, and while enabled it rebuilds again on each GamesListUpdated
 * event. Each rebuild destroys the existing cells and sorts the games into three groups: same
 * player on both sides, local player's turn, and other player's turn. It then creates one cell per
 * game, flagging the first cell of each group. Finally it sets the content height from the group
 * sizes plus the optional suggestion and league panels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GamesTableViewController : MonoBehaviour
{
    [SerializeField]
    UnityEngine.Object gameCell;
    [SerializeField]
    GameObject content;
    [SerializeField]
    GameObject suggestion;
    [SerializeField]
    GameObject league;
    private List<Game> yourTurnGames = new List<Game>();
    private List<Game> theirTurnGames = new List<Game>();
    private List<Game> passAndPlayGames = new List<Game>();

    /// <summary>
    /// The handler is attached only while the component is enabled, so updates that arrive while it
    /// is disabled are missed until the next Start or event.
    /// </summary>
    private void OnEnable()
    {
        EventManager.GamesListUpdated += GamesListUpdated;
    }

    private void OnDisable()
    {
        EventManager.GamesListUpdated -= GamesListUpdated;
    }

    private void Start()
    {
        Singleton<GamesManager>.Instance.SetSelectGame(null);
        ReloadData();
    }

    private void GamesListUpdated(List<Game> games)
    {
        ReloadData();
    }
    void ReloadData()
    {
        foreach (GameTableViewCell cell in content.GetComponentsInChildren<GameTableViewCell>())
        {
            Destroy(cell.gameObject);
        }
        
        List<Game> games = GamesManager.GetGames();
        yourTurnGames = new List<Game>();
        theirTurnGames = new List<Game>();
        passAndPlayGames = new List<Game>();

        foreach (Game game in games)
        {
            // The equal-players check comes before the turn check, so a pass-and-play game never
            // lands in either turn group.
            if (game.Player1.Equals(game.Player2))
            {
                passAndPlayGames.Add(game);                
            }
            else if (game.IsLocalTurn())
            {
                yourTurnGames.Add(game);
            }
            else
            {
                theirTurnGames.Add(game);
            }
        }
        float contentSize = 0.0f;

        for (int i = 0; i < yourTurnGames.Count; i++)
        {
            GameTableViewCell cell = ((GameObject)Instantiate(gameCell, Vector3.zero, Quaternion.identity, content.transform)).GetComponentInChildren<GameTableViewCell>();
            // The second argument is true only for the first cell of each group.
            cell.Init(yourTurnGames[i], i==0);
        }
        if (yourTurnGames.Count > 0)
        {
            // The first cell of a group counts 260 and each further cell counts 194; for example,
            // three games give 2*194+260 = 648, and an empty group adds nothing.
            contentSize += (yourTurnGames.Count - 1) * 194 + 260;
        }

        for (int i = 0; i < theirTurnGames.Count; i++)
        {
            GameTableViewCell cell = ((GameObject)Instantiate(gameCell, Vector3.zero, Quaternion.identity, content.transform)).GetComponentInChildren<GameTableViewCell>();
            cell.Init(theirTurnGames[i], i == 0);
        }
        if (theirTurnGames.Count > 0)
        {
            contentSize += (theirTurnGames.Count - 1) * 194 + 260;
        }

        for (int i = 0; i < passAndPlayGames.Count; i++)
        {
            GameTableViewCell cell = ((GameObject)Instantiate(gameCell, Vector3.zero, Quaternion.identity, content.transform)).GetComponentInChildren<GameTableViewCell>();
            cell.Init(passAndPlayGames[i], i == 0);
        }
        if (passAndPlayGames.Count > 0)
        {
            contentSize += (passAndPlayGames.Count - 1) * 194 + 260;
        }

        // An active suggestion panel adds 260 and an active league panel adds 194, the same
        // heights as a group's first cell and a following cell.
        contentSize += (suggestion.activeInHierarchy? 260:0) + (league.activeInHierarchy? 194:0);
        // GetComponentInChildren checks content itself before its children, so this picks
        // content's own RectTransform when it has one.
        RectTransform rTransform = content.GetComponentInChildren<RectTransform>();
        // Only the height changes; the current width is kept.
        rTransform.sizeDelta = new Vector2(rTransform.sizeDelta.x, contentSize);
    }
}
