/*
 * One letter tile, on the rack or on the board: it holds its letter text and paints itself from a
 * player's colour config. When a turn is applied, tiles whose slot position is among this turn's
 * new letters record the current game player as owner in the model and take that player's colours.
 */
using UnityEngine;
using UnityEngine.UI;


public class LetterButton : MonoBehaviour
{
    [SerializeField]
    private Text textLetter;
    [SerializeField] private Image bg;
    [SerializeField] private Image bg2;
    [SerializeField] private Outline outline;
    /// <summary>
    /// Keeps the palette text colour so SetNormalState can restore it after SetDragState turns the
    /// text white.
    /// </summary>
    private Color textcolor;
    private PlayerColorConfig playerConfig;
    [SerializeField]
    private Animator sparkle;
    [SerializeField]
    private Animator smoke;

    void Awake()
    {
        // New tiles start in the local player's colours: 1 for the first player, otherwise 2.
        SetColorByIndex(GameSessionManager.IsFirstPlayer() ? 1 : 2);
    }
    public void SetLetter(string value)
    {
        textLetter.text = value;
    }

    public string GetLetter()
    {
        return textLetter.text;
    }

    public void SetupColor()
    {
        SetColorByIndex(GameSessionManager.GetGamePlayerIndex());
    }

    public void SetColorByIndex(int index)
    {
        playerConfig = GameSessionManager.GetPlayerColorConfig(index);
        bg2.sprite = playerConfig.tile;
        bg.sprite = playerConfig.dull;
        outline.effectColor = playerConfig.outline;
        textLetter.color = playerConfig.text;
        textcolor = playerConfig.text;
    }
    
    void TurnWasApplied()
    {
        // Needs a Slot among its parents; that slot's position is checked against the board
        // indexes played this turn.
        int position = GetComponentInParent<Slot>().position;
	    if (GameSettings.currentTurnNewLetters.Contains(position))
	    {
		    ModelHelper.model.cells[position].playerindex = GameSessionManager.GetGamePlayerIndex();
		    SetColorByIndex(GameSessionManager.GetGamePlayerIndex());
	    }
    }

	void OnEnable()
	{
		EventManager.TurnWasApplied += TurnWasApplied;
	}
	
	void OnDisable(){
		EventManager.TurnWasApplied -= TurnWasApplied;
	}

	public void SetDragState()
    {
       // Fades the tile sprite out over half a second, ignoring time scale; SetNormalState fades
       // it back in.
       bg2.CrossFadeAlpha(0, 0.5f, true);
       textLetter.color = Color.white;
    }

    public void SetNormalState()
    {
       bg2.CrossFadeAlpha(1, 0.5f, true);
       textLetter.color = textcolor;
    }

    public void PlaySparkleEffect()
    {
        sparkle.SetTrigger("ShowSparkle");
        NotificationCenter.DefaultCenter().PostNotification("Letter_Locked");
    }

    public void PlaySmokeEffect()
    {
        smoke.SetTrigger("ShowSmoke");
        NotificationCenter.DefaultCenter().PostNotification("Smoke_1");
    }

    void SetColorByIndexWithDelay()
    {
	    SetColorByIndex(GameSessionManager.GetGamePlayerIndex());
    }
}
