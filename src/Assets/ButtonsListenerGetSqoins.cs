/*
 * Wires up the buttons on the coin-earning screen. Start finds the AudioManager and registers
 * click handlers for the menu, store, ad and buy buttons. The menu and store handlers play a click
 * sound, then ask the object tagged "SceneTransitionManager" to load a scene by name. The ad
 * button asks the object tagged "Admob" to show a rewarded ad with argument 3. Skipped, Failed and
 * Reward are public and set the warning text for each ad outcome; Reward also adds 100 coins.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

public class ButtonsListenerGetSqoins : MonoBehaviour
{
    public AudioManager audioManager;

    public GameObject fadeToMenuPanel;
    public GameObject fadeToStorePanel;

    public TextMeshProUGUI warningMessage;

    public Button menuButton;
    public Button storeButton;

    public Button watchAdButton;

    public Button[] buyButtons;

    void Start()
    {
        // Replaces any value assigned in the Inspector with the first AudioManager found in the
        // scene.
        audioManager = FindObjectOfType<AudioManager>();

        menuButton.onClick.AddListener(ClickedMenu);
        storeButton.onClick.AddListener(ClickedStore);

        watchAdButton.onClick.AddListener(WatchAd);


        // Each buy button only gets the click sound here.
        for (int i = 0; i < buyButtons.Length; i++)
        {
            buyButtons[i].onClick.AddListener(ClickedBuy);
        }

    }
    private void OnEnable()
    {
        // Runs every time this object is enabled, before Start on the first enable. It needs a
        // tagged object that carries SceneManage.
        GameObject.FindGameObjectWithTag("SceneTransitionManager").GetComponent<SceneManage>().EnteredScene();
    }
    void SwitchedTab()
    {
        audioManager.Play("Button");
    }
    void ClickedMenu()
    {
        audioManager.Play("Button");
        GameObject.FindGameObjectWithTag("SceneTransitionManager").GetComponent<SceneManage>().GoToScene("MainMenu");
    }

    void ClickedStore()
    {
        audioManager.Play("Button");
        GameObject.FindGameObjectWithTag("SceneTransitionManager").GetComponent<SceneManage>().GoToScene("Store");
    }
    void ClickedBuy()
    {
        audioManager.Play("Button");
    }
    void WatchAd()
    {
        GameObject.FindGameObjectWithTag("Admob").GetComponent<Admob>().ShowRewardedAd(3);
    }
    public void Skipped()
    {
        // Changes only the text, so the message keeps whatever visibility and color it already
        // had.
        warningMessage.text = "Ad Skipped. No reward this time!";
    }
    public void Failed()
    {
        warningMessage.text = "Ad unavailable. Make sure you are connected to a network.";
        warningMessage.gameObject.SetActive(true);
        warningMessage.color = Color.red;
    }
    public void Reward()
    {
        // Reads, adds and writes back the coin count, for example 250 becomes 350.
        SaveData.data.SetCoins(SaveData.data.GetCoins()+100);
        warningMessage.text = "Thank you for watching ads. They help us make more games!";
        warningMessage.color = Color.green;
    }
}
