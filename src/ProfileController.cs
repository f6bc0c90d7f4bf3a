/*
 * Switches the profile between the name display and a name editor, and opens the help panel.
 * Editing opens only without a logged-in Facebook session. Saving writes DisplayedName, switches
 * back and posts UpdatePlayerName so that PlayerName labels refresh.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

public class ProfileController : MonoBehaviour 
{
	[SerializeField] private GameObject playerNamePanel;
	[SerializeField] private GameObject changeNamePanel;

	[SerializeField] private InputField playerName;
	
	public void OnChangeName()
	{
		// With an initialized and logged-in Facebook session, this press does nothing.
		if (!FB.IsInitialized || !FB.IsLoggedIn)
		{
			playerName.text = Player.GetCurrentPlayer().DisplayedName;
			SetState(false);
		}
	}

	public void OnSaveNewUserName()
	{
		Player.GetCurrentPlayer().DisplayedName = playerName.text;

		SetState(true);

		NotificationCenter.DefaultCenter().PostNotification("UpdatePlayerName");

		Debug.Log(Player.GetCurrentPlayer().DisplayedName + "   " + playerName.text);
	}

	public void OnCancelChangeName()
	{
		SetState(true);
	}

	private void SetState(bool state)
	{
		playerNamePanel.SetActive(state);
		changeNamePanel.SetActive(!state);
	}

	public void OnHelpButtonPressed()
	{
		ModalWindowManager.instance.ShowInfo(PanelInfoType.Help, string.Empty, "OKAY, GOT IT!");
	}
}
