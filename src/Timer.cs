/*
 * Counts down the time left in a remote game and ends the game when it runs out. Pass-and-play
 * games, and games without a second player, show zeros. For a game without a second player, a
 * once-per-second check starts the countdown when an opponent appears.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;


    public class Timer : MonoBehaviour
    {
	    public Text timer;
	    private Game game;
	    private bool isTimerEnded;

	    private void Start()
	    {
		    game = GamesManager.Instance.GetSelectedGame();
		    if (GameSessionManager.IsPassAndPlayMode() || game.Player2 == null)
		    {
			    isTimerEnded = true;
			    if (!GameSessionManager.IsPassAndPlayMode())
			    {
				    InvokeRepeating("CheckPlayer2", 1, 1);
			    }
		    }
	    }
	    private void Update()
	    {
		    if (!isTimerEnded)
		    {
			    timer.text = ShowTime();
		    }
		    else
		    {
			    timer.text = "00:00:00";
		    }
	    }

	    private string ShowTime()
	    {
		    String subTime = game.TimeLeft().ToString();
		    // A leading '-' marks time that has run out; the flag is set before the event so the
		    // game is completed only once.
		    if (subTime[0] == '-')
		    {
			    isTimerEnded = true;
			    EventManager.OnGameCompleted(GamesManager.Instance.GetSelectedGame());
		    }

		    // Drops everything after the first '.', so "01:02:03.4567" is shown as "01:02:03".
		    return subTime.Split('.')[0];
	    }
	    private void CheckPlayer2()
	    {
		    if (game.Player2 != null)
		    {
			    isTimerEnded = false;
			    // Stops the repeating check once the opponent exists.
			    CancelInvoke();
			    
		    }
	    }
	    
    }
