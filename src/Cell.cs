/// <summary>
/// One board square; its value holds the letter, and an empty value means no letter.
/// </summary>
public class Cell {

	public enum State
	{
		Empty,
		Letter,
		Obstacle,
		Star,
		Corner
	}

	public string value = string.Empty;// буква
	public State state;
	public bool isHighlighted;// подсвечиваем ячейку
	public bool isEven;// четная или нет
	/// <summary>
	/// 0 means no player; otherwise 1 or 2, from GetPlayerIndex.
	/// </summary>
	public int playerindex;// был ли придолжен данную букву вторым игроков
	public bool isCentral;// центральная ячейка
}
