/*
 * Drives the game through its scenes one feature at a time. Each [Fact] starts at the main menu
 * through GameTest.Start with chosen saved progress, sends text commands such as click, key, wait,
 * drag, hit and fall, and then checks scene names, texts, colours, saved coins and engine state.
 * Obj only finds active objects, so Assert.Null on it means a panel is hidden as well as
 * destroyed. Ad outcomes are set through AdNetwork, whose FailNextLoad and CloseNextAdEarly each
 * apply only to the next load or show. Purchases are approved through
 * UnityPurchasing.ApproveNextPurchase.
 */
using System;
using System.IO;
using GoogleMobileAds.Api;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

// One short test for each job of ../shared/JOBS.md, played from the start as a player would
public class JobTests : GameTest
{
    /// <summary>
    /// Looks up the named Sound in the persisted AudioManager, whose Awake gives each Sound its own
    /// AudioSource, so isPlaying tells whether that one clip is sounding. A name that is not in
    /// sounds makes Array.Find return null, and reading .source then throws.
    /// </summary>
    static AudioSource Source(string name) { return Array.Find(Find<AudioManager>().sounds, s => s.name == name).source; }
    /// <summary>
    /// Reads the Image colour of the active object with that name, and throws if no such object is
    /// active, because Obj then returns null.
    /// </summary>
    static Color Colour(string name) { return Obj(name).GetComponent<Image>().color; }

    [Fact]
    public void J01_StartKeepsTheManagersAndShowsTheSavedProgress()
    {
        // Coins and highscore are written to the save file before the menu loads, so both texts
        // must come from the saved progress; music plays because AudioManager.Start calls
        // UnmuteMusic, which plays every looping sound.
        Start(coins: 42, with: d => d.highScore = 7);
        Assert.Equal("42", Text("Coins"));
        Assert.Equal("Highscore: 7", Text("Highscore"));
        Assert.Null(Obj("FadePanel"));
        Assert.True(Source("Music").isPlaying);
        // Kept so that, after the round trip through the Store, the test can check that the same
        // SaveData object survived instead of a new one being made.
        SaveData saveData = Find<SaveData>();

        Run("click Store", "wait 0.4");
        // At 0.4 s the scene change is still under way and the fade panel is expected to be more
        // than half opaque; the later waits let the change finish.
        Assert.True(Obj("FadePanel").GetComponent<Image>().color.a > 0.5f);
        Run("wait 0.3", "key Escape", "wait 0.7");
        Assert.Equal("MainMenu", Scene);
        Assert.Same(saveData, Find<SaveData>());
        // Each manager that persists between scenes must exist exactly once after the menu loads
        // again; Admob's and AudioManager's Awake destroy a second copy, and this count checks
        // that.
        foreach (string kept in new[] { "SaveData", "SceneManage", "AudioManager", "IAPManager", "Admob" })
        {
            Assert.Single(Engine.SceneObjects().FindAll(go => go.name == kept));
        }
    }

    [Fact]
    public void J02_NavigationReachesEachSceneAndComesBack()
    {
        Start();
        // Each trip alternates a command with the scene expected one second after it, e.g. the
        // Store trip goes Store, then GetSqoins through +, then back out with Escape twice.
        string[][] trips =
        {
            new[] { "click Play", "Game", "key Escape", "MainMenu" },
            new[] { "click Store", "Store", "click +", "GetSqoins", "key Escape", "Store", "key Escape", "MainMenu" },
            new[] { "click Credits", "Credits", "click Back", "MainMenu", "click Credits", "Credits", "key Escape", "MainMenu" },
            new[] { "click How to play", "HTP", "click Back", "MainMenu", "click How to play", "HTP", "key Escape", "MainMenu" },
        };
        foreach (string[] trip in trips)
        {
            // Steps by two: trip[i] is the command and trip[i + 1] is the scene name.
            for (int i = 0; i < trip.Length; i += 2)
            {
                Run(trip[i], "wait 1");
                Assert.Equal(trip[i + 1], Scene);
            }
        }
    }

