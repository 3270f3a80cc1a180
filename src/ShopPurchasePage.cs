/*
 * Resets the animator to its static state, then hides the page.
 */
using UnityEngine;

public class ShopPurchasePage : MonoBehaviour
{

    public void Deactivate()
    {
        GetComponent<Animator>().Play("CloakRoomPageStatic");
        gameObject.SetActive(false);
    }

}
