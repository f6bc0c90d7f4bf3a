/*
 * Colours a UI Image and/or Text on Awake from one player's palette: images get the outline
 * colour, and text gets the text or outline colour.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectColor : MonoBehaviour
{
    [HideInInspector]
    public Text text;

    [HideInInspector]
    public Image image;

    [SerializeField] private bool useDarkText;

    private PlayerColorConfig config;
    
    //here playerIndex - определяет с каким цветом будет установлен объект
    [SerializeField]
    private int playerIndex = 1;

    private void Awake()
    {
        image = GetComponent<Image>();
        text = GetComponent<Text>();
        // A serialized index of 0 stands for the local player; any other value selects that
        // player's palette directly.
        if (playerIndex == 0) {
           playerIndex = GameSessionManager.GetPlayerIndex();
        }
        config = GameSessionManager.GetPlayerColorConfig(playerIndex);
        SetImageColor(playerIndex);
	    if (text != null)
	    {
		    // useDarkText picks the palette's text colour; otherwise text uses the outline colour,
		    // the same one images get.
		    if (useDarkText)
		    {
			    text.color = config.text;
		    }
		    else
		    {
			    text.color = config.outline;
		    }
	    }
    }

    public void SetImageColor(int index)
    {
	    if (image != null)
	    {
		    image.color = GameSessionManager.GetPlayerColorConfig(index).outline;
	    }
    }
}
