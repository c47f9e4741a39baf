/*
 * Runs one game session. InitiateGame spawns the first ball, applies the chosen headstart and
 * charges its coin price, then spawns the ring generator and the rotation-input handler and links
 * the two. The static balls list is the shared record of live balls: ball code removes entries
 * through LostBall, Generator reads its count, and Update uses it each frame to refresh the
 * counter, drive the speedometer needle and end the game once it empties. Headstarts are picked
 * before InitiateGame through ClickedAHeadstart, and on the first game ever a chain of coroutines
 * walks the player through the tutorial panels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameManager : MonoBehaviour
{
    [Header("References set up in code")]
    private GameObject firstBall;
    public Generator generator;
    /// <summary>
    /// Static, so every GameManager and Generator sees the same list. InitiateGame and EndGame add
    /// balls and LostBall removes them. An empty list after the game starts either ends the game or
    /// uses up the second life.
    /// </summary>
    public static List<BallController> balls = new List<BallController>();

    private SessionManager sessionManager;
    private ButtonsListenerGame buttonsListenerGame;
    private BallController ballScript;
    private BallCollisions ballCollisions;
    private BonusEffects bonusEffects;

    /// <summary>
    /// Both arrays are indexed by SaveData.data.GetSelectedBall(), so each needs an entry for every
    /// selectable ball. InitiateGame hands the picked values to the generator as percentage chances
    /// of a coin.
    /// </summary>
    public int[] chancesOnRowDestroyedVector;
    public int[] chancesOnBrickDestroyedVector;

    public TextMeshProUGUI coinsWon;
    public TextMeshProUGUI currentNoBalls;
    public TextMeshProUGUI priceNotifier;
    public Transform pivot;

    public GameObject gameOverPanel;
    public GameObject pauseButton;

    [Header("Tutorial Related")]
    public GameObject dragAndReleasePanel;
    public GameObject swipeToRotatePanel;
    public GameObject speedometerPanel;
    public GameObject bonusesPanel;

    [Header("Speedometer & Balls Counter")]
    public Image fillSpeed;
    public Image circle;
    public GameObject pointer;
    public Image ballImgAtCountOfBalls;

    [Header("Headstart Bonuses")] [SerializeField] private int headStartCode; //0 - none; 1 - shield10; 2 - slow2x; 3 - secondLife; 4 - split3; 5 - extraRow; 6 - colors3
    [SerializeField] private bool shield10;
    [SerializeField] private bool slow2x;
    [SerializeField] private bool secondLife;
    [SerializeField] private bool split3;
    [SerializeField] private bool extraRow;
    [SerializeField] private bool colors3;
    /// <summary>
    /// Set at the end of InitiateGame. Until then Update skips its game-over and speedometer
    /// branches, so the empty balls list before the first ball exists does not end the game.
    /// </summary>
    [SerializeField] private bool gameInitiated;
    /// <summary>
    /// When true, HeadStartOn applies the selected headstart without taking any coins.
    /// </summary>
    public bool wonBonus;
    public Image shieldImg;
    public Image slow2xImg;
    public Image secondLifeImg;
    public Image split3Img;
    public Image extraRowImg;
    public Image colors3Img;
    public Sprite availableSprite;
    public Sprite selectedSprite;
    public Sprite deselectedSprite;
    public Color selectedHeadstartColor;
    public Color deselectedHeadstartColor;

    [Header("References that should be setup in prefab")]
    public GameObject generatorPrefab;

    public GameObject inputHandesRotation;
    public GameObject ballPrefab;
    public GameObject rotHandler;

    public static float speed;
    /// <summary>
    /// Row count handed to the generator. HeadStartOn adds one for the extra-row headstart before
    /// InitiateGame passes it on.
    /// </summary>
    public int defaultRowNr = 4;

    /// <summary>
    /// Makes the game-over path of EndGame run at most once. The second-life path leaves it false.
    /// </summary>
    [SerializeField] private bool gameEnded;

    /// <summary>
    /// A ball that is not in the list is ignored, since List.Remove just returns false. Update
    /// notices an empty list on the next frame.
    /// </summary>
    public void LostBall(BallController ball)
    {
        balls.Remove(ball);
    }

    public bool Colors3On()
    {
        return colors3;
    }

    public void SetColors3(bool colors)
    {
        colors3 = colors;
    }

    /// <summary>
    /// Reads only the first ball in the list, so the list must not be empty or the index throws.
    /// </summary>
    public float GetCurrentSpeed()
    {
        return balls[0].GetComponent<Rigidbody2D>().velocity.magnitude;
    }

    /// <summary>
    /// Must run after Start, because HeadStartOn uses bonusEffects, which Start caches.
    /// </summary>
    public void InitiateGame()
    {
        // The ball, generator and rotation handler all spawn at the pivot's local x, with the
        // pivot's local scale y as height.
        firstBall = Instantiate(ballPrefab,
            new Vector3(pivot.transform.localPosition.x, pivot.localScale.y, 0),
            new Quaternion(0, 0, 0, 0));

        // Shows the selected skin in the ball counter; skins uses the same saved ball index as the
        // chance arrays.
        ballImgAtCountOfBalls.sprite = firstBall.GetComponent<BallConfigurator>().skins[SaveData.data.GetSelectedBall()];
        ballScript = firstBall.GetComponent<BallController>();
        ballCollisions = firstBall.GetComponent<BallCollisions>();
        balls.Add(ballScript);
        
        // Runs after ballScript and ballCollisions are cached, since the headstart writes into
        // both. It also runs before the generator is set up, so an extra row raises defaultRowNr
        // in time for the numRows assignment below.
        HeadStartOn();
        
        // Starting fill of the speed gauge is 0.1 plus the slowDownUpgrade entry for the saved
        // level of upgrade 0, divided by 1000. An entry of 200 would give 0.3.
        fillSpeed.fillAmount = 0.1f + SaveData.slowDownUpgrade[SaveData.data.GetUpgradedValue(0)] / 1000f;

        // Instantiate runs Awake at once, but Start waits until before the object's first Update.
        // That means the row count and coin chances set below are already in place when
        // Generator.Start builds the rows.
        GameObject instantiatedGenerator = Instantiate(generatorPrefab,
            new Vector3(pivot.transform.localPosition.x, pivot.localScale.y, 0),
            new Quaternion(0, 0, 0, 0));
        
        instantiatedGenerator.GetComponent<Generator>().numRows = defaultRowNr;
        instantiatedGenerator.GetComponent<Generator>().setChanceOnRowDestroyed(chancesOnRowDestroyedVector[SaveData.data.GetSelectedBall()]);
        instantiatedGenerator.GetComponent<Generator>().setChanceOnBrickDestroyed(chancesOnBrickDestroyedVector[SaveData.data.GetSelectedBall()]);
        
        rotHandler = Instantiate(inputHandesRotation,
            new Vector3(pivot.transform.localPosition.x, pivot.localScale.y, 0),
            new Quaternion(0, 0, 0, 0));
        
        rotHandler.GetComponent<RotControl>().SetGenerator(instantiatedGenerator.GetComponent<Generator>());
        
        gameInitiated = true;
        
        // firstTime is cleared right after the tutorial starts, so only the very first game shows
        // it.
        if (SaveData.firstTime)
        {
            StartCoroutine(InitiatedFirstGame());
            SaveData.firstTime = false;
        }
    }

    /// <summary>
    /// Tutorial step one disables the BallController on the object tagged Player while the
    /// drag-and-release panel is shown. It turns the controller back on once ButtonsListenerGame
    /// raises tutorialCount to 1.
    /// </summary>
    private IEnumerator InitiatedFirstGame()
    {
        var ballC = GameObject.FindGameObjectWithTag("Player").GetComponent<BallController>();
        ballC.enabled = false;
        
        dragAndReleasePanel.SetActive(true);

        // WaitUntil checks its condition once per frame and keeps doing so even while
        // Time.timeScale is 0.
        yield return new WaitUntil(() => buttonsListenerGame.tutorialCount == 1);

        ballC.enabled = true;
        StartCoroutine(StepTwo());
    }

    /// <summary>
    /// Step two shows the swipe panel after 5 seconds and freezes time until tutorialCount reaches
    /// 2.
    /// </summary>
    private IEnumerator StepTwo()
    {
        yield return new WaitForSeconds(5f);

        var rotCont = GameObject.FindGameObjectWithTag("RotationController").GetComponent<RotControl>();
        
        swipeToRotatePanel.SetActive(true);
        
        // WaitForSeconds uses scaled time, so the delay that opens the next step only elapses once
        // timeScale is nonzero again. GameManager itself never sets it back.
        Time.timeScale = 0;
        yield return new WaitUntil(() => buttonsListenerGame.tutorialCount == 2);

        StartCoroutine(StepThree());
        
        StopCoroutine("StepTwo");
    }
    
    /// <summary>
    /// Step three waits 8 seconds, then keeps rotation input off while the speedometer panel is
    /// shown and time is frozen. It turns rotation back on once tutorialCount reaches 3.
    /// </summary>
    private IEnumerator StepThree()
    {
        yield return new WaitForSeconds(8f);

        var rotCont = GameObject.FindGameObjectWithTag("RotationController").GetComponent<RotControl>();
        rotCont.enabled = false;
        
        speedometerPanel.SetActive(true);
        
        Time.timeScale = 0;
        yield return new WaitUntil(() => buttonsListenerGame.tutorialCount == 3);

        rotCont.enabled = true;
        
        StartCoroutine(StepFour());
        
        StopCoroutine("StepThree");
    }
    
    /// <summary>
    /// Step four waits 4 seconds, shows the bonuses panel and grants bonuses 1, 2 and 3 through the
    /// session manager. Rotation stays disabled until tutorialCount reaches 4.
    /// </summary>
    private IEnumerator StepFour()
    {
        yield return new WaitForSeconds(4f);

        var rotCont = GameObject.FindGameObjectWithTag("RotationController").GetComponent<RotControl>();
        rotCont.enabled = false;
        
        bonusesPanel.SetActive(true);
        sessionManager.AddBonus(1);
        sessionManager.AddBonus(2);
        sessionManager.AddBonus(3);
        
        Time.timeScale = 0;
        yield return new WaitUntil(() => buttonsListenerGame.tutorialCount == 4);

        rotCont.enabled = true;
        
        StopCoroutine("StepFour");
    }

    /// <summary>
    /// The tags BLG and SessionManager must exist in the scene, and BonusEffects must sit on the
    /// same object as SessionManager.
    /// </summary>
    void Start()
    {
        buttonsListenerGame = GameObject.FindGameObjectWithTag("BLG").GetComponent<ButtonsListenerGame>();
        sessionManager = GameObject.FindGameObjectWithTag("SessionManager").GetComponent<SessionManager>();
        bonusEffects = sessionManager.GetComponent<BonusEffects>();
    }

    void Update()
    {
        // The ball count goes both to the on-screen counter and to the session manager every
        // frame.
        currentNoBalls.text = balls.Count.ToString();
        
        sessionManager.ballsCount = balls.Count;
        
        // Without a second life, the game ends and this object is deactivated, which stops further
        // Update calls. With one, EndGame spawns a fresh ball and clears the flag, so the list is
        // non-empty next frame and the next empty list takes the first branch.
        if (balls.Count == 0 && gameInitiated && !secondLife)
        {
            EndGame();
            this.gameObject.SetActive(false);
        }
        else if(balls.Count == 0 && gameInitiated && secondLife)
        {
            EndGame();
        }
        
        if (balls.Count > 0 && gameInitiated)
        {
            // The needle angle comes from the first ball's speed, rounded to 2 decimals and
            // halved, then scaled by 36 degrees per unit and negated. A speed of 5 gives 2.5 and a
            // rotation of -90 degrees. The string round trip passes the rounded value on
            // unchanged.
            var switchValue = Math.Round(balls[0].GetComponent<Rigidbody2D>().velocity.magnitude, 2) / 2;

            string switchString = Math.Round(switchValue, 2).ToString();
            
            Quaternion point = Quaternion.Euler(0, 0, -(float.Parse(switchString) * 360 / 10));

            // Slerp with t of 1 returns the target rotation outright, so the needle jumps to the
            // new angle each frame.
            pointer.transform.rotation = Quaternion.Slerp(transform.rotation, point, 1);

            sessionManager.currentSpeed = balls[0].GetComponent<Rigidbody2D>().velocity.magnitude;
            
            // The circle is green when SlowdownPossible returns true and red otherwise, and it is
            // recomputed every frame.
            if (sessionManager.SlowdownPossible() == true)
            {
                circle.color = Color.green;
            }
            else
            {
                circle.color = Color.red;
            }
        }
    }

    /// <summary>
    /// Applies each set headstart flag and, unless wonBonus is true, subtracts its price from the
    /// saved coins: shield10 100, slow2x 200, split3 80, extraRow 280, colors3 180, secondLife 160.
    /// These match the prices HeadstartChoice shows, and HeadstartChoice leaves at most one flag
    /// set.
    /// </summary>
    private void HeadStartOn()
    {
        if (shield10 == true)
        {
            bonusEffects.Shield(20);

            if (wonBonus == false)
            {
                SaveData.data.SetCoins(SaveData.data.GetCoins() - 100);
            }
        }

        // The multiplier is written on both branches, so the ball's own value is always replaced:
        // 1.005 with slow2x and 1.01 without it.
        if (slow2x == true)
        {
            ballCollisions.speedMultiplier = 1.005f;
            
            if (wonBonus == false)
            {
                SaveData.data.SetCoins(SaveData.data.GetCoins() - 200);
            }
        }
        else
        {
            ballCollisions.speedMultiplier = 1.01f;
        }

        if (split3 == true)
        {
            ballScript.split3 = true;
            
            if (wonBonus == false)
            {
                SaveData.data.SetCoins(SaveData.data.GetCoins() - 80);
            }
        }

        if (extraRow == true)
        {
            defaultRowNr++;
            
            if (wonBonus == false)
            {
                SaveData.data.SetCoins(SaveData.data.GetCoins() - 280);
            }
        }

        // Only the charge for these two happens here. secondLife takes effect in Update and
        // EndGame, and colors3 is exposed through Colors3On.
        if (Colors3On() == true && wonBonus == false)
        {
            SaveData.data.SetCoins(SaveData.data.GetCoins() - 180);
        }

        if (secondLife == true && wonBonus == false)
        {
            SaveData.data.SetCoins(SaveData.data.GetCoins() - 160);
        }
    }

    /// <summary>
    /// Without a second life, it ends the session once: it notifies the session manager, shows the
    /// game-over panel, hides pause and sets gameEnded. With a second life, it disables bonus
    /// buttons and rotation, spawns a replacement ball, adds it to balls and uses up the life.
    /// gameEnded stays false, so the next empty list can still end the game.
    /// </summary>
    public void EndGame()
    {
        if (gameEnded == false)
        {
            if (secondLife == false)
            {
                sessionManager.GameEnded();

                gameOverPanel.SetActive(true);
                pauseButton.SetActive(false);
                gameEnded = true;
            }
            else
            {
                sessionManager.SetBonusButtonsInteractible(false);
            
                GameObject.FindGameObjectWithTag("RotationController").GetComponent<RotControl>().canRotate = false;
            
                // This writes to the prefab asset's component, so the ball instantiated next, and
                // any later one from this prefab, starts with canInteract true.
                ballPrefab.GetComponent<BallController>().canInteract = true;
            
                // Spawns at a fixed world point rather than at the pivot spawn point used by
                // InitiateGame.
                var instBall = Instantiate (ballPrefab, new Vector3(0.007f, 1.003f, 0), Quaternion.identity);

                balls.Add(instBall.GetComponent<BallController>());

                secondLife = false;
            }
        }
    }

    /// <summary>
    /// Code 0 clears every headstart flag and hides the price. Codes 1 to 6 each set exactly one
    /// flag, clear the rest and show that headstart's price. Any other code matches no case and
    /// changes nothing.
    /// </summary>
    public void HeadstartChoice(int headstartCode)
    {
        switch (headstartCode)
        {
            case 0:
                priceNotifier.gameObject.SetActive(false);

                shield10 = false;
                slow2x = false;
                secondLife = false;
                split3 = false;
                extraRow = false;
                colors3 = false;
                
                // Only buttons that are still interactable get recolored, so a disabled headstart
                // button keeps whatever color it already has.
                if (shieldImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    shieldImg.color = deselectedHeadstartColor;
                }

                if (slow2xImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    slow2xImg.color = deselectedHeadstartColor;
                }

                if (secondLifeImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    secondLifeImg.color = deselectedHeadstartColor;
                }
                
                if (split3Img.gameObject.GetComponent<Button>().interactable == true)
                {
                    split3Img.color = deselectedHeadstartColor;
                }

                if (extraRowImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    extraRowImg.color = deselectedHeadstartColor;
                }

                if (colors3Img.gameObject.GetComponent<Button>().interactable == true)
                {
                    colors3Img.color = deselectedHeadstartColor;
                }
                break;
            case 1:
                // Each selecting case follows the same pattern: show its price, set its own flag,
                // color its own button with the selected color and color the other buttons with
                // the deselected color.
                priceNotifier.gameObject.SetActive(true);
                priceNotifier.text = "-100";

                shield10 = true;
                slow2x = false;
                secondLife = false;
                split3 = false;
                extraRow = false;
                colors3 = false;
                
                if (shieldImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    shieldImg.color = selectedHeadstartColor;
                }

                if (slow2xImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    slow2xImg.color = deselectedHeadstartColor;
                }

                if (secondLifeImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    secondLifeImg.color = deselectedHeadstartColor;
                }
                
                if (split3Img.gameObject.GetComponent<Button>().interactable == true)
                {
                    split3Img.color = deselectedHeadstartColor;
                }

                if (extraRowImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    extraRowImg.color = deselectedHeadstartColor;
                }

                if (colors3Img.gameObject.GetComponent<Button>().interactable == true)
                {
                    colors3Img.color = deselectedHeadstartColor;
                }
                break;
            case 2:
                priceNotifier.gameObject.SetActive(true);
                priceNotifier.text = "-200";

                shield10 = false;
                slow2x = true;
                secondLife = false;
                split3 = false;
                extraRow = false;
                colors3 = false;
                
                if (shieldImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    shieldImg.color = deselectedHeadstartColor;
                }

                if (slow2xImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    slow2xImg.color = selectedHeadstartColor;
                }

                if (secondLifeImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    secondLifeImg.color = deselectedHeadstartColor;
                }
                
                if (split3Img.gameObject.GetComponent<Button>().interactable == true)
                {
                    split3Img.color = deselectedHeadstartColor;
                }

                if (extraRowImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    extraRowImg.color = deselectedHeadstartColor;
                }

                if (colors3Img.gameObject.GetComponent<Button>().interactable == true)
                {
                    colors3Img.color = deselectedHeadstartColor;
                }
                break;
            case 3:
                priceNotifier.gameObject.SetActive(true);
                priceNotifier.text = "-160";

                shield10 = false;
                slow2x = false;
                secondLife = true;
                split3 = false;
                extraRow = false;
                colors3 = false;
                
                if (shieldImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    shieldImg.color = deselectedHeadstartColor;
                }

                if (slow2xImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    slow2xImg.color = deselectedHeadstartColor;
                }

                if (secondLifeImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    secondLifeImg.color = selectedHeadstartColor;
                }
                
                if (split3Img.gameObject.GetComponent<Button>().interactable == true)
                {
                    split3Img.color = deselectedHeadstartColor;
                }

                if (extraRowImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    extraRowImg.color = deselectedHeadstartColor;
                }

                if (colors3Img.gameObject.GetComponent<Button>().interactable == true)
                {
                    colors3Img.color = deselectedHeadstartColor;
                }
                break;
            case 4:
                priceNotifier.gameObject.SetActive(true);
                priceNotifier.text = "-80";

                shield10 = false;
                slow2x = false;
                secondLife = false;
                split3 = true;
                extraRow = false;
                colors3 = false;
                
                if (shieldImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    shieldImg.color = deselectedHeadstartColor;
                }

                if (slow2xImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    slow2xImg.color = deselectedHeadstartColor;
                }

                if (secondLifeImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    secondLifeImg.color = deselectedHeadstartColor;
                }
                
                if (split3Img.gameObject.GetComponent<Button>().interactable == true)
                {
                    split3Img.color = selectedHeadstartColor;
                }

                if (extraRowImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    extraRowImg.color = deselectedHeadstartColor;
                }

                if (colors3Img.gameObject.GetComponent<Button>().interactable == true)
                {
                    colors3Img.color = deselectedHeadstartColor;
                }
                break;
            case 5:
                priceNotifier.gameObject.SetActive(true);
                priceNotifier.text = "-280";

                shield10 = false;
                slow2x = false;
                secondLife = false;
                split3 = false;
                extraRow = true;
                colors3 = false;
                
                if (shieldImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    shieldImg.color = deselectedHeadstartColor;
                }

                if (slow2xImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    slow2xImg.color = deselectedHeadstartColor;
                }

                if (secondLifeImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    secondLifeImg.color = deselectedHeadstartColor;
                }
                
                if (split3Img.gameObject.GetComponent<Button>().interactable == true)
                {
                    split3Img.color = deselectedHeadstartColor;
                }

                if (extraRowImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    extraRowImg.color = selectedHeadstartColor;
                }

                if (colors3Img.gameObject.GetComponent<Button>().interactable == true)
                {
                    colors3Img.color = deselectedHeadstartColor;
                }
                break;
            case 6:
                priceNotifier.gameObject.SetActive(true);
                priceNotifier.text = "-180";

                shield10 = false;
                slow2x = false;
                secondLife = false;
                split3 = false;
                extraRow = false;
                colors3 = true;
                
                if (shieldImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    shieldImg.color = deselectedHeadstartColor;
                }

                if (slow2xImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    slow2xImg.color = deselectedHeadstartColor;
                }

                if (secondLifeImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    secondLifeImg.color = deselectedHeadstartColor;
                }
                
                if (split3Img.gameObject.GetComponent<Button>().interactable == true)
                {
                    split3Img.color = deselectedHeadstartColor;
                }

                if (extraRowImg.gameObject.GetComponent<Button>().interactable == true)
                {
                    extraRowImg.color = deselectedHeadstartColor;
                }

                if (colors3Img.gameObject.GetComponent<Button>().interactable == true)
                {
                    colors3Img.color = selectedHeadstartColor;
                }
                break;
        }
    }

    /// <summary>
    /// Clicking the code already chosen resets it to 0, and any other code replaces it. With 2
    /// selected, clicking 2 gives 0 and clicking 4 gives 4. Either way, HeadstartChoice then
    /// updates the flags and buttons.
    /// </summary>
    public void ClickedAHeadstart(int hsCode)
    {
        if (hsCode == headStartCode)
        {
            headStartCode = 0;
        }
        else
        {
            headStartCode = hsCode;
        }
        
        HeadstartChoice(headStartCode);
    }
}
