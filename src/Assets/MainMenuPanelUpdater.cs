/*
 * Fills the highscore and coin labels from saved data once, in Awake, so later changes are not
 * shown.
 */
using UnityEngine;
using TMPro;

public class MainMenuPanelUpdater : MonoBehaviour
{
    public TextMeshProUGUI highscoreUI;
    public TextMeshProUGUI coinsUI;

    
    void Awake()
    {
        highscoreUI.text = "Highscore: " + SaveData.data.GetHighScore();
        coinsUI.text = SaveData.data.GetCoins().ToString();
    }
}