    [Fact]
    public void J03_SettingsMuteMusicAndEffectsInEveryScene()
    {
        Start();
        // Before Settings is opened the Music switch is expected to be not interactable; the same
        // is checked after Settings is closed at the end.
        Assert.False(Obj("Music").GetComponent<Button>().interactable);
        Run("click Settings", "click Music", "click FX");
        Assert.False(Source("Music").isPlaying);
        Assert.Equal("switch1", Obj("Music").GetComponent<Image>().sprite.name);
        Assert.Equal("switch3", Obj("FX").GetComponent<Image>().sprite.name);
        // The click sound is stopped by hand, so isPlaying can only be true later if a new click
        // was played; with muteFX set, AudioManager.Play returns early for every non-looping
        // sound.
        Source("Button").Stop();
        Run("click Store", "wait 0.7");
        Assert.False(Source("Button").isPlaying);

        // The menu scene is loaded again, and its switch sprites must still show the muted state,
        // so the setting survives the scene load.
        Run("key Escape", "wait 0.7");
        Assert.Equal("switch1", Obj("Music").GetComponent<Image>().sprite.name);
        Assert.Equal("switch3", Obj("FX").GetComponent<Image>().sprite.name);
        // Settings is clicked a second time to close it, after which the Music switch is again not
        // interactable.
        Run("click Settings", "click Music", "click FX", "click Settings");
        Assert.True(Source("Music").isPlaying);
        Assert.True(Source("Button").isPlaying);
        Assert.Equal("switch0", Obj("Music").GetComponent<Image>().sprite.name);
        Assert.False(Obj("Music").GetComponent<Button>().interactable);
    }

