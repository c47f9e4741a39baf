/*
 * Update works in two modes. While canInteract is true it waits for a mouse press followed by a
 * release and launches the ball. After launch it keeps rescaling the velocity to the shared
 * GameManager.speed. Launch also resets that speed, turns on rotation and the bonus buttons
 * through objects found by tag, and splits the ball if split3 was set.
 */
using UnityEngine;

// Launches the ball as a slingshot: drag and release, it flies away from the drag.
// In flight it keeps its velocity at the length of GameManager.speed.

public class BallController : MonoBehaviour
{
    public bool canInteract = true;
    public bool split3;
    public float launchSpeed = 5f;

    private Rigidbody2D rb;
    private Vector2 dragStart;
    private bool dragging;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    void Update()
    {
        if (canInteract)
        {
            if (Input.GetMouseButtonDown(0))
            {
                dragStart = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                dragging = true;
            }
            else if (Input.GetMouseButtonUp(0) && dragging)
            {
                Vector2 dragEnd = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                dragging = false;
                // A press and release at the same point does not launch the ball.
                if ((dragStart - dragEnd).magnitude > 0f)
                {
                    // The direction is start minus end, so a drag towards the lower left sends the
                    // ball towards the upper right.
                    Launch((dragStart - dragEnd).normalized);
                }
            }
        }
        else if (rb.velocity.magnitude > 0f)
        {
            // Only a moving ball is rescaled. With speed 5, a velocity of (3,0) becomes (5,0).
            rb.velocity = rb.velocity.normalized * GameManager.speed;
        }
    }

    private void Launch(Vector2 direction)
    {
        // Resetting the shared speed undoes the speed-up from earlier hits for every ball.
        GameManager.speed = launchSpeed;
        rb.velocity = direction * launchSpeed;
        canInteract = false;

        GameObject.FindGameObjectWithTag("RotationController").GetComponent<RotControl>().canRotate = true;
        SessionManager sessionManager = GameObject.FindGameObjectWithTag("SessionManager").GetComponent<SessionManager>();
        sessionManager.SetBonusButtonsInteractible(true);

        if (split3)
        {
            // Cleared before splitting, so the split happens on the first launch only.
            split3 = false;
            sessionManager.GetComponent<BonusEffects>().Split(3);
        }
    }
}
