/*
 * Loads the player colour configs from the PlayerColorConfigs resource on the first call and
 * returns the kept array after that.
 */
using UnityEngine;

public static class Locator
{
	private static PlayerColorConfig[] playerColorConfigs;

	public static PlayerColorConfig[] GetPlayerColorConfigs()
	{
		if (playerColorConfigs == null)
		{
			playerColorConfigs = Resources.Load<PlayerColorConfigs>("PlayerColorConfigs").configs;
		}
		return playerColorConfigs;
	}
}
