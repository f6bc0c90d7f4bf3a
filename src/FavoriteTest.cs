/*
 * Toggles the favorite mark on the current game session's opponent in OpponentsManager.
 */
using UnityEngine;

public class FavoriteTest : MonoBehaviour
{
    public void AddFavorite()
    {
        bool isFavorite = OpponentsManager.Instance.IsFavoriteOpponent(GameSessionManager.GetOpponentID());
        OpponentsManager.Instance.SetFavoriteOpponent(GameSessionManager.GetOpponentID(), !isFavorite);
    }
}
