/*
 * Opens the shop modal when the shop button handler is called.
 */
using UnityEngine;

public class MoreController : MonoBehaviour
{
    /*SHOP*/

    public void OnShopPressed()
    {
        ModalWindowManager.instance.ShowShop();
    }
}
