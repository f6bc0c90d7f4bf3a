using System.Collections;
using UnityEngine;

/// <summary>
/// Shows or hides one panel; found by its GameObject's name in ActivatorsController.
/// </summary>
public class Activator : MonoBehaviour
{
	[SerializeField]
	private GameObject panel;

	public void SetStateWithDelay(bool state)
	{
		ActivatorsController controller = GetComponentInParent<ActivatorsController>();
		if (state && controller != null)
		{
			controller.activeActivator = this;
		}
		StartCoroutine(SetState(state));
	}

	private IEnumerator SetState(bool state)
	{
		yield return new WaitForSeconds(0.1f);
		panel.SetActive(state);
	}
}
