/*
 * Hides itself in pass-and-play mode; otherwise, it shows the selected game's bet reward in its
 * child Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameBet : MonoBehaviour
{
	void Awake ()
    {
        if (GameSessionManager.IsPassAndPlayMode())
            gameObject.SetActive(false);
        else
            GetComponentInChildren<Text>().text = Bet.GetBetById(GamesManager.Instance.GetSelectedGame().BetId).Reward.ToString();
	}
}
