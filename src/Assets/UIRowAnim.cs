/*
 * When rotate is set, the object spins around its z axis every frame. When shine is set, it also
 * runs Shine, which at random intervals sweeps one color across the child SpriteRenderers from the
 * last child to the first. Start halves speed once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIRowAnim : MonoBehaviour
{
    public bool rotate = true, shine = false;
    public float speed = 10f;

    public Color[] colors;
    public Color original;


    void Start()
    {
        if(shine)
        {
            StartCoroutine("Shine");
        }
        // For example, an Inspector speed of 10 becomes 5, so the object rotates 5 degrees per
        // second.
        speed /= 2;
    }

    void Update()
    {
        if (rotate)
        {
            transform.Rotate(Vector3.forward * Time.deltaTime * speed);
        }
    }

    IEnumerator Shine()
    {
        // The color is picked once, outside the loop, so every sweep uses the same color.
        Color chosen = colors[Random.Range(0, colors.Length)];
        while (true)
        {
            
            yield return new WaitForSeconds(Random.Range(1f, 5f));

            // The sweep starts at the last child. Each step colors one child, waits 0.01 seconds
            // and restores it to original, and it ends after child 0, so every child needs a
            // SpriteRenderer.
            int noChilds = transform.childCount - 1;
            do
            {
                transform.GetChild(noChilds).GetComponent<SpriteRenderer>().color = chosen;
                noChilds--;

                yield return new WaitForSeconds(.01f);
                transform.GetChild(noChilds + 1).GetComponent<SpriteRenderer>().color = original;
            }
            while (noChilds >= 0);

            yield return new WaitForSeconds(Random.Range(5f, 10f));
        }
    }
}
