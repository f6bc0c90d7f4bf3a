/// <summary>
/// Selects a player of a game, as GameSessionManager.GetPlayer takes it: by seat, the opponent or
/// the current one.
/// </summary>
public enum PlayerIndex
{
	FirstPlayer,
	SecondPlayer,
	Opponent,
	Current
}
