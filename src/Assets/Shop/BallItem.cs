/*
 * A shop entry for one ball skin, keyed by ballIndexInPlayerData in SaveData. Awake reads the
 * owned and selected state and styles the buy button as selected, owned or buyable. Update polls
 * SaveData every frame: when another item's selection is saved, this one drops back to owned, and
 * an unowned item is disabled when its price is above the coin balance. ClickedButton either
 * selects an owned ball or buys it by subtracting the price parsed from the button's first child.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BallItem : MonoBehaviour
{
    public AudioManager audioManager;
    public int ballIndexInPlayerData;
    public int selectedBall;
    public bool bought;
    public Button buyButton;

    public GameObject notEnoughMoney;

    public Color selected;
    public Color owned;
    public Color buyable;

    public Sprite filled;
    // Start is called before the first frame update
    private void Awake()
    {
        audioManager = FindObjectOfType<AudioManager>();
        // The button's child 0 holds the price text that is parsed as an integer, and child 2
        // holds the SELECT/SELECTED label.
        buyButton = transform.GetChild(0).GetComponent<Button>();
        bought = SaveData.data.GetBallBought(ballIndexInPlayerData);
        Debug.Log("BOUGHT: " + bought);
        selectedBall = SaveData.data.GetSelectedBall();
        
        if (bought)
        { 
            if (ballIndexInPlayerData == selectedBall)
            {
                SetupAsSelected(); 
            }
            else
            {
                SetupAsOwned();
            }
        }
        else
        {
            SetupAsNotOwned();
        }
    }

    private void Update()
    {
        selectedBall = SaveData.data.GetSelectedBall();
        // This only demotes the item to owned; the item becomes selected only in ClickedButton.
        if (selectedBall != ballIndexInPlayerData && bought)
        {
            SetupAsOwned();
        }

        // The price is read from the label text every frame, so a label of "500" with 300 coins
        // disables the button. int.Parse throws if the text is not an integer, and nothing in
        // Update turns the button back on.
        if(int.Parse(buyButton.gameObject.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text) > SaveData.data.GetCoins() && !bought)
        {
            buyButton.interactable = false;
        }
    }

    private void SetupAsOwned()
    {
        buyButton.transform.GetChild(0).gameObject.SetActive(false);
        buyButton.transform.GetChild(1).gameObject.SetActive(false);
        buyButton.transform.GetChild(2).gameObject.SetActive(true);
        buyButton.transform.GetChild(2).GetComponent<TextMeshProUGUI>().color = owned;
        buyButton.GetComponent<Image>().sprite = filled;
        buyButton.GetComponent<Image>().color = owned;
        buyButton.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = "SELECT";
        buyButton.interactable = true;
        // An owned item's button is 400 wide, while a selected item's button is 485.
        buyButton.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 400f);
    }
    private void SetupAsSelected()
    {
        buyButton.transform.GetChild(0).gameObject.SetActive(false);
        buyButton.transform.GetChild(1).gameObject.SetActive(false);
        buyButton.transform.GetChild(2).gameObject.SetActive(true);
        buyButton.transform.GetChild(2).GetComponent<TextMeshProUGUI>().color = selected;
        buyButton.GetComponent<Image>().sprite = filled;
        buyButton.GetComponent<Image>().color = selected;
        buyButton.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = "SELECTED";
        // A selected item cannot be clicked again until another item takes the selection.
        buyButton.interactable = false;
        buyButton.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 485f);
    }

    private void SetupAsNotOwned()
    {
        buyButton.transform.GetChild(0).gameObject.SetActive(true);
        buyButton.transform.GetChild(1).gameObject.SetActive(true);
        // This hides the owned/selected label and shows the price children instead.
        buyButton.transform.GetChild(2).gameObject.SetActive(false);
        buyButton.transform.GetChild(3).gameObject.SetActive(false);
        buyButton.GetComponent<Image>().color = buyable;
        buyButton.interactable = true;
        buyButton.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 400f);
    }

    public void DisableIfNotEnoughCoins()
    {

    }

    public void ClickedButton()
    {
        if (bought)
        {
            // The selection is saved first so the other items see it in their next Update and
            // revert to owned.
            SaveData.data.SetSelectedBall(ballIndexInPlayerData);
            audioManager.Play("Button");
            SetupAsSelected();
        }
        if (!bought)
        {
            // Only a price strictly above the balance is refused, so a price of 300 with exactly
            // 300 coins buys the ball and leaves 0 coins.
            if(int.Parse(buyButton.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text) > SaveData.data.GetCoins())
            {
                notEnoughMoney.SetActive(true);
                notEnoughMoney.GetComponent<Animation>().Play();
                audioManager.Play("NotEnoughCoins");
            }
            else
            {
                // Coins are deducted before ownership is saved, and bought is set so later clicks
                // and Update treat the item as owned.
                SaveData.data.SetCoins(SaveData.data.GetCoins() - int.Parse(buyButton.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text));
                SaveData.data.SetBallBought(ballIndexInPlayerData);
                bought = true;
                audioManager.Play("Bought");
                SetupAsOwned();
            }
        }
    }
}
