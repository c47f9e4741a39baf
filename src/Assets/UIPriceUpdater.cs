using UnityEngine;
using TMPro;

// Shows a product's price as the store gives it

public class UIPriceUpdater : MonoBehaviour
{
    public string productId;

    void Start()
    {
        GetComponent<TextMeshProUGUI>().text = IAPManager.instance.GetPriceFromStore(productId);
    }
}
