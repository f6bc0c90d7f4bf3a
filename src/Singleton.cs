using UnityEngine;

/// <summary>
/// One instance per type, found in the scene or created on first use; it survives scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
				if (instance == null)
				{
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	// OnEnable because subclasses declare Awake and Start of their own.
	private void OnEnable()
	{
		DontDestroyOnLoad(gameObject);
	}
}
