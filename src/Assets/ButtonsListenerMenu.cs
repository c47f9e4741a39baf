/*
 * Runs the main menu. Start shows the saved coins and highscore from SaveData, finds the
 * AudioManager, attaches the listeners and calls UpdateSwitches, which copies the manager's mute
 * flags into fxMuted and musicMuted and picks the switch sprites. The navigation buttons play the
 * click sound and ask SceneManage to load Game, Store, Credits or HTP. The settings button toggles
 * settingsShown, which makes the two mute switches interactable and plays their pop or unpop
 * animations. The mute handlers flip the AudioManager state and then call UpdateSwitches, so the
 * sprites follow the manager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using TMPro;

public class ButtonsListenerMenu : MonoBehaviour
{
    public AudioManager audioManager;

    /// <summary>
    /// The slots are used by UpdateSwitches as 0 music unmuted, 1 music muted, 2 fx unmuted and 3
    /// fx muted.
    /// </summary>
    public Sprite[] sprites = new Sprite[4];

    public GameObject exitpanel;

    public Button musicSwitch;
    public Button fxSwitch;

    public bool settingsShown = false;

    public TextMeshProUGUI highscoreDisplay;
    public TextMeshProUGUI coinsDisplay;

    public Button howToPlayButton;
    public Button playButton;
    public Button storeButton;
    public Button settingsButton;
    public Button creditsButton;

    public bool fxMuted;
    public bool musicMuted;
    /// <summary>
    /// When confirmed is true the application quits, which has no effect in the editor; when it is
    /// false the exit panel just closes. Both paths play the click sound.
    /// </summary>
    public void Quit(bool confirmed)
    {
        if (confirmed)
        {
            audioManager.Play("Button");
            Application.Quit();
        }
        else
        {
            audioManager.Play("Button");
            exitpanel.SetActive(false);
        }
    }

    public void WantsToExit()
    {
        exitpanel.SetActive(true);
    }

    void Start()
    {
        coinsDisplay.text = SaveData.data.GetCoins().ToString();

        highscoreDisplay.text = "Highscore: " + SaveData.data.GetHighScore().ToString();

        // The AudioManager must be found before UpdateSwitches runs, because that method reads the
        // manager's mute flags.
        audioManager = FindObjectOfType<AudioManager>();
        
        playButton.onClick.AddListener(ClickedPlay);
        storeButton.onClick.AddListener(ClickedStore);
        settingsButton.onClick.AddListener(ClickedSettings);
        creditsButton.onClick.AddListener(ClickedCredits);
        musicSwitch.onClick.AddListener(ClickedMuteMusic);
        fxSwitch.onClick.AddListener(ClickedMuteFX);
        howToPlayButton.onClick.AddListener(ClickedHTP);
        UpdateSwitches();
    }

    void UpdateSwitches()
    {
        // The flags are read from the manager rather than kept locally, so the switches match its
        // current state when the menu opens.
        fxMuted = audioManager.muteFX;
        musicMuted = audioManager.mutedMusic;

        if (fxMuted)
        {
            fxSwitch.image.sprite = sprites[3];
        }
        else
        {
            fxSwitch.image.sprite = sprites[2];
        }

        if (musicMuted)
        {
            musicSwitch.image.sprite = sprites[1];
        }
        else
        {
            musicSwitch.image.sprite = sprites[0];
        }
    }
    private void OnEnable()
    {
        GameObject.FindGameObjectWithTag("SceneTransitionManager").GetComponent<SceneManage>().EnteredScene();
    }
    void ClickedPlay()
    {
        audioManager.Play("Button");
        GameObject.FindGameObjectWithTag("SceneTransitionManager").GetComponent<SceneManage>().GoToScene("Game");
    }
    void ClickedStore()
    {
        audioManager.Play("Button");
        GameObject.FindGameObjectWithTag("SceneTransitionManager").GetComponent<SceneManage>().GoToScene("Store");
    }
    void ClickedSettings()
    {
        // The first click shows the switches and the next one hides them; settingsShown starts
        // false.
        if (!settingsShown)
        {
            musicSwitch.interactable = true;
            fxSwitch.interactable = true;
            musicSwitch.GetComponent<Animation>().Play("musicSwitchPop");
            fxSwitch.GetComponent<Animation>().Play("fxPop");
            audioManager.Play("Button");


            settingsShown = true;
        }
        else
        {
            musicSwitch.interactable = false;
            fxSwitch.interactable = false;
            musicSwitch.GetComponent<Animation>().Play("musicSwitchUnpop");
            fxSwitch.GetComponent<Animation>().Play("fxUnpo");
            audioManager.Play("Button");


            settingsShown = false;
        }
    }
    void ClickedMuteMusic()
    {
        audioManager.Play("Button");

        // The branch is chosen from the local flag, but UpdateSwitches then overwrites that flag
        // from the manager, which keeps the two in agreement.
        if (musicMuted)
        {
            FindObjectOfType<AudioManager>().UnmuteMusic();
            musicMuted = false;
        }
        else
        {
            FindObjectOfType<AudioManager>().MuteMusic();
            musicMuted = true;
        }
        UpdateSwitches();
    }
    void ClickedMuteFX()
    {
        audioManager.Play("Button");

        if(fxMuted)
        {
            FindObjectOfType<AudioManager>().UnmuteFX();
            fxMuted = false;

        }
        else
        {
            FindObjectOfType<AudioManager>().MuteFX();
            fxMuted = true;
        }

        UpdateSwitches();
    }
    void ClickedCredits()
    {
        audioManager.Play("Button");
        // Credits and HTP find SceneManage by type, while the other handlers look it up by its
        // tag.
        FindObjectOfType<SceneManage>().GoToScene("Credits");
    }
    void ClickedHTP()
    {
        audioManager.Play("Button");
        FindObjectOfType<SceneManage>().GoToScene("HTP");
    }
}
