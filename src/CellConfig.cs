/*
 * Groups board sprite sets and a highlight color in a ScriptableObject asset that other code can
 * reference.
 */
using UnityEngine;

[System.Serializable]
public class CellConfig : ScriptableObject
{
    public Sprite star;
    public Sprite[] obstacles;
    public Sprite corner;
    public Sprite[] boardRounded;
    public Sprite[] boardCurved;
    public Color highlighted;
}
