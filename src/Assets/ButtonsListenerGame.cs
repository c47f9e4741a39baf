/*
 * Runs the in-game UI. Start finds the GameManager and AudioManager and attaches click listeners;
 * most buttons only play the "Button" sound. Exit and restart disable the GameManager, set
 * Time.timeScale back to 1, clear the static GameManager.balls list and ask the tagged SceneManage
 * object to change scene. Two rewarded-ad flows pass through here. One requests id 1 and is
 * answered by Skipped, Failed and Reward, where Reward opens the roulette panel. The other
 * requests id 2 and is answered by Skipped2, Failed2 and Reward2, where Reward2 doubles the
 * session reward and swaps the visible objects.
 */
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ButtonsListenerGame : MonoBehaviour
{
    public TextMeshProUGUI warningMessage;
    public TextMeshProUGUI warningMessageDoubleCoins;

    public AudioManager audioManager;

    public GameObject fadeToMenuPanel;
    public GameObject fadeToStorePanel;
    public GameObject fadeToGamePanel;

    public GameObject roulettePanel;
    public GameObject beforePanel;

    public GameManager gameManager;

    public TextMeshProUGUI expenseNotifier;

    /// <summary>
    /// Reward2 uses these four objects in pairs: it hides indices 0 and 1 and shows 2 and 3, so the
    /// array needs all four entries filled.
    /// </summary>
    public GameObject[] twoToTwoToDeactivate = new GameObject[4];

    public Button exitButton;
    public Button quitButton;
    public Button storeButton;
    public Button[] headstartButtons;
    public Button changeSkinButton;
    public Button slowdownButton;
    public Button splitButton;
    public Button shieldButton;

    public Button pauseButton;
    public Button continueButton;
    public Button restartButton;
    public Button menuButton;

    public GameObject doubleCoins;

    /// <summary>
    /// ConfirmTutorial increments this counter; nothing else in this class reads it.
    /// </summary>
    public int tutorialCount = 0;

    public void GoToMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }
    void Start()
    {
        // These lookups overwrite any references assigned in the Inspector, so the scene must
        // contain one GameManager and one AudioManager.
        gameManager = FindObjectOfType<GameManager>();
        audioManager = FindObjectOfType<AudioManager>();

        storeButton.onClick.AddListener(Clicked);
        changeSkinButton.onClick.AddListener(ClickedChangeSkin);
        exitButton.onClick.AddListener(ClickedExit);
        // quitButton is wired to ClickedRestart, so it reloads the Game scene; leaving to the menu
        // is done by exitButton and menuButton.
        quitButton.onClick.AddListener(ClickedRestart);
        for (int i = 0; i < headstartButtons.Length; i++)
        {
            headstartButtons[i].onClick.AddListener(Clicked);
        }
        slowdownButton.onClick.AddListener(ClickedSlowdown);
        // Here the pause and continue buttons only play the click sound.
        pauseButton.onClick.AddListener(Clicked);
        continueButton.onClick.AddListener(Clicked);
        restartButton.onClick.AddListener(ClickedRestart);
        menuButton.onClick.AddListener(ClickedExit);
    }
    private void OnEnable()
    {
        // Tells the scene transition object that this scene has been entered; it runs on every
        // enable, and on first load it runs before Start.
        GameObject.FindGameObjectWithTag("SceneTransitionManager").GetComponent<SceneManage>().EnteredScene();
    }

    void ClickedChangeSkin()
    {
        GameObject.FindGameObjectWithTag("SceneTransitionManager").GetComponent<SceneManage>().GoToScene("Store");
    }
    void Clicked()
    {
        audioManager.Play("Button");
    }
    void ClickedSlowdown()
    {

    }
    void ClickedExit()
    {
        // The manager is disabled before the transition so it stops updating, and timeScale is
        // reset because it is global and would otherwise carry a paused value into the next scene.
        gameManager.enabled = false;

        audioManager.Play("Button");
        Time.timeScale = 1f;
        // balls is static, so it outlives the scene and has to be emptied here.
        GameManager.balls.Clear();
        GameObject.FindGameObjectWithTag("SceneTransitionManager").GetComponent<SceneManage>().GoToScene("MainMenu");
    }
    void ClickedRestart()
    {
        gameManager.enabled = false;

        audioManager.Play("Button");
        Time.timeScale = 1f;
        GameManager.balls.Clear();
        // The full-screen ad is shown only when the saved data does not have ads-free set.
        if (!SaveData.data.GetAdsFree())
            GameObject.FindGameObjectWithTag("Admob").GetComponent<Admob>().ShowFullScreenAd();
        GameObject.FindGameObjectWithTag("SceneTransitionManager").GetComponent<SceneManage>().GoToScene("Game");
    }
    public void ClickedViewAdToWinHeadstart()
    {
        Admob ad = GameObject.FindGameObjectWithTag("Admob").GetComponent<Admob>();
        // The cost text is hidden while the ad plays; Skipped shows it again, and Failed blanks
        // its text instead.
        expenseNotifier.gameObject.SetActive(false);
        // This requests a rewarded ad with id 1, while ClickedViewAdToDoubleCoins uses id 2.
        ad.ShowRewardedAd(1);
    }
    public void Skipped()
    {
        expenseNotifier.gameObject.SetActive(true);
    }
    public void Failed()
    {
        warningMessage.text = "Ad unavailable. Check your Network connection.";
        warningMessage.gameObject.SetActive(true);
        warningMessage.color = Color.red;
        expenseNotifier.text = "";
    }
    public void Reward()
    {
        roulettePanel.SetActive(true);
    }


    public void ClickedViewAdToDoubleCoins()
    {
        GameObject.FindGameObjectWithTag("Admob").GetComponent<Admob>().ShowRewardedAd(2);
    }
    public void Skipped2()
    {
        warningMessageDoubleCoins.text = "Ad Skipped.";
        warningMessageDoubleCoins.color = Color.red;
    }
    public void Failed2()
    {
        warningMessageDoubleCoins.text = "Failed. Check your Network connection.";
        warningMessageDoubleCoins.color = Color.red;
    }
    public void Reward2()
    {
        // Asks the session manager to double the reward, then marks the message green and hides
        // the double-coins button.
        GameObject.FindGameObjectWithTag("SessionManager").GetComponent<SessionManager>().DoubleReward();

        warningMessageDoubleCoins.text = "DOUBLED";
        warningMessageDoubleCoins.color = Color.green;
        doubleCoins.SetActive(false);

        // Swaps the two pairs: the first two objects are hidden and the last two are shown.
        twoToTwoToDeactivate[0].SetActive(false);
        twoToTwoToDeactivate[1].SetActive(false);

        twoToTwoToDeactivate[2].SetActive(true);
        twoToTwoToDeactivate[3].SetActive(true);


    }


    public void ConfirmTutorial()
    {
        // Setting timeScale back to 1 resumes normal time if it had been set to 0.
        tutorialCount++;
        Time.timeScale = 1f;
        audioManager.Play("Button");
    }
}
