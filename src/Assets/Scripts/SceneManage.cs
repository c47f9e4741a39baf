using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

// This class allows transitions between scenes with a smooth fade

public class SceneManage : MonoBehaviour
{
    public GameObject fadeOutPanel;

    static SceneManage instance;

    int counter;

    /// <summary>
    /// One instance survives scene loads, so running fades and the screenshot counter outlive the
    /// scene that started them.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            return; //Exit the Awake function
        }

        if (instance != this)//If it gets here it means an instance already exists, so destroy this one
        {
            Destroy(gameObject);
            return; //Exit the Awake function
        }
    }

    /// <summary>
    /// Instaniate black panel and inmediatly start the fade in effect to show as we enter the scene
    /// </summary>
    public void EnteredScene()
    {
        // The panel is parented to the tagged Canvas and starts fully opaque, so the new scene
        // appears from black.
        GameObject panel = Instantiate(fadeOutPanel, GameObject.FindGameObjectWithTag("Canvas").transform);
        Color c = panel.GetComponent<Image>().color;
        c.a = 1;
        panel.GetComponent<Image>().color = c;
        StartCoroutine(FadeIn(0f, 0.3f, panel));
    }

    /// <summary>
    /// Fades out the element passed
    /// </summary>
    IEnumerator FadeIn(float aValue, float aTime, GameObject panel)
    {
        float alpha = panel.GetComponent<Image>().color.a;
        // t runs from 1 down to 0 over aTime seconds, so alpha goes from the panel's start value
        // to aValue. At 60 fps with 0.3 s, t drops about 0.056 per frame, roughly 18 frames.
        for (float t = 1f; t > 0f; t -= Time.deltaTime / aTime)
        {
            Color newColor = new Color(0, 0, 0, Mathf.Lerp(aValue, alpha, t));
            panel.GetComponent<Image>().color = newColor;
            yield return null;
        }
        Destroy(panel);
    }

    /// <summary>
    /// Instaniate black panel and the go to scene parameter with a fade out effect
    /// </summary>
    /// <param name="sceneName"></param>
    public void GoToScene(string sceneName)
    {
        GameObject panel = Instantiate(fadeOutPanel, GameObject.FindGameObjectWithTag("Canvas").transform);
        // The panel starts at the prefab's alpha and darkens to opaque before the scene changes.
        StartCoroutine(FadeTo(1f, 0.3f, panel, sceneName));
    }

    /// <summary>
    /// Fade in effect and then go to scene parameter
    /// </summary>
    IEnumerator FadeTo(float aValue, float aTime, GameObject panel, string sceneName)
    {
        float alpha = panel.GetComponent<Image>().color.a;
        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime)
        {
            Color newColor = new Color(0, 0, 0, Mathf.Lerp(alpha, aValue, t));
            panel.GetComponent<Image>().color = newColor;
            yield return null;
        }
        // Single mode unloads the current scene, taking the panel with it. This object persists.
        SceneManager.LoadScene(sceneName, LoadSceneMode.Single);
    }

    private void Update()
    {
        // Take screenshots!!
        if (Input.GetKeyDown(KeyCode.P))
        {
            // name screenshots with sequential numbers
            ScreenCapture.CaptureScreenshot("ScreenShot" + counter.ToString() + ".png", 3);
            counter++;
        }

        Scene activeScene = SceneManager.GetActiveScene();

        // The scene name does not change until a fade finishes, so only one branch below matches
        // per key press.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // If we are in the main menu, exit game
            if (activeScene.name.Equals("MainMenu"))
            {
                FindObjectOfType<ButtonsListenerMenu>().WantsToExit();
            }

            // If we are in gameScene
            if (activeScene.name.Equals("Game"))
            {

                // If we are tutorial
                if(GameObject.FindGameObjectWithTag("BeforePanel"))
                {
                    GoToScene("MainMenu");
                }
                // If we are in real mode
                else
                {
                    // If pause panel is null, means we are not in pause panel, so execute button of pause
                    if (GameObject.FindGameObjectWithTag("PausePanel") == null)
                    {

                        // If endgame panel is null, we are in the middle of the fight
                        // We press the pause button normally
                        if(GameObject.FindGameObjectWithTag("EndGamePanel") == null)
                            GameObject.FindGameObjectWithTag("PauseButton").GetComponent<Button>().onClick.Invoke();
                        // If EndGamePanel is not null, means we are gameover, so we press the reset button
                        else
                            GameObject.FindGameObjectWithTag("RestartButton").GetComponent<Button>().onClick.Invoke();
                    }
                    // Otherwise, execute the continue button
                    else
                        GameObject.FindGameObjectWithTag("ContinueButton").GetComponent<Button>().onClick.Invoke();
                }
                
            }

            // If we are in get sqoins, go back to store
            if (activeScene.name.Equals("GetSqoins"))
            {
                GoToScene("Store");
            }

            // If we are in store, go back to menu
            if (activeScene.name.Equals("Store"))
            {
                GoToScene("MainMenu");
            }

            // If we are in credits, go back to menu
            if (activeScene.name.Equals("Credits"))
            {
                GoToScene("MainMenu");
            }

            // If we are in htp, go back to menu
            if (activeScene.name.Equals("HTP"))
            {
                GoToScene("MainMenu");
            }

        }
    }
}
