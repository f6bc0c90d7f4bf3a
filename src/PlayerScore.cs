/*
 * Every frame, copies the selected game's score for player 1 or 2 into this Text, and optionally
 * that player's star tally into a second Text; any playerNumber other than 1 shows player 2.
 */
using UnityEngine.UI;

    public class PlayerScore : UnityEngine.MonoBehaviour
    {
	    private Text score;
	    
	    public Text stars;
	    
	    [UnityEngine.SerializeField]
	    private int playerNumber = 1;
	    private void Awake()
	    {
		    score =  GetComponent<Text>();
	    }

	    private void Update()
	    {
		    score.text = (playerNumber == 1 ? GamesManager.Instance.GetSelectedGame().Score1 : GamesManager.Instance.GetSelectedGame().Score2).ToString();
		    if (stars != null)
		    {
			    stars.text = (playerNumber == 1 ? GameSessionManagerTest.stars1 : GameSessionManagerTest.stars2).ToString();
		    }
	    }
    }
