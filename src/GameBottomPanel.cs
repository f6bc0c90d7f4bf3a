/*
 * Drives the bottom action bar of a game screen. Three states decide whether the Play/Cancel pair,
 * the Skip/Shuffle pair or the waiting panel is visible. Button handlers post named notifications
 * for other components to act on. ChangeState is called directly by the handlers and also through
 * EventManager.BottomPanelWasChanged while the panel is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameBottomPanel: MonoBehaviour
{
  [SerializeField]
  private GameObject playBt;    
  [SerializeField]
  private GameObject cancelBt;
  [SerializeField]
  private GameObject skipBt;    
  [SerializeField]
  private GameObject shuffleBt;
  [SerializeField]
  private GameObject chatBt;

  [SerializeField] private GameObject waiting;


  void Awake()
  {
    // In pass-and-play the chat button stays visible but cannot be pressed.
    if (GameSessionManager.IsPassAndPlayMode())
    {
     chatBt.GetComponentInChildren<Button>().interactable = false;
    }
  }
  void OnEnable()
  {
    // The subscription exists only while enabled, so a hidden panel ignores state changes.
    EventManager.BottomPanelWasChanged += ChangeState;
  }

  void OnDisable()
  {
    EventManager.BottomPanelWasChanged -= ChangeState;
  }

  public void OnCancelPressed()
  {
	  NotificationCenter.DefaultCenter().PostNotification("CancelTurn");
    ChangeState(GameBottomPanelState.SkipShuffle);
  }
  
  public void OnPlayPressed()
  {
	  // If the placed letters fail the check, the attempt is reported as failed and handled like
	  // Cancel: letters go back and Skip/Shuffle returns.
	  if (ConfirmLetters.ShouldConfirmNewLetters())
	  {
		  GamesManager.Instance.GetSelectedGame().WillTryConfirm();
		  StartCoroutine(TurnAnimator.instance.ConfirmTurnAction());
	  }
	  else
	  {
		  GamesManager.Instance.GetSelectedGame().DidFailConfirm();
		  OnCancelPressed();
	  }
  }
  
  public void OnSkipPressed()
  {
    ChangeState(GameBottomPanelState.None);
    // The true payload tells the SaveTurn observer that this turn is a skip.
    NotificationCenter.DefaultCenter().PostNotification(this, "SaveTurn", true);
  }

  public void OnShufflePressed()
  {
	  NotificationCenter.DefaultCenter().PostNotification("ShuffleLetters");
  }

  public void ChangeState(GameBottomPanelState state)
  {
	  switch (state)
	  {
		  // None is the waiting view: both button pairs are hidden and only the waiting panel
		  // shows.
		  case GameBottomPanelState.None: 
			  SetupPlayCancelButtons(false);
			  SetupSkipShuffleButtons(false);
			  SetupWaitingPanel(true);
			  break;
		  case GameBottomPanelState.SkipShuffle: 
			  SetupPlayCancelButtons(false);
			  SetupSkipShuffleButtons(true);
			  SetupWaitingPanel(false);
			  break;
		  case GameBottomPanelState.PlayCancel: 
			  SetupPlayCancelButtons(true);
			  SetupSkipShuffleButtons(false);
			  SetupWaitingPanel(false);
			  break;
	  }
  }

  private void SetupPlayCancelButtons(bool isActive)
  {
	  playBt.SetActive(isActive);
	  cancelBt.SetActive(isActive);
  }

  private void SetupSkipShuffleButtons(bool isActive)
  {
	  skipBt.SetActive(isActive);
	  shuffleBt.SetActive(isActive);
  }
  
  private void SetupWaitingPanel(bool isActive)
  {
    waiting.SetActive(isActive);
  }
  
}
