/*
 * Applies the three bonuses through state shared with GameManager. SlowDown cuts the static speed
 * that each ball's controller applies on its next Update. Split adds new balls from
 * SessionManager's prefab to GameManager.balls. Shield places one shield at the Pivot, and
 * isShielded reports whether that shield object still exists.
 */
using UnityEngine;

// What the bonuses do: slow the balls down, split them, put a shield around the rows

public class BonusEffects : MonoBehaviour
{
    public GameObject shieldPrefab;

    private GameObject shield;

    public void SlowDown(int percentage)
    {
        // Cuts speed by a percentage: 50 at speed 8 leaves 4.
        GameManager.speed -= GameManager.speed * percentage / 100f;
    }

    // Every ball becomes count balls, sent at even angles around its direction
    public void Split(int count)
    {
        GameObject ballPrefab = GetComponent<SessionManager>().ballPrefab;

        // A snapshot, so balls added during the loop are not split again.
        foreach (BallController ball in GameManager.balls.ToArray())
        {
            Vector2 velocity = ball.GetComponent<Rigidbody2D>().velocity;

            for (int i = 1; i < count; i++)
            {
                GameObject newBall = Instantiate(ballPrefab, ball.transform.position, Quaternion.identity);
                BallController controller = newBall.GetComponent<BallController>();
                controller.canInteract = false;
                newBall.GetComponent<BallCollisions>().speedMultiplier = ball.GetComponent<BallCollisions>().speedMultiplier;
                // Copy i is turned by 360·i/count degrees. With count 3 the copies go at 120° and
                // 240° while the original keeps 0°. A count of 1 or less adds no balls.
                newBall.GetComponent<Rigidbody2D>().velocity = Quaternion.Euler(0, 0, 360f * i / count) * velocity;
                GameManager.balls.Add(controller);
            }
        }
    }

    public void Shield(int hits)
    {
        // The hit count is set on the prefab before instantiating, so the new shield starts with
        // it.
        shieldPrefab.GetComponent<Shield>().hits = hits;
        shield = Instantiate(shieldPrefab, GameObject.FindGameObjectWithTag("Pivot").transform.position, Quaternion.identity);
    }

    public bool isShielded()
    {
        return shield != null;
    }
}
