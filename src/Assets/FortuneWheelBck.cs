/*
 * Animates the lights around a wheel. Start takes the Image of the first childs.Length children,
 * and AnimateIdle then lights them one after another in an endless loop, giving each a random
 * color from colors. StopNWon starts AnimateWon, which alternates neighbouring lights between the
 * win color and white. It also tints the parent Image with that color at 0.66 alpha and stops the
 * idle loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FortuneWheelBck : MonoBehaviour
{
    /// <summary>
    /// Start fills this array from child indices 0 to 23 by default, so the object needs at least
    /// as many children as the array length.
    /// </summary>
    public Image[] childs = new Image[24];
    public Color[] colors;

    public Sprite unlit;
    public Sprite lit;

    void Start()
    {
        for (int i = 0; i < childs.Length; i++)
        {
            childs[i] = transform.GetChild(i).GetComponent<Image>();

        }
        StartCoroutine("AnimateIdle");
    }

    IEnumerator AnimateIdle()
    {
        int i = 0;
        while (true)
        {
            childs[i].sprite = lit;
            childs[i].color = colors[Random.Range(0, colors.Length)];

            // A 0.002-second wait is shorter than a frame, so in practice the loop advances about
            // one light per frame.
            yield return new WaitForSeconds(0.002f);
            if (++i == childs.Length)
                i = 0;
        }
    }

    IEnumerator AnimateWon(Color clr)
    {
        while (true)
        {
            // The lights are handled in pairs (0,1), (2,3) and so on; with an odd count, the last
            // light is never changed.
            for (int i = 1; i < childs.Length; i += 2)
            {
                childs[i].color = Color.white;
                childs[i - 1].color = clr;
            }

            yield return new WaitForSeconds(0.05f);

            for (int i = 1; i < childs.Length; i += 2)
            {
                childs[i - 1].color = Color.white;
                childs[i].color = clr;
            }

            yield return new WaitForSeconds(0.1f);
        }
    }
    public void StopNWon(Color clr)
    {
        StartCoroutine(AnimateWon(clr));
        Color x = clr;
        x.a = 0.66f;
        transform.parent.gameObject.GetComponent<Image>().color = x;

        // Stopping the coroutine by its name works because AnimateIdle was started by name.
        StopCoroutine("AnimateIdle");
    }
}
