/*
 * Shows a player's Code in the attached Text, taking the player from the nearest parent
 * PlayerContainer once it is assigned, or from a direct SetPlayer call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class PlayerCodeNEW : MonoBehaviour {

    Player player;

    private Text text;

    private void Awake () {
        text = GetComponent<Text> ();
    }

    private IEnumerator Start () {
        PlayerContainer container = gameObject.GetComponentInParent<PlayerContainer> ();

        if (container != null) {
            // Checks once per frame and waits indefinitely if the player is never assigned.
            while (container.player == null) {
                yield return null;
            }

            SetPlayer (container.player);
        }
    }

    public void SetPlayer (Player value) {
        player = value;
        // The text field is set in Awake, so calls made before Awake fail here.
        text.text = player.Code.ToString ();
    }
}
