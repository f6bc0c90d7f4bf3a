/// <summary>
/// The kinds of notification the game tells apart: games, daily bonuses and gifts.
/// </summary>
public enum NotificationType
{
	Game,
	DailyBonus,
	Gift
}
