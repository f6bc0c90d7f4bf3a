/*
 * Reads the saved gift count from PlayerPrefs, or zero when none is stored.
 */
using UnityEngine;

public static class Gifts
{
	public static int GetGiftsCount()
	{
		return PlayerPrefs.GetInt("Gifts", 0);
	}
}
