/// <summary>
/// What an info panel can show: a message, help, or won coins or potions.
/// </summary>
public enum PanelInfoType
{
	Message,
	Help,
	WonCoins,
	WonPotions
}
