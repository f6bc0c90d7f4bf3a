using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a word the dictionary rejected for two seconds.
/// </summary>
public class WrongWord : MonoBehaviour
{
	public static WrongWord instance;

	[SerializeField]
	private GameObject panel;
	[SerializeField]
	private Text word;

	void Awake()
	{
		instance = this;
	}

	public void ShowWrongWord(string value)
	{
		word.text = value;
		panel.SetActive(true);
		CancelInvoke();
		Invoke("Hide", 2f);
	}

	void Hide()
	{
		panel.SetActive(false);
	}
}
