/*
 * Hides its own panel on enable once a saved flag records that the player chose not to be asked
 * again.
 */
using UnityEngine;

public class RateUs : MonoBehaviour {

	void OnEnable () {
		
        if(PlayerPrefs.GetInt("ShouldHideRateUs") == 1)
        {
            gameObject.SetActive(false);
        }
    }

    public void Rate()
    {
        Application.OpenURL("http://rate-link.example/app");
    }

    public void DontShowAgain()
    {
        PlayerPrefs.SetInt("ShouldHideRateUs", 1);
    }
}
