/*
 * From Start, rewrites the current player's coin count every second, and opens the shop when the
 * coins are pressed.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlayerCoins : MonoBehaviour
{
	public Text coins;

	private IEnumerator Start()
	{
		while (true)
        {
			coins.text = Player.GetCurrentPlayer().Coins.ToString();
			yield return new WaitForSeconds(1);
		}
	}

	public void OnCoinsPressed()
	{
		ModalWindowManager.instance.ShowShop();
	}
}
