/*
 * Animates a panel in and out and staggers its child objects. Show activates the panel, hides
 * every item, plays PanelIn, waits 0.6 s and then reveals the items in order. Hide removes the
 * items in reverse order, plays PanelOut and deactivates the panel 0.6 s later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class PopUpTransition : MonoBehaviour
{
	[SerializeField]
	private GameObject panel;
	[SerializeField]
	private Animator animator;
	[SerializeField]
	private GameObject[] data;
	[SerializeField]
	private int countToShowWithDelay;

	public void Show()
	{
		panel.SetActive(true);
		StartCoroutine(ShowPanel(animator, data, countToShowWithDelay));
	}

	public void Hide()
	{
		StartCoroutine(HidePanel(panel, animator, data, countToShowWithDelay));
	}

	private IEnumerator ShowPanel(Animator animator, GameObject[] dataToShow, int countToShowWithDelay)
	{
		foreach (GameObject objToHide in dataToShow)
		{
			objToHide.SetActive(false);
		}

		animator.SetTrigger("PanelIn");

		yield return new WaitForSeconds(0.6f);

		for (int i = 0; i < dataToShow.Length; i++)
		{
			// Items at indices up to countToShowWithDelay each wait 0.1 s first. With a count of 2
			// and 5 items, items 0 to 2 are staggered and items 3 and 4 appear at once.
			if (i <= countToShowWithDelay)
			{
				yield return new WaitForSeconds(0.1f);
			}

			dataToShow[i].SetActive(true);
		}
	}

	private IEnumerator HidePanel(GameObject panel, Animator animator, GameObject[] dataToHide, int countToShowWithDelay)
	{
		for (int i = dataToHide.Length - 1; i >= 0; i--)
		{
			// In reverse order the delays fall on the low indices, so the last items vanish at
			// once and the first ones are staggered.
			if (i <= countToShowWithDelay)
			{
				yield return new WaitForSeconds(0.1f);
			}
			
            dataToHide[i].SetActive(false);
		}

		yield return new WaitForSeconds(0.1f);

		animator.SetTrigger("PanelOut");

		yield return new WaitForSeconds(0.6f);

		panel.SetActive(false);
	}
}
