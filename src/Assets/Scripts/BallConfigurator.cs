using UnityEngine;

public class BallConfigurator : MonoBehaviour
{
    // Start is called before the first frame update
    private int selectedSkin;
    public Sprite[] skins;
    void Start()
    {
        selectedSkin = SaveData.data.GetSelectedBall();
        transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = skins[selectedSkin];
    }
}