    [Fact]
    public void J04_EscapeOpensTheExitPanel()
    {
        Start();
        Run("key Escape");
        Assert.NotNull(Obj("Exit panel"));
        // No must close the panel without quitting; only Yes sets Application.hasQuit.
        Run("click No");
        Assert.Null(Obj("Exit panel"));
        Assert.False(Application.hasQuit);
        Run("key Escape", "click Yes");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void J05_HeadstartsShowTheirPriceAndToggle()
    {
        Start(coins: 200);
        Run("click Play", "wait 0.7");
        // Names and prices are parallel arrays, in the same order as the colours in
        // FortuneWheel.headstartColors: Shield10 costs 100, Slow2x costs 200, and so on.
        string[] names = { "Shield10", "Slow2x", "SecondLife", "Split3", "ExtraRow", "Colors3" };
        string[] prices = { "-100", "-200", "-160", "-80", "-280", "-180" };
        Assert.Equal(Color.white, Colour("Shield10"));
        for (int i = 0; i < 6; i++)
        {
            // ExtraRow (index 4) is left out of the loop: its price, 280, is above the 200 coins
            // given, and after the loop it is checked as not interactable.
            if (i == 4) continue;
            Run("click " + names[i]);
            Assert.Equal(prices[i], Text("Price notice"));
            Assert.Equal(new Color(1f, 0.8f, 0f), Colour(names[i]));
        }
        // Colors3 was the last headstart selected in the loop, so this second click deselects it:
        // the notice hides and the colour goes back to white.
        Run("click Colors3");
        Assert.Null(Obj("Price notice"));
        Assert.Equal(Color.white, Colour("Colors3"));
        Assert.False(Obj("ExtraRow").GetComponent<Button>().interactable);
        // Clicking the disabled ExtraRow must not select it, so no price notice appears.
        Run("click ExtraRow");
        Assert.Null(Obj("Price notice"));
    }

    [Fact]
    public void J06_PlayStartsTheGameWithTheHeadstartPaid()
    {
        // Ball 3 is marked bought and selected in the save, so the game must show the ball3
        // sprite.
        Start(coins: 500, with: d => { d.ballsBought[3] = true; d.selectedBall = 3; });
        Run("click Play", "wait 0.7", "click ExtraRow", "click Play", "wait 0.1");
        Generator generator = Find<Generator>();
        // ExtraRow gives five rows of 12 bricks, one more ring than the 48 bricks J09 counts
        // without a headstart.
        Assert.Equal(5, generator.numRows);
        for (int i = 0; i < 5; i++) Assert.Equal(12, generator.rows[i].transform.childCount);
        // 500 coins minus ExtraRow's 280 leaves 220, so the price is taken when Play is pressed.
        Assert.Equal(220, Coins);
        Assert.Equal("1", Text("Balls"));
        Assert.Equal("ball3", Obj("Skin").GetComponent<SpriteRenderer>().sprite.name);
        Assert.NotNull(Find<RotControl>());
        Assert.Null(Obj("Before panel"));
    }

    [Fact]
    public void J07_FirstGameShowsTheTutorialStepByStep()
    {
        // With tutorialSeen false the firstTime key is not set, so this counts as the first game.
        Start(tutorialSeen: false);
        Run("click Play", "wait 0.7", "click Play", "wait 0.1");
        Assert.NotNull(Obj("Drag and release panel"));
        Assert.False(Find<BallController>().enabled);
        // The waits of 5.1, 8.1 and 4.1 seconds each end a little after the moment the next
        // tutorial panel is expected; while a panel shows, time is frozen.
        Run("click OK", "drag 0 1 0 -2", "wait 5.1");
        Assert.True(Find<BallController>().enabled);
        Assert.NotNull(Obj("Swipe to rotate panel"));
        Assert.Equal(0f, Time.timeScale);
        Run("click OK", "wait 8.1");
        Assert.NotNull(Obj("Speedometer panel"));
        Run("click OK", "wait 4.1");
        Assert.NotNull(Obj("Bonuses panel"));
        Assert.True(Obj("Bonus slowdown").GetComponent<Button>().interactable);
        Assert.True(Obj("Bonus split").GetComponent<Button>().interactable);
        Assert.True(Obj("Bonus shield").GetComponent<Button>().interactable);
        Assert.False(Find<RotControl>().enabled);
        Run("click OK");
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Find<RotControl>().enabled);

        // The second game, reached through Pause and Restart, must not show the tutorial again.
        Run("click Pause", "click Restart", "wait 0.7", "click Play", "wait 0.1");
        Assert.Null(Obj("Drag and release panel"));
    }

    [Fact]
    public void J08_DragLaunchesTheBallThenTurnsTheRings()
    {
        // With upgradedValue[0] set to 2, the drag must launch the ball upward at 5 units per
        // second, after which launching is locked and ring rotation is allowed.
        Start(with: d => d.upgradedValue[0] = 2);
        Run("click Play", "wait 0.7", "click Play", "wait 0.1", "drag 0 1 0 -2");
        Vector2 velocity = Find<BallController>().GetComponent<Rigidbody2D>().velocity;
        Assert.Equal(5f, velocity.y, 3);
        Assert.False(Find<BallController>().canInteract);
        Assert.True(Find<RotControl>().canRotate);

        Row[] rows = Find<Generator>().rows;
        // rotation.z is the quaternion's z component, not an angle in degrees, so only a change is
        // checked, not its size.
        float before = rows[0].transform.rotation.z;
        Run("drag 3 0 0 3", "wait 0.5");
        Assert.NotEqual(before, rows[0].transform.rotation.z);
        Assert.NotEqual(before, rows[3].transform.rotation.z);
        Assert.NotEqual(0f, Obj("Pointer").transform.rotation.z);
        // The speedometer values are pinned for the speed at launch; setting GameManager.speed to
        // 2 must turn the slowdown circle red within one frame.
        Assert.Equal(0.135f, Obj("Speed fill").GetComponent<Image>().fillAmount, 3);
        Assert.Equal(Color.green, Colour("Slowdown circle"));
        GameManager.speed = 2f;
        Run("wait 0.1");
        Assert.Equal(Color.red, Colour("Slowdown circle"));
    }

