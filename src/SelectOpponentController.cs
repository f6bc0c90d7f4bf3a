/*
 * Button handlers that raise OpponentSelected, passing null for a random opponent or the current
 * player's own id for pass and play.
 */
using Parse;
using UnityEngine;

public class SelectOpponentController : MonoBehaviour
{
    #region Methods

    public void RandomOpponent()
    {
        EventManager.OpponentSelected(null);
    }

    public void PassAndPlay()
    {
        ModalWindowManager.instance.ShowSpinner();
        
        EventManager.OpponentSelected(Player.GetCurrentPlayer().ObjectId);
    }

    #endregion
}
