// Stand-in for the Unity engine: the UI components the scripts use (state only; nothing is drawn).
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color { get; set; } = Color.white;
		public float alpha { get; private set; } = 1f;

		/// <summary>
		/// Sets alpha at once and ignores duration and ignoreTimeScale, unlike Unity, whose
		/// CrossFadeAlpha fades the rendered alpha over the given time.
		/// </summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			this.alpha = alpha;
		}
	}

	public class Text : Graphic
	{
		public string text { get; set; } = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1f;

		public void SetNativeSize()
		{
			if (sprite)
				((RectTransform)transform).sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class Outline : Behaviour
	{
		public Color effectColor { get; set; }
	}

	public class Button : Behaviour
	{
		[System.Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public bool interactable { get; set; } = true;
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Slider : Behaviour
	{
		float current;

		public float value
		{
			get { return current; }
			set { current = System.Math.Clamp(value, 0f, 1f); }
		}
	}

	public class InputField : Behaviour
	{
		[System.Serializable]
		public class OnChangeEvent : UnityEvent<string>
		{
		}

		string current = string.Empty;

		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

		public string text
		{
			get { return current; }
			set
			{
				if (current == value)
					return;
				current = value ?? string.Empty;
				onValueChanged.Invoke(current);
			}
		}
	}

	public class ScrollRect : Behaviour
	{
		public float verticalNormalizedPosition { get; set; } = 1f;
		public Vector2 normalizedPosition { get; set; }
	}

	public class AspectRatioFitter : Behaviour
	{
		public float aspectRatio { get; set; } = 1f;
	}

	public class GridLayoutGroup : Behaviour
	{
		public Vector2 cellSize { get; set; } = new Vector2(100, 100);
		public Vector2 spacing { get; set; }
	}
}
