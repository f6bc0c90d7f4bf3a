/*
 * Sets its Text to one statistic of the selected game, chosen by the first true flag in the order
 * stolen, played, longest.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverData : MonoBehaviour
{
    [SerializeField]
    bool isStolen;

    [SerializeField]
    bool isPlayed;

    [SerializeField]
    bool isLongest;

    /// <summary>
    /// A value of 1 reads player 1's fields; any other value reads player 2's.
    /// </summary>
    [SerializeField]
    int playerIndex;
	
    void Awake()
    {
        GameData data = GamesManager.Instance.GetSelectedGame().Data;

        if (isStolen)
            GetComponent<Text>().text = (playerIndex == 1 ? data.lettersStolen1 : data.lettersStolen2).ToString();
        else if (isPlayed)
            GetComponent<Text>().text = (playerIndex == 1 ? data.lettersPlayed1 : data.lettersPlayed2).ToString();
        else if (isLongest)
            GetComponent<Text>().text = (playerIndex == 1 ? data.longestWord1 : data.longestWord2).ToString();
    }
}
