using UnityEngine;

// A brick of a row: it takes some hits, scores for each and may give a coin and a bonus when it breaks

public class Brick : MonoBehaviour
{
    public bool bonusAffected;
    public int rangeMax;
    public int chanceOfGivingABonus = 10;
    public Color[] colors; // One colour for each count of hits left

    private int hits;
    private int chanceOfGivingACoin;
    private SessionManager sessionManager;

    public void setChanceOfGivingACoin(int chance)
    {
        chanceOfGivingACoin = chance;
    }

    void Start()
    {
        sessionManager = GameObject.FindGameObjectWithTag("SessionManager").GetComponent<SessionManager>();

        // Three colours headstart: at most 3 hits
        hits = Random.Range(1, bonusAffected ? Mathf.Min(rangeMax, 4) : rangeMax);
        UpdateColor();
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player" && hits > 0)
        {
            hits--;
            sessionManager.AddToScore(1);

            if (hits == 0)
            {
                if (Random.Range(0, 100) < chanceOfGivingACoin)
                {
                    sessionManager.ExtraCoin();
                }

                if (Random.Range(0, 100) < chanceOfGivingABonus)
                {
                    int bonusCode = Random.Range(1, 4); // 1 = SLOW DOWN, 2 = SPLIT, 3 = SHIELD
                    if (!sessionManager.BonusFull(bonusCode))
                    {
                        sessionManager.AddBonus(bonusCode);
                    }
                }

                Destroy(gameObject);
            }
            else
            {
                UpdateColor();
            }
        }
    }

    private void UpdateColor()
    {
        GetComponent<SpriteRenderer>().color = colors[Mathf.Min(hits, colors.Length) - 1];
    }
}
