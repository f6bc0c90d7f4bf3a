using UnityEngine;

/// <summary>
/// A set of tabs of which one is shown at a time.
/// </summary>
public class ActivatorsController : MonoBehaviour
{
	[SerializeField]
	private Activator[] activators;

	// The tab shown now; the scene sets the first one.
	public Activator activeActivator;

	public void DisableActiveTab()
	{
		if (activeActivator != null)
		{
			activeActivator.SetStateWithDelay(false);
		}
	}

	public Activator GetActivatorWithName(string activatorName)
	{
		foreach (Activator activator in activators)
		{
			if (activator.name == activatorName)
			{
				return activator;
			}
		}
		return null;
	}
}
