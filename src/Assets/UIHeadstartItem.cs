/*
 * Makes a priced button usable or not, depending on whether the saved coins cover its price. The
 * check happens once, in Start, so the button state does not follow later coin changes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIHeadstartItem : MonoBehaviour
{
    public Transform priceChild;
    public int price;
    public Button button;
    public Image buttonImage;
    public Color available;
    public Color selected, unavailable;

    public Sprite availableSprite;
    public Sprite selectedSprite;
    private void Update()
    {

    }
    void Start()
    {
        button = GetComponent<Button>();
        buttonImage = GetComponent<Button>().image;
        priceChild = transform.GetChild(0);
        // The price comes from the first child's text, so that text must be a plain integer or
        // int.Parse throws.
        price = int.Parse(priceChild.GetComponent<TextMeshProUGUI>().text);

        // Equal amounts count as affordable: 50 coins against a price of 50 gives the available
        // state.
        if (SaveData.data.GetCoins() < price)
        {
            SetupAsUnavailable();
        }
        else
        {
            SetupAsAvailable();
        }
    }
    void SetupAsUnavailable()
    {
        button.interactable = false;
        buttonImage.color = unavailable;
    }
    void SetupAsAvailable()
    {
        button.interactable = true;
        buttonImage.color = available;
    }
}
