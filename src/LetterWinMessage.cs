using UnityEngine;

/// <summary>
/// Tells the player that the tiles on the board would win the game.
/// </summary>
public class LetterWinMessage : MonoBehaviour
{
	public static LetterWinMessage instance;

	[SerializeField]
	private GameObject message;

	void Awake()
	{
		instance = this;
	}

	public void ShowMessage()
	{
		message.SetActive(true);
	}

	public void HideMessage()
	{
		message.SetActive(false);
	}
}
