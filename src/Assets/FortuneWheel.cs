using System.Collections;
using UnityEngine;

// The wheel on the roulette panel: when the panel opens it spins a short while and lands on a free headstart

public class FortuneWheel : MonoBehaviour
{
    public FortuneWheelBck wheelLights;
    public Color[] headstartColors = new Color[6]; // 1 - shield10; 2 - slow2x; 3 - secondLife; 4 - split3; 5 - extraRow; 6 - colors3
    public float spinTime = 2f;

    void OnEnable()
    {
        StartCoroutine(Spin());
    }

    IEnumerator Spin()
    {
        yield return new WaitForSeconds(spinTime);

        // Gives 1 to 6, as the maximum is excluded; won - 1 then indexes headstartColors.
        int won = Random.Range(1, 7);
        GameManager gameManager = FindObjectOfType<GameManager>();
        gameManager.wonBonus = true;
        gameManager.HeadstartChoice(won);
        // HeadstartChoice shows the price, so hiding it must come after that call.
        gameManager.priceNotifier.gameObject.SetActive(false); // won, it costs nothing
        wheelLights.StopNWon(headstartColors[won - 1]);
    }
}
