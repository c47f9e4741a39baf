/*
 * A kill zone: a Player-tagged object that enters it has its circle collider disabled, is reported
 * to GameManager.LostBall and is destroyed two seconds later.
 */
using UnityEngine;

public class Trigger : MonoBehaviour
{
    public GameManager gameManager;
    // Start is called before the first frame update
    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
    }
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            collision.gameObject.GetComponent<CircleCollider2D>().enabled = false;
            gameManager.LostBall(collision.gameObject.GetComponent<BallController>());
            Destroy(collision.gameObject, 2f);
        }
    }
}
