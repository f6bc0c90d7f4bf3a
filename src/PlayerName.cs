/*
 * Shows a player's displayed name plus a fixed suffix. The player comes from SetPlayer or, when
 * shouldUseContainer is set, from the parent PlayerContainer once it holds one. The component also
 * registers for the UpdatePlayerName notification that ProfileController posts after a rename.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class PlayerName : MonoBehaviour
{
	private Player player;
	private Text text;
	[SerializeField] private string additionalText;
	[SerializeField] private bool shouldUseContainer = true;

	private void Awake()
	{
		NotificationCenter.DefaultCenter().AddObserver(this, "UpdatePlayerName");
		Init();
		StartCoroutine(UpdatePlayerName());
	}

	private void Init()
	{
		this.text = GetComponent<Text>(); 
	}

	public void SetPlayer(Player value)
	{
		// The Text is looked up here too, so SetPlayer works when it is called from outside before
		// Awake has run.
		Init();
		player = value;
		text.text = player.DisplayedName + additionalText;
	}

	private IEnumerator UpdatePlayerName()
	{
		// Without a container, or with shouldUseContainer off, the name is set only through
		// SetPlayer.
		if (shouldUseContainer)
		{
			var container = gameObject.GetComponentInParent<PlayerContainer>();

			if (container != null)
			{
				while (container.player == null)
				{
					yield return null;
				}

				this.SetPlayer(container.player);
			}
		}
	}
}
