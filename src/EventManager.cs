using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Game-wide events; each starts with an empty handler so raising it never needs a null check.
/// </summary>
public static class EventManager
{
	public static UnityAction<DataLoader.DataType> DataLoaded = delegate { };
	public static UnityAction OnPlayerLogged = delegate { };
	public static UnityAction<Game> TurnWasChanged = delegate { };
	public static UnityAction<Player> PlayerPhotoUpdated = delegate { };
	public static UnityAction<List<Game>> GamesListUpdated = delegate { };
	public static UnityAction<Game> OnGameCompleted = delegate { };
	public static UnityAction<Game> OnGameLoaded = delegate { };
	public static UnityAction<string> OpponentSelected = delegate { };
	public static UnityAction<GameBottomPanelState> BottomPanelWasChanged = delegate { };
	public static UnityAction<int, string> LetterWasDropped = delegate { };
	public static UnityAction TurnWasApplied = delegate { };
}
