/*
 * Each OnEnable rebuilds the rows from Purchase.purchases. While that list is null, the old rows
 * are left as they were.
 */
using UnityEngine;

/// <summary>
/// One row per coin and potion offer, and the ad removal while ads are on.
/// </summary>
public class Shop : MonoBehaviour
{
	[SerializeField]
	private DefaultTableViewCell rowPrefab;
	[SerializeField]
	private Transform content;

	void OnEnable()
	{
		ReloadPurchaseList();
	}

	public void ReloadPurchaseList()
	{
		if (Purchase.purchases == null)
		{
			return;
		}
		// The old rows are destroyed first so that a reload does not list offers twice.
		foreach (DefaultTableViewCell row in content.GetComponentsInChildren<DefaultTableViewCell>())
		{
			Destroy(row.gameObject);
		}
		foreach (Purchase purchase in Purchase.purchases)
		{
			// && binds tighter than ||, so only the Ads offer depends on shouldShowAds. Offers
			// with any other item name are skipped.
			if (purchase.Item == "Coins" || purchase.Item == "Potions" || purchase.Item == "Ads" && AdManager.shouldShowAds)
			{
				DefaultTableViewCell row = ((GameObject)Instantiate(rowPrefab.gameObject, content)).GetComponent<DefaultTableViewCell>();
				row.text.text = purchase.Amount + " " + purchase.Item + " - " + purchase.Price;
				row.cell.onClick.AddListener(() => Purchaser.instance.BuyProductID(purchase.ProductID));
			}
		}
	}
}
