/*
 * While enabled, writes the current player's potion count plus a suffix every second. The loop
 * starts in OnEnable and stops in OnDisable, so re-enabling restarts it without a second copy.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PlayerPotions : MonoBehaviour
{
	public Text potions;

	[SerializeField] private string additionalText;

	private void OnEnable()
	{
		StartCoroutine(ShowPotions());
	}

	private IEnumerator ShowPotions()
	{
		while (true)
        {
			potions.text = Player.GetCurrentPlayer().Potions.ToString() + additionalText;

			yield return new WaitForSeconds(1);
		}
	}

	public void OnPotionPressed()
	{
		ModalWindowManager.instance.ShowShop();
	}

	private void OnDisable()
	{
		StopAllCoroutines();
	}
}
