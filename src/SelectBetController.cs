/*
 * Lets the player pick a bet once an opponent is chosen, then starts the game. OpponentSelected,
 * subscribed through EventManager only while the object is enabled, records the opponent. If the
 * opponent is the current player it starts at once; otherwise it shows the bet table, whose rows
 * come from Bet.bets. StartGame creates the game through ParseWrapper, first sending a Facebook
 * app request when facebookFriendId is set. Once the game is created, its callback deducts the bet
 * rate, raises game loaded and notifies the opponent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Facebook.Unity;
using Parse;
using UnityEngine.Events;

public class SelectBetController : MonoBehaviour, ITableViewDataSource
{
    #region Attributes

    public static SelectBetController instance;

    [SerializeField]
    TableView tableView;
    [SerializeField]
    DefaultTableViewCell cellPrefab;
	public FBFriendCell fbfriend;
	public GameObject content;

    public string facebookFriendId;
    string selectedOpponentId;

    #endregion
 
    #region Methods

    private void OnEnable()
    {
        EventManager.OpponentSelected += OpponentSelected;
    }

    private void OnDisable()
    {
        EventManager.OpponentSelected -= OpponentSelected;
    }

    private void OpponentSelected(string objectId)
    {
        // StartGame takes the direct Parse path unless facebookFriendId is assigned again after
        // this handler runs.
        facebookFriendId = string.Empty;
        selectedOpponentId = objectId;

        // Choosing oneself skips the bet table, and StartGame(null) then plays with a fresh
        // default Bet.
        if (Player.GetCurrentPlayer().ObjectId.Equals(objectId))
        {
            StartGame(null);
        }
        else
        {
            tableView.gameObject.SetActive(true);
            tableView.ReloadData();
        }
    }

    void Start ()
	{
        instance = this;
        tableView.dataSource = this;
    }

    void StartGame(Bet bet)
    {
        // A null bet becomes a new Bet, so both the ObjectId sent to Parse and the coins deducted
        // come from that default.
        bet = bet == null ? new Bet() : bet;
        if (string.IsNullOrEmpty(facebookFriendId))
        {
            ParseWrapper.CreateNewGame(selectedOpponentId, bet.ObjectId, (arg0) => {
                Player.GetCurrentPlayer().Coins -= bet.Rate;
                EventManager.OnGameLoaded(arg0 as Game);
                // The notification is skipped when the created game has no opponent player.
                if (GameSessionManager.GetPlayer(PlayerIndex.Opponent, arg0 as Game) != null)
                    OneSignalController.SendNotificationAction("It's a Spell-Off!\n" + Player.GetCurrentPlayer().DisplayedName + " has challenged you to a Word Duel!", GameSessionManager.GetPlayer(PlayerIndex.Opponent, arg0 as Game).OneSignalId, arg0 as Game, NotificationType.Game);
            });
        }
        else
        {
            FB.AppRequest("Send your move", OGActionType.TURN, null, new List<string> { facebookFriendId }, "I just created a game for you and me on Word Wizard! Join me!", "Send your move", (IAppRequestResult result) =>
            {
                // An empty raw result from the app request is treated as not sent, and no game is
                // created.
                if (!string.IsNullOrEmpty(result.RawResult))
                {
                    ParseWrapper.CreateNewGame(selectedOpponentId, bet.ObjectId, (arg0) => {
                        Player.GetCurrentPlayer().Coins -= bet.Rate;
                        EventManager.OnGameLoaded(arg0 as Game);
                        OneSignalController.SendNotificationAction("It's a Spell-Off!\n" + Player.GetCurrentPlayer().DisplayedName + " has challenged you to a Word Duel!", GameSessionManager.GetPlayer(PlayerIndex.Opponent, arg0 as Game).OneSignalId, arg0 as Game, NotificationType.Game);
                    });
                }
            });
        }
    }

    public void HideFbFriendWithDelay(float delay)
    {
        // Invoke finds the method by its name string, so renaming HideFbFriend would stop the hide
        // without any compile error.
        Invoke("HideFbFriend", delay);
    }

    private void HideFbFriend()
    {
        fbfriend.gameObject.SetActive(false);
    }

    #endregion

    #region Delegates

    #region TableViewDataSource

    int ITableViewDataSource.GetNumberOfRowsForTableView(TableView tableView)
    {
        return Bet.bets.Count;
    }

    float ITableViewDataSource.GetHeightForRowInTableView(TableView tableView, int row)
    {
        // Every bet row gets the same height of 195 units.
        return 200 - 5;
    }

    TableViewCell ITableViewDataSource.GetCellForRowInTableView(TableView tableView, int row)
    {
        // create a new cell and populate the content by data model
        DefaultTableViewCell cell = Instantiate(cellPrefab.gameObject).GetComponent<DefaultTableViewCell>();
		Bet bet = Bet.bets[row];
		cell.text.text = "<b>"+bet.Rate+"</b><size=45>  JACKPOT:" + bet.Reward + "</size>";
		// The click closure captures this row's bet, so each cell starts the game with its own
		// rate.
		cell.cell.onClick.AddListener( ()=> {
            // Coins equal to the rate are enough, and they are only deducted later, in the
            // game-created callback.
            if (Player.GetCurrentPlayer().Coins >= bet.Rate) {
                StartGame(bet);
            }
            else
            {
                ModalWindowManager.instance.ShowInfo(PanelInfoType.Message, "You don't have enough coins", "OK", 0);
            }
		});
        return cell;
    }

    #endregion

    #endregion		
}
