using UnityEngine;
using UnityEngine.Advertisements;

public class AdManager : MonoBehaviour
{
	public static AdManager instance;
	/// <summary>
	/// False once the player removed ads; NoAds keeps it in step with PlayerPrefs.
	/// </summary>
	public static bool shouldShowAds = true;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
	}

	public void ShowInterestial()
	{
		if (shouldShowAds && Configuration.config.IsInterstitialEnabled && Advertisement.IsReady())
		{
			Advertisement.Show();
		}
	}
}
