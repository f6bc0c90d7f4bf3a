/*
 * Writes the current player's code into a text field once at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerCode : MonoBehaviour
{
	[SerializeField]
	private Text text;

	private void Start()
	{
		text.text = Player.GetCurrentPlayer().Code;
	}
}
