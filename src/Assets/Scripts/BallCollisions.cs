using UnityEngine;

// Every hit speeds the balls up

public class BallCollisions : MonoBehaviour
{
    public float speedMultiplier = 1.01f;

    void OnCollisionEnter2D(Collision2D collision)
    {
        GameManager.speed *= speedMultiplier;
    }
}
