/*
 * Drives the game from a script of text commands, read one per line from the file named by the
 * first argument or from standard input. Each command is echoed and passed to Run, which turns it
 * into simulated input such as clicks, key presses, drags, collisions, trigger entries and ad
 * outcomes, then advances frames through Engine. Start registers the scenes and loads the first
 * one before any command runs. An exception from a command is printed and the next line still
 * runs. The loop ends on "quit", at the end of input, or once Application.hasQuit is set.
 */
using System;
using System.Globalization;
using System.IO;
using GoogleMobileAds.Api;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Plays Unity's part: starts the game at MainMenu, runs frames at 60 a second and feeds the player's input,
// a command a line, from standard input or from the file named as the argument.
public static class Program
{
    /// <summary>
    /// One frame's length in seconds; "wait" divides by it to turn seconds into a frame count.
    /// </summary>
    const float FrameTime = 1f / 60f;

    public static int Main(string[] args)
    {
        TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
        Start();
        // hasQuit is tested before ReadLine, so no further line is consumed once the game has
        // quit.
        for (string line; !Application.hasQuit && (line = input.ReadLine()) != null;)
        {
            // Blank lines and lines starting with '#' are skipped without being echoed.
            if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try
            {
                // Run returns false on "quit" or when the command made the game quit.
                if (!Run(line)) break;
            }
            catch (Exception e)
            {
                // A bad command, such as "key Foo" where Enum.Parse throws, is only reported; the
                // script goes on with its next line.
                Console.WriteLine("Exception: " + e);
            }
        }
        return 0;
    }

    public static void Start()
    {
        Scenes.Register();
        Engine.LoadFirstScene();
        Frames(1);
    }

