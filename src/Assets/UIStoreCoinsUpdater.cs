/*
 * Keeps this label showing the saved coin count. It also offers public actions that add 1000
 * coins, or that replace the save data with a new PlayerData and save it.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class UIStoreCoinsUpdater : MonoBehaviour
{
    int coins;
    int c;
    TextMeshProUGUI txt;
    void Start()
    {
        txt = GetComponent<TextMeshProUGUI>();
    }

    private void Update()
    {
        // Rewritten every frame, so a coin change made by any code shows up on the next frame.
        txt.text = SaveData.data.GetCoins().ToString();
    }

    public void AddThousand()
    {
        SaveData.data.SetCoins(SaveData.data.GetCoins() + 1000);
    }

    public void ResetGameData()
    {
        SaveData.data = new PlayerData();
        SaveData.Save(SaveData.data);
    }
}
