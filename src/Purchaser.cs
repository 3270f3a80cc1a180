using UnityEngine;

public class Purchaser : MonoBehaviour
{
    /// <summary>
    /// Asks the store for the product; the menu's controls come back whatever it answers, and a
    /// paid level unlock (product 4) unlocks the selected level.
    /// </summary>
    public void BuyProductType(int productType)
    {
        Billing.AppStore.Buy(productType, OnAnswer);
    }

    private void OnAnswer(int productType, bool paid)
    {
        if (paid && productType == 4)
            NewMenuScript.Instance.UnlockLevel();
        NewMenuScript.Instance.SetControlsActive(true);
    }
}
