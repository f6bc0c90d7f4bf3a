using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the session player for its index so child widgets can wait on it.
/// </summary>
public class PlayerContainer : MonoBehaviour 
{
	[SerializeField]
	private PlayerIndex index;

	[NonSerialized]
	public Player player;

	private IEnumerator Start()
	{
		// wait until the player is setted to the container
		do
		{
			// Polls every frame until the session has a player for this index.
			player = GameSessionManager.GetPlayer(index);
			yield return null;
		}
		while (player == null);
	}
}
