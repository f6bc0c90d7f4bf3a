/*
 * ScriptableObject asset holding the array of player color configs.
 */
using UnityEngine;

[System.Serializable]
public class PlayerColorConfigs: ScriptableObject {
	public PlayerColorConfig[] configs;
}
