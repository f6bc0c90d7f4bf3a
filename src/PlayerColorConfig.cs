/*
 * Serializable sprites and colors for one player's tile look.
 */
using UnityEngine;

[System.Serializable]
public class PlayerColorConfig
{
	public string name;
	public Sprite tile;
	public Sprite dull;
	public Sprite wizard;
	public Color text;
	public Color dullText;
	public Color outline;
}