    [Fact]
    public void J09_HitsScoreSpeedUpAndBreakBricks()
    {
        Start();
        PlayGame();
        float speed = GameManager.speed;
        // Brick adds 1 to the score for each hit, and BallCollisions multiplies GameManager.speed
        // by speedMultiplier (1.01) on each collision, so one hit gives speed * 1.01.
        Run("hit Brick", "wait 0.1");
        Assert.Equal("1", Obj("Score").GetComponent<Text>().text);
        Assert.Equal(speed * 1.01f, GameManager.speed, 4);
        // Brick draws its hits with Random.Range(1, rangeMax), so one brick may need several hits;
        // the loop hits until a brick breaks, at most ten times, and then expects 47 of the 48.
        for (int i = 0; i < 10 && Bricks == 48; i++) Run("hit Brick");
        Assert.Equal(47, Bricks);
    }

    [Fact]
    public void J10_ClearingTheInnerRingBringsANewOuterRing()
    {
        Start();
        PlayGame();
        Generator generator = Find<Generator>();
        Row inner = generator.rows[0], second = generator.rows[1];
        for (int i = 0; i < 100 && inner.transform.childCount > 0; i++) Run("hit Brick");
        float speed = GameManager.speed;
        Run("wait 0.1");
        // Clearing a whole ring is expected to multiply the speed by 1.05 within the next frame.
        Assert.Equal(speed * 1.05f, GameManager.speed, 3);
        // Uses the Unity object comparison, which is true for a destroyed object, not a plain null
        // test.
        Assert.True(inner == null);
        // The rings shift inward: the old second ring becomes rows[0], and a new ring of 12 bricks
        // fills rows[3].
        Assert.Same(second, generator.rows[0]);
        Assert.Equal(12, generator.rows[3].transform.childCount);
        Assert.True(int.Parse(Text("Sqoins")) >= 1);
        Assert.Equal(1, SaveData.Load().maxRows);
    }

    [Fact]
    public void J11_BonusesSlowSplitAndShield()
    {
        Start();
        PlayGame();
        SessionManager session = Find<SessionManager>();
        // AddBonus is called directly with the same codes a breaking Brick draws with
        // Random.Range(1, 4): 1 slow down, 2 split, 3 shield.
        for (int code = 1; code <= 3; code++) session.AddBonus(code);
        Assert.Equal(Color.green, Colour("Split slot"));
        Assert.True(Obj("Bonus split").GetComponent<Button>().interactable);

        float speed = GameManager.speed;
        Run("click Bonus slowdown");
        // Slowdown must cut the speed to three quarters, and split must add a second ball and then
        // disable its button.
        Assert.Equal(speed * 0.75f, GameManager.speed, 3);
        Run("click Bonus split");
        Assert.Equal(2, GameManager.balls.Count);
        Assert.False(Obj("Bonus split").GetComponent<Button>().interactable);
        Run("click Bonus shield", "wait 0.5");
        // The shield starts with 5 hits; a fall uses one and loses no ball, and four hits on it
        // use up the remaining 4, which removes the shield and its counter.
        Assert.Equal("5", Text("Shield hits"));
        Run("fall");
        Assert.Equal("4", Text("Shield hits"));
        Assert.Equal(2, GameManager.balls.Count);
        for (int i = 0; i < 4; i++) Run("hit Shield");
        Assert.Null(Obj("Shield"));
        Assert.Null(Obj("Shield hits"));
    }

