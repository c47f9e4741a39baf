/*
 * At start, shows the saved selected ball's sprite, indexing skins by the stored selection number.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeSkinUpdater : MonoBehaviour
{
    public Sprite[] skins;

    void Start()
    {
        int sb = SaveData.data.GetSelectedBall();
        GetComponent<Image>().sprite = skins[sb];
    }
}
