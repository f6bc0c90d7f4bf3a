/*
 * From Start, writes the gift count into a text field every five seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerGifts : MonoBehaviour {

	[SerializeField] private Text gifts;

	IEnumerator Start()
	{
		while (true)
		{
			gifts.text = Gifts.GetGiftsCount().ToString();
			yield return new WaitForSeconds (5);
		}
	}
}
