/*
 * Deactivates its own GameObject when DisableMe is called.
 */
using UnityEngine;

public class NotEnough : MonoBehaviour
{
    public void DisableMe()
    {
        gameObject.SetActive(false);
    }
}
