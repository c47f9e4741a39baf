/*
 * Builds every scene the scripts load, in code, and registers each builder with Engine under its
 * scene name. Register also fills the store console's prices. The helpers create UI objects with a
 * RectTransform and plain objects from component types, then set the fields and tags the scripts
 * read. Btn wires click listeners, and Panel stretches an image over its parent, which is the
 * shape Program.Covered treats as covering whatever was created before it. The order in which
 * objects are created under a canvas therefore decides what can be clicked. Templates are turned
 * into prefabs with Engine.MakePrefab. The shared name lists are parallel by index with the arrays
 * built from them.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

// The host's part of Unity's scenes: each scene the scripts load, built in code with just the objects, tags and
// field values that its scripts look up or read, and the calls Unity's inspector would wire.
// Blank sprites, plain colours, empty clips.
public static class Scenes
{
    /// <summary>
    /// At MainMenu each name becomes a Sound with a clip of the same name. Only "Music" is set to
    /// loop, so it is the one AudioManager treats as music.
    /// </summary>
    static readonly string[] sounds = { "Music", "Button", "NotEnoughCoins", "Bought", "CoinWon", "GameEnd", "BonusWon", "Slowdown", "Shield", "RowInstantiated" };
    /// <summary>
    /// Product ids in a fixed order: index i is paired with prices[i] in Register and with buy[i]
    /// in GetSqoins. Reordering this list would attach the wrong price and purchase to each button.
    /// </summary>
    static readonly string[] products = { "coins_1000", "coins_3000", "coins_10000", "coins_100000", "no_ads" };
    static readonly Color yellow = new Color(1f, 0.8f, 0f), grey = new Color(0.5f, 0.5f, 0.5f);
    /// <summary>
    /// Five colours shared by the menu rings, the wheel lights and the wheel's first five headstart
    /// colours.
    /// </summary>
    static readonly Color[] colors = { Color.red, Color.green, yellow, new Color(0f, 0.5f, 1f), new Color(1f, 0f, 1f) };
    /// <summary>
    /// Sizes the ball skins, the store's ball items and both chance vectors, so all of them line up
    /// by ball index.
    /// </summary>
    const int BallCount = 12;

    public static void Register()
    {
        // The names are the scene names the scripts load. Program.Start calls Register before
        // Engine.LoadFirstScene.
        Engine.RegisterScene("MainMenu", MainMenu);
        Engine.RegisterScene("Game", Game);
        Engine.RegisterScene("Store", Store);
        Engine.RegisterScene("GetSqoins", GetSqoins);
        Engine.RegisterScene("Credits", Credits);
        Engine.RegisterScene("HTP", HTP);

        // The store console's prices
        string[] prices = { "$0.99", "$1.99", "$4.99", "$19.99", "$2.99" };
        // Keyed by product id, so entry i pairs coins_1000 with $0.99 and no_ads with $2.99.
        for (int i = 0; i < products.Length; i++) StandardPurchasingModule.prices[products[i]] = prices[i];
    }

    // ---- Helpers ----

    static GameObject Ui(string name, Transform parent, string tag = null, bool active = true)
    {
        // Every UI object gets a RectTransform, which both Panel and Program.Covers need.
        GameObject go = new GameObject(name, typeof(RectTransform));
        // With no parent the object is a root, and Covered only searches within a button's own
        // root.
        if (parent != null) go.transform.SetParent(parent);
        if (tag != null) go.tag = tag;
        // An object created inactive, and everything under it, is skipped by Program.Find and
        // Program.Covers until a script activates it.
        go.SetActive(active);
        return go;
    }

    static GameObject Obj(string name, string tag, params System.Type[] types)
    {
        // Obj adds no RectTransform, so these objects can never count as covering panels.
        GameObject go = new GameObject(name, types);
        if (tag != null) go.tag = tag;
        return go;
    }

    static TextMeshProUGUI Tmp(string name, Transform parent, string text = "")
    {
        TextMeshProUGUI tmp = Ui(name, parent).AddComponent<TextMeshProUGUI>();
        tmp.text = text;
        return tmp;
    }

    static Image Img(string name, Transform parent, bool active = true)
    {
        return Ui(name, parent, null, active).AddComponent<Image>();
    }

    // A panel stretched over its parent: it covers what is drawn before it
    static Image Panel(string name, Transform parent, string tag = null, bool active = true)
    {
        Image panel = Ui(name, parent, tag, active).AddComponent<Image>();
        RectTransform rect = panel.GetComponent<RectTransform>();
        // Exactly the anchors Program.Covers compares against.
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = new Vector2(1f, 1f);
        return panel;
    }

    static Button Btn(string name, Transform parent, params UnityAction[] onClick)
    {
        Button button = Img(name, parent).gameObject.AddComponent<Button>();
        // Listeners are added in the order given. For example, the Pause button first shows its
        // panel and then calls session.Pause.
        foreach (UnityAction call in onClick) button.onClick.AddListener(call);
        return button;
    }

    static Sprite[] Sprites(string name, int count)
    {
        Sprite[] sprites = new Sprite[count];
        // Names are the prefix plus the index: Sprites("ball", 12) gives ball0 to ball11.
        for (int i = 0; i < count; i++) sprites[i] = new Sprite { name = name + i };
        return sprites;
    }

    static Transform Canvas()
    {
        // Each scene with a canvas gets a camera tagged "MainCamera", which Camera.main in
        // BallController finds.
        Obj("Main Camera", "MainCamera", typeof(Camera));
        return Ui("Canvas", null, "Canvas").transform;
    }

    // ---- Scenes ----

    static void MainMenu()
    {
        // The managers (SaveData, SceneManage, AudioManager, IAPManager, Admob) are created only
        // in MainMenu. Admob and AudioManager keep their first instance across scenes and destroy
        // any later copy in Awake.
        Obj("SaveData", null, typeof(SaveData));
        // A fully transparent black root panel, used as the fade prefab. Being a root of its own,
        // it is never part of the walk that checks whether canvas buttons are covered.
        Image fade = Panel("FadePanel", null);
        fade.color = new Color(0, 0, 0, 0);
        Obj("SceneManage", "SceneTransitionManager", typeof(SceneManage)).GetComponent<SceneManage>().fadeOutPanel = Engine.MakePrefab(fade.gameObject);
        AudioManager audio = Obj("AudioManager", null, typeof(AudioManager)).GetComponent<AudioManager>();
        audio.sounds = System.Array.ConvertAll(sounds, n => new Sound { name = n, clip = new AudioClip { name = n }, loop = n == "Music" });
        Obj("IAPManager", null, typeof(IAPManager));
        Obj("Admob", "Admob", typeof(Admob));

        Transform canvas = Canvas();
        ButtonsListenerMenu menu = Ui("Menu", canvas).AddComponent<ButtonsListenerMenu>();
        menu.sprites = Sprites("switch", 4);
        menu.highscoreDisplay = Tmp("Highscore", canvas);
        menu.coinsDisplay = Tmp("Coins", canvas);
        menu.playButton = Btn("Play", canvas);
        menu.storeButton = Btn("Store", canvas);
        menu.settingsButton = Btn("Settings", canvas);
        menu.creditsButton = Btn("Credits", canvas);
        menu.howToPlayButton = Btn("How to play", canvas);
        menu.musicSwitch = Btn("Music", canvas);
        menu.fxSwitch = Btn("FX", canvas);
        // Both switches start non-interactable, so Program.Click reports them as disabled until a
        // script enables them.
        foreach (Button s in new[] { menu.musicSwitch, menu.fxSwitch })
        {
            s.interactable = false;
            s.gameObject.AddComponent<Animation>();
        }
        // Hidden at first. Once shown, it covers the menu buttons created before it, while its own
        // Yes and No stay clickable.
        menu.exitpanel = Panel("Exit panel", canvas, null, false).gameObject;
        Btn("Yes", menu.exitpanel.transform, () => menu.Quit(true));
        Btn("No", menu.exitpanel.transform, () => menu.Quit(false));

        // Three rings, each holding 12 brick sprites as children.
        for (int r = 1; r <= 3; r++)
        {
            UIRowAnim ring = Obj("Ring " + r, null, typeof(UIRowAnim)).GetComponent<UIRowAnim>();
            ring.shine = true;
            ring.colors = colors;
            ring.original = Color.white;
            for (int i = 0; i < 12; i++) Obj("Brick", null, typeof(SpriteRenderer)).transform.SetParent(ring.transform);
        }
    }

    static void Game()
    {
        Transform canvas = Canvas();
        // Tags here are looked up by the scripts: "Pivot" by BonusEffects.Shield and "Player" by
        // Program.FirstBall. The untagged outer trigger is what Program.Fall finds by its Trigger
        // component.
        GameObject pivot = Obj("Pivot", "Pivot");
        Ui("Hit counter", canvas, "ShieldHitCounter");
        Obj("Outer trigger", null, typeof(Trigger), typeof(CircleCollider2D));

        GameManager gm = Obj("GameManager", "GameManager", typeof(GameManager)).GetComponent<GameManager>();
        // SessionManager and BonusEffects share one object, because BonusEffects.Split reads
        // GetComponent<SessionManager>() and BallController reaches BonusEffects through the
        // SessionManager.
        SessionManager session = Obj("SessionManager", "SessionManager", typeof(SessionManager), typeof(BonusEffects)).GetComponent<SessionManager>();
        ButtonsListenerGame blg = Ui("Buttons", canvas, "BLG").AddComponent<ButtonsListenerGame>();

        // Prefabs
        Sprite[] skins = Sprites("ball", BallCount);
        // The ball template carries every component BallController, BallCollisions and
        // BonusEffects read. Its "Player" tag is what FirstBall matches.
        GameObject ball = Obj("Ball", "Player", typeof(BallConfigurator), typeof(BallController), typeof(BallCollisions), typeof(Rigidbody2D), typeof(CircleCollider2D));
        ball.GetComponent<BallConfigurator>().skins = skins;
        Obj("Skin", null, typeof(SpriteRenderer)).transform.SetParent(ball.transform);
        // One prefab is shared, so balls from GameManager and from BonusEffects.Split are built
        // alike.
        gm.ballPrefab = session.ballPrefab = Engine.MakePrefab(ball);

        // Prefab chain: brick into row, row into generator, generator into GameManager.
        Brick brick = Obj("Brick", null, typeof(Brick), typeof(SpriteRenderer), typeof(Collider2D)).GetComponent<Brick>();
        brick.colors = new[] { Color.green, yellow, Color.red, new Color(1f, 0f, 1f), new Color(0f, 0.5f, 1f), grey, Color.white, Color.black, new Color(0.5f, 0f, 0f) };
        Row row = Obj("Row", null, typeof(Row)).GetComponent<Row>();
        row.brickPrefab = Engine.MakePrefab(brick.gameObject);
        row.rangeMax = 5;
        Generator generator = Obj("Generator", "Generator", typeof(Generator)).GetComponent<Generator>();
        generator.rowPrefab = Engine.MakePrefab(row.gameObject);
        gm.generatorPrefab = Engine.MakePrefab(generator.gameObject);
        // Tagged "RotationController" because BallController.Launch finds the rotation handler by
        // that tag.
        gm.inputHandesRotation = Engine.MakePrefab(Obj("Rotation handler", "RotationController", typeof(RotControl)));

        Shield shield = Obj("Shield", null, typeof(Shield), typeof(SpriteRenderer), typeof(EdgeCollider2D), typeof(Animation)).GetComponent<Shield>();
        shield.shieldParticleSystem = Engine.MakePrefab(Obj("Shield particles", null, typeof(ParticleSystem))).GetComponent<ParticleSystem>();
        GameObject counter = Ui("Shield counter", null);
        Tmp("Shield hits", counter.transform);
        shield.counterPrefab = Engine.MakePrefab(counter);
        shield.particleHitColor = Color.red;
        // BonusEffects.Shield sets hits on this prefab and instantiates it at the Pivot.
        session.GetComponent<BonusEffects>().shieldPrefab = Engine.MakePrefab(shield.gameObject);

        // Playing: score, coins, balls, speedometer, bonuses
        session.scoreTitle = Ui("Score title", canvas).AddComponent<Text>();
        session.scoreText = Ui("Score", canvas).AddComponent<Text>();
        session.scoreText.gameObject.AddComponent<Animation>();
        session.sqoinImage = Ui("Sqoin", canvas);
        session.sqoinsText = Tmp("Sqoins", canvas);
        session.warningMessage = Tmp("Warning", canvas);
        session.warningMessage.gameObject.AddComponent<Animation>();
        gm.currentNoBalls = Tmp("Balls", canvas);
        gm.ballImgAtCountOfBalls = Img("Ball count image", canvas);
        gm.fillSpeed = Img("Speed fill", canvas);
        gm.circle = Img("Slowdown circle", canvas);
        gm.pointer = Ui("Pointer", canvas);
        session.notHavingBonusColor = grey;
        session.havingBonusColor = session.test = Color.green;
        // Each bonus button is shared by SessionManager and ButtonsListenerGame, and a click calls
        // the matching Use*Bonus.
        session.sdButton = blg.slowdownButton = Btn("Bonus slowdown", canvas, session.UseSlowDownBonus);
        session.spButton = blg.splitButton = Btn("Bonus split", canvas, session.UseSplitBonus);
        session.shButton = blg.shieldButton = Btn("Bonus shield", canvas, session.UseShieldBonus);
        // Slot order is slowdown, split, shield, matching the three buttons above.
        session.trioImages = new[] { session.sdButton.image, session.spButton.image, session.shButton.image };
        session.slowDownTrio = Trio("Slowdown slot", canvas);
        session.splitTrio = Trio("Split slot", canvas);
        session.shieldTrio = Trio("Shield slot", canvas);
        // The lambda captures the variable, not its value, so the panel assigned further down is
        // what a click shows.
        GameObject pause = null;
        blg.pauseButton = Btn("Pause", canvas, () => pause.SetActive(true), session.Pause);
        blg.pauseButton.tag = "PauseButton";
        gm.pauseButton = blg.pauseButton.gameObject;

        // Before panel, over the playing screen: headstarts, ads, skin, play
        GameObject before = Panel("Before panel", canvas, "BeforePanel").gameObject;
        blg.beforePanel = before;
        string[] headstarts = { "Shield10", "Slow2x", "SecondLife", "Split3", "ExtraRow", "Colors3" };
        int[] prices = { 100, 200, 160, 80, 280, 180 };
        blg.headstartButtons = new Button[6];
        // Names and prices pair by index. The headstart code is index + 1, so Shield10 is 1 and
        // Colors3 is 6.
        for (int i = 0; i < 6; i++)
        {
            // Copied into a per-iteration local; capturing the loop variable i would give every
            // button the value 6 after the loop ends.
            int code = i + 1;
            Button b = blg.headstartButtons[i] = Btn(headstarts[i], before.transform, () => gm.ClickedAHeadstart(code));
            UIHeadstartItem item = b.gameObject.AddComponent<UIHeadstartItem>();
            item.available = Color.white;
            item.unavailable = grey;
            Tmp("Price", b.transform, prices[i].ToString());
        }
        // The GameManager images are bound by position, so the order of the headstarts array must
        // stay as it is.
        gm.shieldImg = blg.headstartButtons[0].image;
        gm.slow2xImg = blg.headstartButtons[1].image;
        gm.secondLifeImg = blg.headstartButtons[2].image;
        gm.split3Img = blg.headstartButtons[3].image;
        gm.extraRowImg = blg.headstartButtons[4].image;
        gm.colors3Img = blg.headstartButtons[5].image;
        gm.selectedHeadstartColor = yellow;
        gm.deselectedHeadstartColor = Color.white;
        gm.priceNotifier = blg.expenseNotifier = Tmp("Price notice", before.transform);
        gm.priceNotifier.gameObject.SetActive(false);
        Btn("Win a headstart", before.transform, blg.ClickedViewAdToWinHeadstart);

        // The wheel, over the headstarts and under Play
        blg.roulettePanel = Panel("Roulette panel", before.transform, null, false).gameObject;
        FortuneWheel wheel = blg.roulettePanel.AddComponent<FortuneWheel>();
        // Six colours: the five shared ones plus cyan.
        wheel.headstartColors = new[] { colors[0], colors[1], colors[2], colors[3], colors[4], new Color(0f, 1f, 1f) };
        wheel.wheelLights = Ui("Wheel", blg.roulettePanel.transform).AddComponent<FortuneWheelBck>();
        wheel.wheelLights.colors = colors;
        wheel.wheelLights.lit = new Sprite { name = "lit" };
        for (int i = 0; i < 24; i++) Img("Light", wheel.wheelLights.transform);
        blg.warningMessage = Tmp("Ad warning", before.transform);
        blg.storeButton = Btn("Store", before.transform);
        blg.changeSkinButton = Btn("Change skin", before.transform);
        blg.changeSkinButton.gameObject.AddComponent<ChangeSkinUpdater>().skins = skins;
        // Play hides the before panel first, then starts the game.
        Btn("Play", before.transform, () => before.SetActive(false), gm.InitiateGame);

        // Tutorial
        GameObject[] tutorial = new GameObject[4];
        string[] steps = { "Drag and release", "Swipe to rotate", "Speedometer", "Bonuses" };
        for (int i = 0; i < 4; i++)
        {
            // Four hidden panels created after the before panel, so an active tutorial panel
            // covers everything made earlier on the canvas.
            GameObject panel = tutorial[i] = Panel(steps[i] + " panel", canvas, null, false).gameObject;
            // panel is declared inside the loop, so each OK button hides its own panel after
            // confirming the tutorial.
            Btn("OK", panel.transform, blg.ConfirmTutorial, () => panel.SetActive(false));
        }
        gm.dragAndReleasePanel = tutorial[0];
        gm.swipeToRotatePanel = tutorial[1];
        gm.speedometerPanel = tutorial[2];
        gm.bonusesPanel = tutorial[3];

        // Pause
        pause = Panel("Pause panel", canvas, "PausePanel", false).gameObject;
        blg.continueButton = Btn("Continue", pause.transform, () => pause.SetActive(false), session.Continue);
        blg.continueButton.tag = "ContinueButton";
        blg.quitButton = Btn("Restart", pause.transform);
        blg.menuButton = Btn("Menu", pause.transform);

        // Game over
        GameObject end = gm.gameOverPanel = Panel("End panel", canvas, "EndGamePanel", false).gameObject;
        session.scoreInEndgamePanel = Tmp("End score", end.transform);
        session.sqoinsTextInEndGame = Tmp("Sqoins won", end.transform);
        session.newHighscoreUI = Ui("New highscore", end.transform, null, false);
        blg.restartButton = Btn("Restart", end.transform);
        blg.restartButton.tag = "RestartButton";
        blg.exitButton = Btn("Exit", end.transform);
        blg.doubleCoins = Btn("Double coins", end.transform, blg.ClickedViewAdToDoubleCoins).gameObject;
        blg.warningMessageDoubleCoins = Tmp("Double coins notice", end.transform);
        // The ad icon and ad text start visible; the two "Doubled" objects start hidden.
        blg.twoToTwoToDeactivate = new[] { Ui("Ad icon", end.transform), Ui("Ad text", end.transform), Ui("Doubled icon", end.transform, null, false), Ui("Doubled text", end.transform, null, false) };

        gm.pivot = pivot.transform;
        gm.chancesOnRowDestroyedVector = new int[BallCount];
        gm.chancesOnBrickDestroyedVector = new int[BallCount];
        for (int i = 0; i < BallCount; i++)
        {
            // The chances rise with the ball index. Ball 0 gets 20 and 5, ball 3 gets 35 and 8,
            // and ball 11 gets 75 and 16.
            gm.chancesOnRowDestroyedVector[i] = 20 + 5 * i;
            gm.chancesOnBrickDestroyedVector[i] = 5 + i;
        }
    }

    static Image[] Trio(string name, Transform parent)
    {
        // Three hidden images sharing one name.
        return new[] { Img(name, parent, false), Img(name, parent, false), Img(name, parent, false) };
    }

    static void Store()
    {
        Transform canvas = Canvas();
        ButtonsListenerStore store = Ui("Buttons", canvas).AddComponent<ButtonsListenerStore>();
        store.upgradesButton = Btn("Upgrades", canvas);
        store.ballsButton = Btn("Balls", canvas);
        store.exitButton = Btn("Exit", canvas);
        store.plusButton = Btn("+", canvas);
        UIStoreCoinsUpdater coins = Tmp("Coins", canvas).gameObject.AddComponent<UIStoreCoinsUpdater>();
        Btn("Add thousand", canvas, coins.AddThousand);
        Btn("Reset game data", canvas, coins.ResetGameData);
        GameObject notEnough = Ui("Not enough", canvas, null, false);
        notEnough.AddComponent<Animation>();

        Sprite filled = new Sprite { name = "filled" };
        store.buyButtons = new Button[BallCount];
        // Item i stands for ball i in the player data.
        for (int i = 0; i < BallCount; i++)
        {
            BallItem item = Ui("Ball " + i, canvas).AddComponent<BallItem>();
            item.ballIndexInPlayerData = i;
            // All items share one hidden "not enough money" object.
            item.notEnoughMoney = notEnough;
            item.selected = yellow;
            item.owned = Color.green;
            item.buyable = Color.white;
            item.filled = filled;
            Button buy = store.buyButtons[i] = Btn("Buy ball " + i, item.transform, item.ClickedButton);
            // The price is 100 times the index: ball 0 shows "0" and ball 11 shows "1100".
            Tmp("Price", buy.transform, (100 * i).ToString());
            Ui("Coin", buy.transform);
            Tmp("Status", buy.transform);
            Ui("Badge", buy.transform);
        }
    }

    static void GetSqoins()
    {
        Transform canvas = Canvas();
        ButtonsListenerGetSqoins shop = Ui("Buttons", canvas).AddComponent<ButtonsListenerGetSqoins>();
        shop.menuButton = Btn("Menu", canvas);
        shop.storeButton = Btn("Store", canvas);
        shop.watchAdButton = Btn("Watch ad", canvas);
        shop.warningMessage = Tmp("Warning", canvas);
        Tmp("Coins", canvas).gameObject.AddComponent<UIStoreCoinsUpdater>();
        // Buy actions in the same order as products. Each reads IAPManager.instance only when
        // clicked, so the instance only has to exist by then.
        UnityAction[] buy = { () => IAPManager.instance.Buy1000Coins(), () => IAPManager.instance.Buy3000Coins(), () => IAPManager.instance.Buy10000Coins(), () => IAPManager.instance.Buy100000Coins(), () => IAPManager.instance.BuyNoAds() };
        shop.buyButtons = new Button[products.Length];
        for (int i = 0; i < products.Length; i++)
        {
            shop.buyButtons[i] = Btn("Buy " + products[i], canvas, buy[i]);
            // Each price label shows its product's price, taken from the table Register fills.
            Tmp("Price", shop.buyButtons[i].transform).gameObject.AddComponent<UIPriceUpdater>().productId = products[i];
        }
        Btn("Restore", canvas, () => IAPManager.instance.RestorePurchases());
    }

    static void Credits()
    {
        Transform canvas = Canvas();
        ExitScenePanel panel = Ui("Credits", canvas).AddComponent<ExitScenePanel>();
        panel.gameObject.AddComponent<htp>();
        // Back fades to scene index 0.
        Btn("Back", canvas, () => panel.FadeToScene(0));
    }

    static void HTP()
    {
        Transform canvas = Canvas();
        htp page = Ui("How to play", canvas).AddComponent<htp>();
        Btn("Back", canvas, page.Click);
    }
}
