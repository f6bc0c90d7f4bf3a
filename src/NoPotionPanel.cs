/*
 * Opens the shop and hides this panel when a potion is requested.
 */
using UnityEngine;

public class NoPotionPanel : MonoBehaviour
{
    /*PUBLIC*/

    public void OnGetPotion()
    {
        ModalWindowManager.instance.ShowShop();
        gameObject.SetActive(false);
    }
}
