/// <summary>
/// The states of the game screen's bottom panel, which are broadcast through
/// EventManager.BottomPanelWasChanged.
/// </summary>
public enum GameBottomPanelState
{
	None,
	SkipShuffle,
	PlayCancel
}
