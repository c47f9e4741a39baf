using System;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

// Each test starts a fresh engine and a fresh save folder, then plays the game through example/'s scenes
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Each test gets its own save folder, so saves and screenshots from one test never reach
    /// another.
    /// </summary>
    protected readonly string dir = Directory.CreateTempSubdirectory("ludobomb").FullName;
    protected readonly StringWriter log = new StringWriter();

    protected GameTest()
    {
        // The engine is static; clearing it here drops any scene or object a previous test left
        // behind.
        Engine.Clear();
        Application.persistentDataPath = dir;
        // A fixed seed makes brick chances and the wheel land the same way on every run.
        UnityEngine.Random.InitState(7);
        // The ball list, save data and store controller are static, so they keep state between
        // tests unless reset here.
        GameManager.balls.Clear();
        SaveData.data = new PlayerData();
        // A fresh launch: the store has not started yet
        typeof(IAPManager).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // Everything the game prints is captured so tests can check messages, and Dispose can fail
        // a test that logged any exception.
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Engine.Clear();
        Directory.Delete(dir, true);
        // Any logged exception fails the test, even if every assertion passed.
        Xunit.Assert.DoesNotContain("Exception", log.ToString());
    }

    // Starts at the main menu with this saved progress; the tutorial is seen unless said otherwise
    protected void Start(int coins = 0, bool tutorialSeen = true, Action<PlayerData> with = null)
    {
        PlayerData data = new PlayerData();
        data.coins = coins;
        if (with != null) with(data);
        SaveData.Save(data);
        // Without this key the first game shows the tutorial panels, which stop play until each is
        // dismissed.
        if (tutorialSeen) PlayerPrefs.SetInt("firstTime", 1);
        Program.Start();
        Run("wait 0.3");
    }

    protected static void Run(params string[] lines)
    {
        foreach (string line in lines) Program.Run(line);
    }

    // From the menu to a launched ball, with these commands on the before panel
    protected static void PlayGame(params string[] beforePanel)
    {
        Run("click Play", "wait 0.7");
        Run(beforePanel);
        // Dragging from (0, 1) down to (0, -2) launches the ball.
        Run("click Play", "wait 0.1", "drag 0 1 0 -2", "wait 0.1");
    }

    protected static GameObject Obj(string name)
    {
        // Only active objects count, so a hidden panel gives null.
        return Engine.SceneObjects().Find(go => go.activeInHierarchy && go.name == name);
    }

    protected static string Text(string name) { return Obj(name).GetComponent<TextMeshProUGUI>().text; }
    protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
    protected static string Scene { get { return SceneManager.GetActiveScene().name; } }
    /// <summary>
    /// This reads the save file rather than SaveData.data, so it only shows coins that were
    /// actually saved.
    /// </summary>
    protected static int Coins { get { return SaveData.Load().coins; } }
    /// <summary>
    /// Four starting rings of 12 bricks give 48.
    /// </summary>
    protected static int Bricks { get { return Engine.SceneObjects().FindAll(go => go.name == "Brick").Count; } }
}
