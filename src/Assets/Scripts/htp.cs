/*
 * Tells the tagged SceneManage about scene entry on enable; Click plays the button sound and loads
 * MainMenu.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class htp : MonoBehaviour
{
    void OnEnable()
    {
        GameObject.FindGameObjectWithTag("SceneTransitionManager").GetComponent<SceneManage>().EnteredScene();
    }
    public void Click()
    {
        FindObjectOfType<AudioManager>().Play("Button");
        FindObjectOfType<SceneManage>().GoToScene("MainMenu");
    }
}