    // Runs one command; false to stop
    public static bool Run(string line)
    {
        // Runs of spaces are dropped, and rest joins the remaining words with single spaces, so
        // "click How  to play" looks for the button "How to play". A one-word line gives an empty
        // rest.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string rest = string.Join(" ", words, 1, words.Length - 1);
        switch (words[0])
        {
            case "click": Click(rest); break;
            case "key":
                // The key name must match a KeyCode member exactly; an unknown name throws, and
                // Main reports it.
                Engine.PressKey(Enum.Parse<KeyCode>(rest));
                Frames(1);
                break;
            case "drag":
                // Reads the four numbers after "drag" as x1 y1 x2 y2, using invariant culture so
                // '.' is always the decimal point. With fewer than four numbers p[3] throws; extra
                // numbers are ignored.
                float[] p = Array.ConvertAll(words[1..], w => float.Parse(w, CultureInfo.InvariantCulture));
                Drag(new Vector3(p[0], p[1], 0), new Vector3(p[2], p[3], 0));
                break;
            case "hit": Hit(rest); break;
            case "fall": Fall(); break;
            // "ad" followed by anything other than "fail" or "skip" falls through to the
            // unknown-command branch.
            case "ad" when rest == "fail": AdNetwork.FailNextLoad(); break;
            case "ad" when rest == "skip": AdNetwork.CloseNextAdEarly(); break;
            // Seconds are rounded to whole frames: "wait 0.5" gives 0.5 / (1/60) = 30 frames, and
            // "wait 0.01" gives 0.6, which rounds to 1.
            case "wait": Frames((int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) / FrameTime)); break;
            case "show": Show(); break;
            case "quit": return false;
            default: Console.WriteLine("Unknown command: " + words[0]); break;
        }
        return !Application.hasQuit;
    }

    public static void Frames(int count)
    {
        // Stops early when a frame makes the game quit.
        for (int i = 0; i < count && !Application.hasQuit; i++) Engine.Frame(FrameTime);
    }

    static GameObject Find(Predicate<GameObject> match)
    {
        // Only active objects count, and the first match in Engine's object order wins.
        return Engine.SceneObjects().Find(go => go.activeInHierarchy && match(go));
    }

    static void Click(string name)
    {
        // The button is matched by exact name. The checks run in order (missing, covered,
        // disabled), and a frame passes whichever way the check ends.
        GameObject go = Find(o => o.name == name && o.GetComponent<Button>() != null);
        if (go == null) Console.WriteLine("No button " + name);
        else if (Covered(go.transform)) Console.WriteLine(name + " is covered");
        else if (!go.GetComponent<Button>().interactable) Console.WriteLine(name + " is disabled");
        else go.GetComponent<Button>().onClick.Invoke();
        Frames(1);
    }

    // True when an active panel stretched over its parent is drawn after the button: depth first through the
    // canvas, a later sibling on top; a panel never covers its own children
    static bool Covered(Transform button)
    {
        // drawn becomes true once the walk reaches the button. Only panels met after that point
        // count as drawn on top.
        bool drawn = false;
        return Covers(button.root, button, ref drawn);
    }

    static bool Covers(Transform t, Transform button, ref bool drawn)
    {
        // The walk does not descend into the button's own children, so they are never tested as
        // covering it.
        if (t == button)
        {
            drawn = true;
            return false;
        }
        // An inactive object hides its whole subtree, so hidden panels never cover anything.
        if (!t.gameObject.activeInHierarchy) return false;
        RectTransform rect = t as RectTransform;
        Image image = t.GetComponent<Image>();
        // The anchors must be exactly (0,0) and (1,1), which is what Scenes.Panel sets. An
        // ancestor panel is met while drawn is still false, so it fails this test.
        if (drawn && image != null && image.enabled && rect != null && rect.anchorMin.Equals(Vector2.zero) && rect.anchorMax.Equals(new Vector2(1f, 1f))) return true;
        for (int i = 0; i < t.childCount; i++)
        {
            if (Covers(t.GetChild(i), button, ref drawn)) return true;
        }
        return false;
    }

    static void Drag(Vector3 from, Vector3 to)
    {
        // Eleven pressed positions go from i = 0 to 10, one frame each, then a release at the end
        // point. Dragging from (0,0) to (10,0) presses at x = 0, 1, ..., 10 and takes 12 frames in
        // all.
        for (int i = 0; i <= 10; i++)
        {
            Engine.SetMouse(from + (to - from) * (i / 10f), true);
            Frames(1);
        }
        Engine.SetMouse(to, false);
        Frames(1);
    }

    static bool Collides(GameObject go)
    {
        Collider2D collider = go.GetComponent<Collider2D>();
        return collider != null && collider.enabled;
    }

    static GameObject FirstBall()
    {
        // The ball is the first active object tagged "Player" whose Collider2D is enabled.
        return Find(o => o.tag == "Player" && Collides(o));
    }

    // The first ball collides with the first object whose name starts with name
    static void Hit(string name)
    {
        GameObject ball = FirstBall();
        // The target is matched by name prefix, excluding the ball itself and anything without an
        // enabled collider.
        GameObject target = Find(o => o.name.StartsWith(name) && o != ball && Collides(o));
        if (ball == null || target == null)
        {
            Console.WriteLine("Nothing to hit");
            return;
        }
        Collide(ball, target);
    }

    static void Collide(GameObject ball, GameObject target)
    {
        // Each side gets OnCollisionEnter2D with a Collision2D naming the other, so both the
        // ball's and the target's scripts react to the hit.
        ball.SendMessage("OnCollisionEnter2D", new Collision2D(target));
        target.SendMessage("OnCollisionEnter2D", new Collision2D(ball));
        Frames(1);
    }

    // The first ball goes through the outer trigger; a standing shield stops it first
    static void Fall()
    {
        GameObject ball = FirstBall();
        // Any active shield with an enabled collider takes the hit first, so the ball is not lost
        // while one stands.
        GameObject shield = Find(o => o.GetComponent<Shield>() != null && Collides(o));
        if (ball != null && shield != null)
        {
            Console.WriteLine("The shield stops the ball");
            Collide(ball, shield);
            return;
        }
        // The trigger is found without checking its collider, unlike the ball and shield.
        GameObject trigger = Find(o => o.GetComponent<Trigger>() != null);
        if (ball == null || trigger == null)
        {
            Console.WriteLine("No ball to lose");
            return;
        }
        // Both objects get OnTriggerEnter2D, each passed the other's collider.
        trigger.SendMessage("OnTriggerEnter2D", ball.GetComponent<Collider2D>());
        ball.SendMessage("OnTriggerEnter2D", trigger.GetComponent<Collider2D>());
        Frames(1);
    }

    static void Show()
    {
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        foreach (GameObject go in Engine.SceneObjects())
        {
            if (!go.activeInHierarchy) continue;
            TextMeshProUGUI tmp = go.GetComponent<TextMeshProUGUI>();
            Text text = go.GetComponent<Text>();
            Button button = go.GetComponent<Button>();
            // When an object has both a TextMeshProUGUI and a Text, only the TextMeshProUGUI text
            // is printed.
            if (tmp != null || text != null) Console.WriteLine("  " + go.name + ": " + (tmp != null ? tmp.text : text.text));
            if (button != null) Console.WriteLine("  [" + go.name + "]" + (button.interactable ? "" : " (disabled)"));
        }
    }
}
