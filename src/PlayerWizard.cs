/*
 * Sets the wizard sprite from the color config of playerIndex. On the AnimateWizard notification,
 * it animates only when that index is the game's player index.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerWizard : MonoBehaviour
{
    [SerializeField] private int playerIndex;
    [SerializeField] new private Animator animator;

	private void Start()
	{
		NotificationCenter.DefaultCenter().AddObserver(this, "AnimateWizard");
		GetComponent<Image>().sprite = GameSessionManager.GetPlayerColorConfig(playerIndex).wizard;
	}
	
	private void AnimateWizard()
	{
		if (playerIndex == GameSessionManager.GetGamePlayerIndex())
		{
			animator.enabled = true;
			// The trigger name is built from the config name, so a config named Blue fires
			// AnimateBlueWizard.
			animator.SetTrigger("Animate" + GameSessionManager.GetPlayerColorConfig(playerIndex).name + "Wizard");
		}
	}
}
