/*
 * Shows a player's photo in an Image and matches the aspect ratio to the photo. The player comes
 * from SetPlayer or from the parent PlayerContainer once it holds one. While the object is
 * enabled, it listens to EventManager.PlayerPhotoUpdated and redraws only for events about its own
 * player.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class PlayerPhotoNEW : MonoBehaviour 
{
	private Player player;

	[HideInInspector]
	public Image image;
	[SerializeField] private bool shouldUseContainer = true;

	private IEnumerator Start()
	{
		Init();
		PlayerContainer container = gameObject.GetComponentInParent<PlayerContainer>();

		if (shouldUseContainer && container != null)
		{
			while (container.player == null)
			{
				yield return null;
			}

			this.SetPlayer(container.player);
		}
	}

	private void Init()
	{
		this.image = GetComponent<Image>();
	}

	public void SetPlayer(Player value)
	{
		player = value;
		PlayerPhotoUpdated(player);
	}

	private void OnEnable()
	{
		EventManager.PlayerPhotoUpdated += PlayerPhotoUpdated;
	}

	private void OnDisable()
	{
		EventManager.PlayerPhotoUpdated -= PlayerPhotoUpdated;
	}

	private void PlayerPhotoUpdated(Player arg0)
	{
		// OnEnable runs before Start, so an event can arrive before Init and the Image is fetched
		// here when missing.
		if (image == null)
		{
			Init();
		}

		if (player != null && object.Equals(arg0, player))
		{
			// With no photo the image is hidden and keeps its previous sprite.
			image.enabled = (arg0.Photo != null);

			if (arg0.Photo != null)
			{
				Texture2D photo = arg0.Photo;
				// This needs an AspectRatioFitter on the same object; a 200×100 photo gives a
				// ratio of 2.
				GetComponent<AspectRatioFitter>().aspectRatio = (float)photo.width / photo.height;
				image.sprite = Sprite.Create(photo, new Rect(0, 0, photo.width, photo.height), new Vector2(0.5f, 0.5f));
			}
		}
	}
}
