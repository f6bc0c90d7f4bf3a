/*
 * Keeps the ad-removal choice in the PlayerPrefs key "ShouldShowAds" and copies it into
 * AdManager.shouldShowAds. Awake registers the static instance, loads the flag and hides the
 * popup. The popup's price and purchase both come from the first "Ads" purchase, and a completed
 * removal closes the popup and refreshes the shop and settings data. A stored 1 turns ads off; 0
 * (unset) and 2 leave them on.
 */
using System.Collections.Generic;
using UnityEngine;

public class NoAds : MonoBehaviour
{
    /*PUBLIC*/

    public static NoAds instance;

    /*PRIVATE*/

    [SerializeField]
    private PopUpTransition popUpTransition;
    [SerializeField]
    private UnityEngine.UI.Text price;
    [SerializeField]
    private Shop shop;

    void Awake()
    {
        instance = this;
        AdManager.shouldShowAds = ShouldShowAds();

        gameObject.SetActive(false);
    }

    public void Show()
    {
        List<Purchase> pr = Purchase.GetPurchasesWithItem("Ads", false);
        if (pr.Count > 0)
        {
            // Without a matching purchase the label keeps its previous text.
            price.text = "YES PLEASE - " + pr[0].Price;
        }
        popUpTransition.Show();
    }

    public void OnDisableAds()
    {
        List<Purchase> pr = Purchase.GetPurchasesWithItem("Ads", false);
        if (pr.Count > 0)
        {
            Purchaser.instance.BuyProductID(pr[0].ProductID);
        }
    }

    private bool ShouldShowAds()
    {
        return PlayerPrefs.GetInt("ShouldShowAds", 0) != 1;
    }

    public void DisableAds()
    {
        HideAds();
        popUpTransition.Hide();
        shop.ReloadPurchaseList();

        NotificationCenter.DefaultCenter().PostNotification("ReloadSettingsData");
    }

    public void ShowAds()
    {
        // An unset key stays 0 rather than becoming 2, so TryHideAds still offers the popup.
        if (PlayerPrefs.GetInt("ShouldShowAds", 0) == 0)
            return;
        PlayerPrefs.SetInt("ShouldShowAds", 2);
        AdManager.shouldShowAds = true;
    }

    public void HideAds()
    {
        PlayerPrefs.SetInt("ShouldShowAds", 1);
        AdManager.shouldShowAds = false;
    }

    /// <summary>
    /// Only an unset choice shows the offer; any stored choice means the removal was bought.
    /// </summary>
    public void TryHideAds()
    {
        if (PlayerPrefs.GetInt("ShouldShowAds", 0) == 0)
        {
            Show();
        }
        else
        {
            HideAds();
        }
    }
}