    [Fact]
    public void J12_LosingTheLastBallEndsTheGame()
    {
        Start(coins: 10, with: d => d.highScore = 1);
        PlayGame();
        // Two brick hits give a score of 2, above the saved highscore of 1. CoinsWon is read
        // before the last ball falls, and the saved coins must then be 10 plus that amount.
        Run("hit Brick", "hit Brick", "wait 0.1");
        int won = Find<SessionManager>().CoinsWon();
        Run("fall", "wait 0.1");
        Assert.Equal("SCORE: 2", Text("End score"));
        Assert.Equal(10 + won, Coins);
        Assert.Equal(2, SaveData.Load().highScore);
        Assert.NotNull(Obj("New highscore"));
        Assert.Equal(1, SaveData.Load().maxBalls);
        Assert.Null(Obj("Pause"));
    }

    [Fact]
    public void J13_PauseAndContinueByButtonAndEscape()
    {
        Start();
        // Clicking Pause while the before panel is still up is expected to log "Pause is covered"
        // instead of pausing.
        PlayGame("click Pause");
        Assert.Contains("Pause is covered", log.ToString());
        // Both ways in and out of pause (the buttons, and Escape twice) must freeze time and
        // disable RotControl, then restore both.
        foreach (string[] pair in new[] { new[] { "click Pause", "click Continue" }, new[] { "key Escape", "key Escape" } })
        {
            Run(pair[0]);
            Assert.Equal(0f, Time.timeScale);
            Assert.False(Find<RotControl>().enabled);
            Assert.NotNull(Obj("Pause panel"));
            Run(pair[1]);
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Find<RotControl>().enabled);
            Assert.Null(Obj("Pause panel"));
        }
        // After the last ball falls, Escape is expected to go back to the before panel and leave
        // no end panel.
        Run("fall", "wait 0.1", "key Escape", "wait 0.7");
        Assert.NotNull(Obj("Before panel"));
        Assert.Null(Obj("End panel"));
    }

    [Fact]
    public void J14_MenuFromThePausePanelThenAGameStartsClean()
    {
        Start();
        PlayGame();
        Run("click Pause", "click Menu", "wait 0.7");
        Assert.Equal("MainMenu", Scene);
        Run("click Play", "wait 0.7", "click Play", "wait 0.1");
        Assert.Equal("1", Text("Balls"));

        // adsShown counts every ad shown. A restart after a lost game adds one interstitial; after
        // SetAdsFree(true) the next restart adds none.
        int shown = AdNetwork.adsShown;
        Run("drag 0 1 0 -2", "fall", "wait 0.1", "click Restart", "wait 0.7");
        Assert.Equal(shown + 1, AdNetwork.adsShown);
        Assert.NotNull(Obj("Before panel"));
        SaveData.data.SetAdsFree(true);
        Run("click Play", "wait 0.1", "drag 0 1 0 -2", "fall", "wait 0.1", "click Restart", "wait 0.7");
        Assert.Equal(shown + 1, AdNetwork.adsShown);
        Run("click Play", "wait 0.1", "drag 0 1 0 -2", "fall", "wait 0.1", "click Exit", "wait 0.7");
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void J15_RewardedAdDoublesTheCoinsWon()
    {
        Start(coins: 10);
        PlayGame();
        // ExtraCoin makes the coins won 1, which the fall saves, giving 11.
        Find<SessionManager>().ExtraCoin();
        Run("fall", "wait 0.1");
        Assert.Equal(11, Coins);
        // The double-coins request answers with a result ending in 2. With CloseNextAdEarly,
        // RewardedAd.Show skips the reward callback, so the close handler in Admob sends Skipped2;
        // with FailNextLoad it sends Failed2. The third ad is watched, so Reward2 doubles the 1
        // coin won to 2 and the saved total to 12.
        AdNetwork.CloseNextAdEarly();
        Run("click Double coins");
        Assert.Equal("Ad Skipped.", Text("Double coins notice"));
        AdNetwork.FailNextLoad();
        Run("click Double coins");
        Assert.Equal("Failed. Check your Network connection.", Text("Double coins notice"));
        Assert.Equal(11, Coins);
        Run("click Double coins");
        Assert.Equal("DOUBLED", Text("Double coins notice"));
        Assert.Equal("2", Text("Sqoins won"));
        Assert.Equal(12, Coins);
        Assert.Null(Obj("Double coins"));
        Assert.NotNull(Obj("Doubled text"));
    }

    [Fact]
    public void J16_RewardedAdSpinsTheWheelForAFreeHeadstart()
    {
        Start(coins: 0);
        Run("click Play", "wait 0.7");
        // The first ad fails to load and the second is closed early, so neither opens the roulette
        // panel.
        AdNetwork.FailNextLoad();
        Run("click Win a headstart");
        Assert.Equal("Ad unavailable. Check your Network connection.", Text("Ad warning"));
        AdNetwork.CloseNextAdEarly();
        Run("click Win a headstart");
        Assert.Null(Obj("Roulette panel"));

        // The third ad is watched; 2.5 s is past FortuneWheel.spinTime of 2, so Spin has already
        // set wonBonus, chosen a headstart and hidden the price notice.
        Run("click Win a headstart", "wait 2.5");
        Assert.True(Find<GameManager>().wonBonus);
        Assert.Null(Obj("Price notice"));
        Run("click Slow2x");
        Assert.Contains("Slow2x is covered", log.ToString());
        Assert.Null(Obj("Price notice"));
        Assert.Equal(0.66f, Colour("Roulette panel").a, 2);
        Run("click Play", "wait 0.1");
        // The headstart came from the wheel, so starting the game leaves the 0 coins untouched.
        Assert.Equal(0, Coins);
    }

    [Fact]
    public void J17_StoreBuysAndSelectsBalls()
    {
        Start(coins: 150);
        Run("click Store", "wait 0.7");
        Assert.False(Obj("Buy ball 2").GetComponent<Button>().interactable);
        // ClickedButton is called directly because Buy ball 2 is not interactable with 150 coins;
        // the Not enough message must show and nothing may be spent or bought.
        Obj("Ball 2").GetComponent<BallItem>().ClickedButton();
        Assert.NotNull(Obj("Not enough"));
        Assert.Equal(150, Coins);
        Assert.False(SaveData.Load().ballsBought[2]);

        // The first click buys ball 1 for 100 coins (150 down to 50); the second click on the same
        // button selects it, and ball 0's label goes back to SELECT.
        Run("click Buy ball 1");
        Assert.Equal(50, Coins);
        Assert.True(SaveData.Load().ballsBought[1]);
        Assert.Equal("SELECT", Obj("Buy ball 1").transform.GetChild(2).GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("50", Text("Coins"));
        Run("click Buy ball 1");
        Assert.Equal(1, SaveData.Load().selectedBall);
        Assert.Equal("SELECTED", Obj("Buy ball 1").transform.GetChild(2).GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("SELECT", Obj("Buy ball 0").transform.GetChild(2).GetComponent<TextMeshProUGUI>().text);

        Run("click Exit", "wait 0.7", "click Play", "wait 0.7");
        // The selected ball's sprite must show on the before panel, and its button leads to the
        // Store.
        Assert.Equal("ball1", Obj("Change skin").GetComponent<Image>().sprite.name);
        Run("click Change skin", "wait 0.7");
        Assert.Equal("Store", Scene);
    }

    [Fact]
    public void J18_PurchasesAreUnpaidUnlessApproved()
    {
        Start(coins: 0);
        Run("click Store", "wait 0.7", "click +", "wait 0.7");
        Assert.Equal("$0.99", Obj("Buy coins_1000").transform.GetChild(0).GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("$2.99", Obj("Buy no_ads").transform.GetChild(0).GetComponent<TextMeshProUGUI>().text);
        // A purchase that was not approved beforehand is expected to fail as PaymentDeclined and
        // leave the coins unchanged.
        Run("click Buy coins_1000");
        Assert.Contains("OnPurchaseFailed: FAIL. Product: 'coins_1000', PurchaseFailureReason: PaymentDeclined", log.ToString());
        Assert.Equal(0, Coins);

        // Once approved, coins_3000 must add 3000 coins and also set adsFreeVersion.
        UnityPurchasing.ApproveNextPurchase("coins_3000");
        Run("click Buy coins_3000");
        Assert.Equal(3000, Coins);
        Assert.True(SaveData.Load().adsFreeVersion);
        Run("click Restore");
        Assert.Contains("RestorePurchases FAIL. Not supported on this platform", log.ToString());
    }

    [Fact]
    public void J19_RewardedAdGivesAHundredCoins()
    {
        Start(coins: 0);
        // A watched rewarded ad for the coins screen must add 100 coins. The commands ad skip and
        // ad fail then make the next ad be skipped or fail, each with its own message, and the
        // coins stay at 100.
        Run("click Store", "wait 0.7", "click +", "wait 0.7", "click Watch ad");
        Assert.Equal(100, Coins);
        Assert.Equal("Thank you for watching ads. They help us make more games!", Text("Warning"));
        Run("ad skip", "click Watch ad");
        Assert.Equal("Ad Skipped. No reward this time!", Text("Warning"));
        Run("ad fail", "click Watch ad");
        Assert.Equal("Ad unavailable. Make sure you are connected to a network.", Text("Warning"));
        Assert.Equal(100, Coins);
    }

    [Fact]
    public void J20_ProgressIsSavedLoadedAndReset()
    {
        Start(coins: 5);
        // In the menu, key L is expected to log the loaded data, S to save SaveData.data, and R to
        // reset the coins and remove the firstTime key.
        Run("key L");
        Assert.Contains("coins: 5", log.ToString());
        SaveData.data.coins = 9;
        Run("key S");
        Assert.Equal(9, Coins);
        Run("key R");
        Assert.Equal(0, Coins);
        Assert.False(PlayerPrefs.HasKey("firstTime"));

        // The Store's Add thousand button adds 1000 coins, and Reset game data must zero both the
        // save and the coins text.
        Run("click Store", "wait 0.7", "click Add thousand");
        Assert.Equal(1000, Coins);
        Run("click Reset game data", "wait 0.1");
        Assert.Equal(0, Coins);
        Assert.Equal("0", Text("Coins"));
    }

    [Fact]
    public void J21_PSavesNumberedScreenshots()
    {
        Start();
        // Each P press saves the next numbered screenshot in persistentDataPath; a PNG file starts
        // with the byte 0x89.
        Run("key P", "key P");
        foreach (string shot in new[] { "ScreenShot0.png", "ScreenShot1.png" })
        {
            Assert.Equal(0x89, File.ReadAllBytes(Path.Combine(dir, shot))[0]);
        }
    }

    [Fact]
    public void J22_DecorationsTurnAndShine()
    {
        Start();
        Transform ring = Obj("Ring 1").transform;
        Transform still = Obj("Ring 2").transform;
        // Ring 2's rotation is switched off, so it must keep its rotation while Ring 1 turns.
        still.GetComponent<UIRowAnim>().rotate = false;
        float stillAt = still.rotation.z;
        bool shone = false;
        // Runs single frames, at most 360, until one of Ring 1's first 12 bricks shows a colour
        // other than white.
        for (int i = 0; i < 360 && !shone; i++)
        {
            Program.Frames(1);
            for (int b = 0; b < 12; b++) shone |= !ring.GetChild(b).GetComponent<SpriteRenderer>().color.Equals(Color.white);
        }
        Assert.True(shone);
        Assert.NotEqual(0f, ring.rotation.z);
        Assert.Equal(stillAt, still.rotation.z);

        Run("click Play", "wait 0.7", "click Win a headstart", "wait 0.5");
        // Half a second into the wheel's spin, well before spinTime ends, the Light image is
        // expected to show the lit sprite.
        Assert.Equal("lit", Obj("Light").GetComponent<Image>().sprite.name);
    }
}
