/*
 * Tests the game's rules, branches and error paths by driving it through GameTest's helpers: Start
 * sets up data, PlayGame enters a round, Run plays scripted input, and each test then checks
 * coins, texts and scene objects. The tests cover headstart purchases, a second life, bonus slot
 * limits and refusals, brick drops by chance, a purchase before the store starts, and a start with
 * no save file.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules, branches and error paths the jobs rest on
public class RuleTests : GameTest
{
    [Fact]
    public void EachHeadstartCostsItsPriceAndApplies()
    {
        Start(coins: 2000);
        // Parallel arrays, so price i belongs to name i; the five prices total 840, which fits in
        // the 2000 start.
        string[] names = { "Shield10", "Slow2x", "Split3", "ExtraRow", "Colors3" };
        int[] prices = { 100, 200, 80, 280, 180 };
        // Coins carry over between rounds, so the expected balance keeps falling, e.g. 2000 - 100
        // - 200 = 1700 after Slow2x.
        int coins = 2000;
        for (int i = 0; i < names.Length; i++)
        {
            PlayGame("click " + names[i]);
            coins -= prices[i];
            Assert.Equal(coins, Coins);
            Generator generator = Find<Generator>();
            switch (names[i])
            {
                case "Shield10": Assert.Equal("20", Text("Shield hits")); break;
                case "Slow2x": Assert.Equal(1.005f, Find<BallCollisions>().speedMultiplier); break;
                case "Split3": Assert.Equal(3, GameManager.balls.Count); break;
                case "ExtraRow": Assert.Equal(5, generator.numRows); break;
                case "Colors3":
                    // Only the first brick of row 0 is marked and row 1's is not, so Colors3
                    // reaches the first row alone.
                    Assert.True(generator.rows[0].transform.GetChild(0).GetComponent<Brick>().bonusAffected);
                    Assert.False(generator.rows[1].transform.GetChild(0).GetComponent<Brick>().bonusAffected);
                    break;
            }
            // The other headstarts must leave the defaults: a 1.01 speed multiplier and four rows.
            if (names[i] != "Slow2x") Assert.Equal(1.01f, Find<BallCollisions>().speedMultiplier);
            if (names[i] != "ExtraRow") Assert.Equal(4, generator.numRows);
            // Back to the menu so the next loop step starts a fresh round.
            Run("click Pause", "click Menu", "wait 0.7");
        }
    }

    [Fact]
    public void SecondLifeGivesOneNewBallThenTheGameEnds()
    {
        Start(coins: 200);
        PlayGame("click SecondLife");
        // 200 - 40 means SecondLife costs 160.
        Assert.Equal(40, Coins);
        Run("fall", "wait 0.1");
        // The first fall must not end the game but leave exactly one new ball.
        Assert.Null(Obj("End panel"));
        Assert.Single(GameManager.balls);
        Assert.True(GameManager.balls[0].canInteract);
        // Rotation stays locked until the drag input.
        Assert.False(Find<RotControl>().canRotate);
        Run("drag 0 1 0 -2", "wait 0.1");
        Assert.True(Find<RotControl>().canRotate);
        // The second fall ends the game, so only one extra life is granted.
        Run("fall", "wait 0.1");
        Assert.NotNull(Obj("End panel"));
    }

    [Fact]
    public void BonusSlotsFillUpAndTheBonusesRefuse()
    {
        Start(with: d => d.slots[0] = 2);
        PlayGame();
        SessionManager session = Find<SessionManager>();
        // With slots[0] at 2, three slowdown slots and one split slot are active.
        Assert.Equal(3, Engine.SceneObjects().FindAll(go => go.name == "Slowdown slot" && go.activeSelf).Count);
        Assert.Single(Engine.SceneObjects().FindAll(go => go.name == "Split slot" && go.activeSelf));
        for (int i = 0; i < 4; i++) session.AddBonus(1);
        Assert.True(session.BonusFull(1));
        Assert.False(session.BonusFull(2));

        // At speed 2.5 slowdown is refused and the speed is left unchanged.
        GameManager.speed = 2.5f;
        Run("wait 0.1", "click Bonus slowdown");
        Assert.Equal("Too slow to activate", session.warningMessage.text);
        Assert.Equal(2.5f, GameManager.speed);

        for (int i = 0; i < 5; i++)
        {
            session.AddBonus(2);
            Run("click Bonus split", "wait 0.1");
        }
        // After five splits there are 16 balls, and the later attempts are refused with the
        // warning.
        Assert.Equal(16, GameManager.balls.Count);
        Assert.Equal("Split can be used when there less than 10 balls!", session.warningMessage.text);

        session.AddBonus(3);
        Run("click Bonus shield");
        session.AddBonus(3);
        Run("click Bonus shield");
        // A second shield while one is active is refused, leaving a single Shield object.
        Assert.Equal("Shield already on", session.warningMessage.text);
        Assert.Single(Engine.SceneObjects().FindAll(go => go.name == "Shield"));
    }

    static Brick FirstBrick() { return Find<Generator>().rows[0].transform.GetChild(0).GetComponent<Brick>(); }

    [Fact]
    public void ABrokenBrickGivesACoinAndABonusByItsChances()
    {
        Start();
        PlayGame();
        Brick brick = FirstBrick();
        brick.setChanceOfGivingACoin(100);
        brick.chanceOfGivingABonus = 100;
        // A destroyed Unity object compares equal to null, so the loop stops once the brick
        // breaks, at most ten hits.
        for (int i = 0; i < 10 && brick != null; i++) Run("hit Brick");
        Assert.Equal("1", Text("Sqoins"));
        Assert.Contains(true, new[] { "Bonus slowdown", "Bonus split", "Bonus shield" }.Select(n => Obj(n).GetComponent<Button>().interactable));

        Brick next = FirstBrick();
        // With a zero chance, breaking the next brick adds no coin.
        next.setChanceOfGivingACoin(0);
        for (int i = 0; i < 10 && next != null; i++) Run("hit Brick");
        Assert.Equal("1", Text("Sqoins"));
    }

    [Fact]
    public void APurchaseBeforeTheStoreStartedIsRefused()
    {
        Scenes.Register();
        Engine.LoadFirstScene();
        IAPManager.instance.Buy1000Coins();
        Assert.Contains("BuyProductID FAIL. Not initialized.", log.ToString());
        // The refused purchase must leave the saved coins at 0.
        Assert.Equal(0, SaveData.data.coins);
    }

    [Fact]
    public void WithNoSaveFileTheGameStartsFresh()
    {
        Program.Start();
        // A missing save file starts fresh data: no coins, the first ball owned and the first-time
        // flag set.
        Assert.Contains("Save file not found in " + dir + "/player.dat", log.ToString());
        Assert.Equal("0", Text("Coins"));
        Assert.True(SaveData.data.ballsBought[0]);
        Assert.True(SaveData.firstTime);
    }
}
