/*
 * Loads the scene with the given build index at once, with no fade.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class ExitScenePanel : MonoBehaviour
{
    public void FadeToScene(int sceneIndex) { SceneManager.LoadScene(sceneIndex); }
}
