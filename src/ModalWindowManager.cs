/*
 * Shows the scene's modal UI pieces (rate-us, shop, info panel and spinner) through one instance
 * that other code reaches via a static field. Before a window is shown, its canvas is pointed at
 * the current main camera.
 */
using UnityEngine;

public class ModalWindowManager : MonoBehaviour {
	[SerializeField]
	GameObject rateUs;

	[SerializeField]
	GameObject shop;

	[SerializeField]
	GameObject info;

	[SerializeField]
	GameObject spinner;

    /// <summary>
    /// Set in Awake, so the most recently awakened manager replaces any earlier one.
    /// </summary>
    public static ModalWindowManager instance;

	void Awake(){
        instance = this;
	}

	public void ShowRateUs(){
		// Rate-us opens through its PopUpTransition component, while the shop and the spinner are
		// shown by activating their objects.
		rateUs.GetComponent<Canvas> ().worldCamera = Camera.main;
		rateUs.GetComponentInChildren<PopUpTransition> ().Show ();
	}

	public void ShowShop(){
		shop.GetComponent<Canvas> ().worldCamera = Camera.main;
		shop.SetActive (true);
	}

	public void ShowInfo(PanelInfoType type, string message,string buttonData, int amount = 0){
        info.GetComponent<Canvas>().worldCamera = Camera.main;
		// The amount defaults to zero, and all four arguments are passed unchanged to
		// PanelInfo.ShowMessage.
		info.GetComponent<PanelInfo> ().ShowMessage (type,message,buttonData, amount);
	}

	public void ShowSpinner(){
		spinner.GetComponent<Canvas>().worldCamera = Camera.main;
		spinner.SetActive (true);
	}

	/// <summary>
	/// Only deactivates the spinner and does not change its canvas camera.
	/// </summary>
	public void HideSpinner(){
		spinner.SetActive (false);
	}
}
