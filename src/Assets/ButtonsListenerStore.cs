/*
 * Wires up the store screen's buttons. Every handler that does anything plays a click sound. The
 * plus button opens the "GetSqoins" scene and the exit button opens "MainMenu", both through the
 * object tagged "SceneTransitionManager". OnEnable reports entering the scene to that same object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

public class ButtonsListenerStore : MonoBehaviour
{
    public AudioManager audioManager;

    public GameObject fadeToMenuPanel;
    public GameObject fadeToBCPanel;

    public Button upgradesButton;
    public Button ballsButton;
    public Button exitButton;
    public Button plusButton;

    public Button[] buyButtons;

    void Start()
    {
        // Overrides any AudioManager assigned in the Inspector with the first one found in the
        // scene.
        audioManager = FindObjectOfType<AudioManager>();

        plusButton.onClick.AddListener(ClickedPlus);
        exitButton.onClick.AddListener(ClickedExit);
        // Both tab buttons only play the sound here.
        upgradesButton.onClick.AddListener(SwitchedTab);
        ballsButton.onClick.AddListener(SwitchedTab);

        for (int i = 0; i < buyButtons.Length; i++)
        {
            buyButtons[i].onClick.AddListener(ClickedBuy);
        }
    }
    private void OnEnable()
    {
        GameObject.FindGameObjectWithTag("SceneTransitionManager").GetComponent<SceneManage>().EnteredScene();
    }
    void SwitchedTab()
    {
        audioManager.Play("Button");
    }
    void ClickedPlus()
    {
        audioManager.Play("Button");
        GameObject.FindGameObjectWithTag("SceneTransitionManager").GetComponent<SceneManage>().GoToScene("GetSqoins");
    }
    void ClickedExit()
    {
        audioManager.Play("Button");
        GameObject.FindGameObjectWithTag("SceneTransitionManager").GetComponent<SceneManage>().GoToScene("MainMenu");
    }
    void ClickedBuy()
    {
    }
}
