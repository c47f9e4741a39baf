/*
 * Tracks one play session's score, coins, rows cleared and three stocked bonuses, and keeps the
 * in-game and end-game UI in step with them. Callers add points through AddToScore, which only
 * raises a pending total; the UpdateScore coroutine started in Start copies it into the shown
 * score and flags a beaten high score. RowCleared and ExtraCoin count coins, and GameEnded writes
 * them and any new high score to SaveData. AddBonus and the Use*Bonus methods move per-bonus
 * counters between zero and slot limits read in Start, and UpdateTrios recolours indicators and
 * buttons after each change.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SessionManager : MonoBehaviour
{
    public TextMeshProUGUI warningMessage;
    public float currentSpeed;
    public int ballsCount;
    public AudioManager audioManager;
    public GameObject ballPrefab;
    public int score;

    /// <summary>
    /// Set only to true, by UpdateScore once the score passes the saved high score; GameEnded uses
    /// it to decide whether to save the score.
    /// </summary>
    public bool overcomedHighscore;

    /// <summary>
    /// Pending score target: AddToScore raises it and the UpdateScore coroutine brings score up to
    /// it.
    /// </summary>
    public int toUpdateScore;

    public RotControl rotationController;

    public GameObject sqoinImage;

    public TextMeshProUGUI sqoinsText;

    public TextMeshProUGUI sqoinsTextInEndGame;

    public int coinsCount;
    public int levelsCount;
    /// <summary>
    /// Held charges per bonus; AddBonus and the Use methods keep each between zero and its matching
    /// slots field.
    /// </summary>
    private int slowDownCount;
    private int splitCount;
    private int shieldCount;

    public int slowDownSlots;
    public int splitSlots;
    public int shieldSlots;

    public GameObject newHighscoreUI;
    public TextMeshProUGUI scoreInEndgamePanel;

    [Header("Bonus buttons visual setup")]
    public Image[] slowDownTrio;
    public Image[] splitTrio;
    public Image[] shieldTrio;

    public Image[] trioImages; 

    public Color notHavingBonusColor;
    public Color havingBonusColor;
    public Color test; 

    [Header("References to UI Elements")]
    public Text scoreTitle;
    public Text scoreText;
    private Animation updateScoreAnimation;
    
    public Button sdButton;
    public Button spButton;
    public Button shButton;

    public bool interactable;

    private BonusEffects bonusEffects;

    /// <summary>
    /// Compounds per cleared row, so after 10 rows the shared speed is about 1.05^10 ≈ 1.63 times
    /// its start value.
    /// </summary>
    public float rowDestroyedSpeedMultiplier = 1.05f;

    /// <summary>
    /// Codes 1, 2 and 3 mean slowdown, split and shield; returns true only when that count equals
    /// its slot limit, and false for any other code.
    /// </summary>
    public bool BonusFull(int bonusCode)
    {
        switch (bonusCode)
        {
            case 1:
                if (slowDownCount == slowDownSlots)
                {
                    return true;
                }
                break;
            case 2:
                if (splitCount == splitSlots)
                {
                    return true;
                }
                break;
            case 3:
                if (shieldCount == shieldSlots)
                {
                    return true;
                }
                break;
            default:
                return false;
        }
        return false; 
    }
    void Start()
    {
        audioManager = FindObjectOfType<AudioManager>();

        bonusEffects = GetComponent<BonusEffects>();

        updateScoreAnimation = scoreText.gameObject.GetComponent<Animation>();
        // A saved value of 0 gives one slot and any other value gives one more than saved, so a
        // saved 2 gives 3 slots.
        slowDownSlots = SaveData.data.GetSlots(0);
        if (slowDownSlots == 0)
        {
            slowDownSlots = 1; 
        }
        else
        {
            slowDownSlots++; 
        }

        splitSlots = SaveData.data.GetSlots(1);
        if (splitSlots == 0)
        {
            splitSlots = 1;
        }
        else
        {
            splitSlots++;
        }

        shieldSlots = SaveData.data.GetSlots(2);
        if (shieldSlots == 0)
        {
            shieldSlots = 1;
        }
        else
        {
            shieldSlots++;
        }

        scoreText.text = "0";

        // Runs for the object's lifetime, moving the shown score toward toUpdateScore.
        StartCoroutine(UpdateScore());
        sqoinsText.text = "0";  

        // Only the first slots-many indicator images are shown, capped at three by the loop
        // bounds.
        for (int i = 0; i<3; i++)
        {
            if (i<slowDownSlots)
            {
                slowDownTrio[i].gameObject.SetActive(true);
                slowDownTrio[i].color = notHavingBonusColor;
            }
        }

        for (int i = 0; i < 3; i++)
        {
            if (i < splitSlots)
            {
                splitTrio[i].gameObject.SetActive(true);
                splitTrio[i].color = notHavingBonusColor;
            }
        }

        for (int i = 0; i < 3; i++)
        {
            if (i < shieldSlots)
            {
                shieldTrio[i].gameObject.SetActive(true);
                shieldTrio[i].color = notHavingBonusColor;
            }
        }

        trioImages[0].color = notHavingBonusColor;
        trioImages[1].color = notHavingBonusColor;
        trioImages[2].color = notHavingBonusColor;

        // Buttons start disabled because no bonus is held yet; UpdateTrios enables them as charges
        // arrive.
        sdButton.interactable = false;
        spButton.interactable = false;
        shButton.interactable = false;
    }

    public int GetScore()
    {
        return score;
    }
    public int CoinsWon()
    {
        return coinsCount;
    }
    public void RowCleared()
    {
        // GameManager.speed is static and shared, so each cleared row speeds up the whole game
        // multiplicatively.
        GameManager.speed *= rowDestroyedSpeedMultiplier;
        coinsCount++;
        audioManager.Play("CoinWon");
        sqoinsText.text = coinsCount.ToString();
        levelsCount++;
        // Saves the rows cleared this session as the new record only when it beats the stored one.
        if (SaveData.data.GetMaxRows() < levelsCount)
        {
            SaveData.data.SetMaxRows(levelsCount);
        }
    }
    public void ExtraCoin()
    {
        coinsCount++;
        audioManager.Play("CoinWon");
        sqoinsText.text = coinsCount.ToString();
    }
    public void GameEnded()
    {
        audioManager.Play("GameEnd");
        Debug.Log("Game Ended. Coins Won " + coinsCount + ".");
        sqoinsTextInEndGame.text = coinsCount.ToString();
        // Adds this session's coins to the saved total, e.g. 40 saved plus 7 won stores 47.
        int coinsWas = SaveData.data.GetCoins();
        Debug.Log("We had " + coinsWas + " coins before this game.");
        SaveData.data.SetCoins(coinsWas+coinsCount);
        Debug.Log("Now we have " + (coinsWas + coinsCount) + " coins.");
        scoreText.gameObject.SetActive(false);
        sqoinsText.gameObject.SetActive(false);
        sqoinImage.SetActive(false);
        scoreTitle.gameObject.SetActive(false);
        // Both branches show the score; only a beaten high score is saved and announced.
        if (overcomedHighscore)
        {
            SaveData.data.SetHighScore(score);
            newHighscoreUI.SetActive(true);
            scoreInEndgamePanel.text = "SCORE: " + score;
        }
        else
        {
            scoreInEndgamePanel.text = "SCORE: " + score;
        }
    }
    /// <summary>
    /// Buttons whose bonus count is zero are left untouched, so they stay disabled while the others
    /// follow the flag.
    /// </summary>
    public void SetBonusButtonsInteractible(bool interacts)
    {
        if(splitCount > 0)
            spButton.interactable = interacts;
        if(slowDownCount > 0)
            sdButton.interactable = interacts;
        if (shieldCount > 0)
            shButton.interactable = interacts;
    }
    /// <summary>
    /// Shows double the coins but adds coinsCount only once more, since GameEnded already stored
    /// the first share; with 7 coins, 40 becomes 47 and then 54 while the panel shows 14.
    /// </summary>
    public void DoubleReward()
    {
        Debug.Log("Game Ended. Coins Won " + coinsCount + ". Doubled: " + coinsCount * 2);
        int toNowHave = 2 * coinsCount; 
        sqoinsTextInEndGame.text = toNowHave.ToString(); 
        SaveData.data.SetCoins(SaveData.data.GetCoins() + coinsCount);
    }
    void Update()
    {
        // Records the peak ball count seen during play, checked every frame.
        if (SaveData.data.GetMaxBalls() < GameManager.balls.Count)
        {
            SaveData.data.SetMaxBalls(GameManager.balls.Count);
        }
    }

    /// <summary>
    /// Enables all three buttons first, then fills the first count images with havingBonusColor and
    /// the rest with notHavingBonusColor; a bonus with zero charges gets its icon reset and its
    /// button disabled, while a held bonus tints its icon with test.
    /// </summary>
    private void UpdateTrios()
    {
        interactable = true;
        sdButton.interactable = true;
        spButton.interactable = true;
        shButton.interactable = true;
        for (int i = 0; i < slowDownSlots; i++)
        {
            if (i < slowDownCount)
            {
                slowDownTrio[i].color = havingBonusColor;
                trioImages[0].color = test;
            }
            else
            {
                slowDownTrio[i].color = notHavingBonusColor;
                if (slowDownCount==0)
                {
                    trioImages[0].color = notHavingBonusColor;
                    sdButton.interactable = false;
                }
            }
        }

        for (int i = 0; i < splitSlots; i++)
        {
            if (i < splitCount)
            {
                splitTrio[i].color = havingBonusColor;
                trioImages[1].color = test;
            }
            else
            {
                splitTrio[i].color = notHavingBonusColor;
                if (splitCount == 0)
                {
                    trioImages[1].color = notHavingBonusColor;
                    spButton.interactable = false;
                }
            }
        }

        for (int i = 0; i < shieldSlots; i++)
        {
            if (i < shieldCount)
            {
                shieldTrio[i].color = havingBonusColor;
                trioImages[2].color = test;
            }
            else
            {
                shieldTrio[i].color = notHavingBonusColor;
                if (shieldCount==0)
                {
                    trioImages[2].color = notHavingBonusColor;
                    shButton.interactable = false;
                }
            }
        }
    }
    /// <summary>
    /// A full bonus is ignored without sound, but UpdateTrios still runs to refresh the display.
    /// </summary>
    public void AddBonus(int bonusCode)
    {
        switch (bonusCode)
        {
            case 1:
                if(slowDownCount < slowDownSlots)
                {
                    slowDownCount++;
                    audioManager.Play("BonusWon");
                }
                break;
            case 2:
                if (splitCount < splitSlots)
                {
                    splitCount++;
                    audioManager.Play("BonusWon");
                }
                break;
            case 3:
                if (shieldCount < shieldSlots)
                {
                    shieldCount++;
                    audioManager.Play("BonusWon");
                }
                break;
            default:
                Debug.LogError("Switch in AddBonus should not got here!");
                break;
        }
        UpdateTrios();
    }
    public void UseSlowDownBonus()
    {
        // Any failed check, including having no charge, shows the same warning and plays the same
        // sound.
        if (slowDownCount > 0 && SlowdownPossible())
        {
            slowDownCount--;
            audioManager.Play("Slowdown");
            // The saved upgrade level indexes the slowdown table to pick the percentage passed to
            // the effect.
            bonusEffects.SlowDown(SaveData.slowDownUpgrade[SaveData.data.GetUpgradedValue(0)]);
            UpdateTrios();
        }
        else
        {
            warningMessage.text = "Too slow to activate";
            warningMessage.GetComponent<Animation>().Play();
            audioManager.Play("NotEnoughCoins");
        }
    }
    /// <summary>
    /// Refuses when cutting currentSpeed by the upgrade percentage would drop it below 2, e.g.
    /// speed 3 with 40% gives 1.8 and fails, while 25% gives 2.25 and passes.
    /// </summary>
    public bool SlowdownPossible()
    {
        float percentage = SaveData.slowDownUpgrade[SaveData.data.GetUpgradedValue(0)]; 
        if (currentSpeed - ((percentage/100f) * currentSpeed) < 2f)
        {
            return false; 
        }
        else
        {
            return true; 
        }
    }
    public void UseSplitBonus()
    {
        // Allowed while ballsCount is at most 10, otherwise the warning is shown and no charge is
        // spent.
        if (splitCount > 0 && ballsCount <= 10)
        {
            splitCount--;
            bonusEffects.Split(SaveData.splitUpgrade[SaveData.data.GetUpgradedValue(1)]);
            UpdateTrios();
        } else
        {
            warningMessage.text = "Split can be used when there less than 10 balls!";
            warningMessage.GetComponent<Animation>().Play();
            audioManager.Play("NotEnoughCoins");
        }
    }
    public void UseShieldBonus()
    {
        // Refused while a shield is already active, so charges are not spent on an overlapping
        // shield.
        if (shieldCount > 0 && !bonusEffects.isShielded())
        {
            shieldCount--; 
            bonusEffects.Shield(SaveData.shieldUpgrade[SaveData.data.GetUpgradedValue(2)]);
            UpdateTrios();
        }
        else
        {
            warningMessage.text = "Shield already on";
            warningMessage.GetComponent<Animation>().Play();
            audioManager.Play("NotEnoughCoins");
        }
    }

    /// <summary>
    /// Jumps straight to the target and plays the animation once per change; WaitForSeconds runs on
    /// scaled time, so while Pause holds timeScale at 0 the shown score does not update.
    /// </summary>
    IEnumerator UpdateScore()
    {
        while (true)
        {
            if (score < toUpdateScore)
            {
                score = toUpdateScore;
                scoreText.text = score.ToString();
                updateScoreAnimation.Play();
            }
            if (score > SaveData.data.GetHighScore())
            {
                overcomedHighscore = true; 
            }
            yield return new WaitForSeconds(0.01f);
        }
    }

    public void AddToScore(int points)
    {
        toUpdateScore += points;
    }

    public void Pause()
    {
        // The controller is looked up by tag on every pause, and Continue reuses the reference
        // stored here.
        rotationController = GameObject.FindGameObjectWithTag("RotationController").GetComponent<RotControl>();
        rotationController.enabled = false;
        Time.timeScale = 0f;
    }

    public void Continue()
    {
        // Continue expects rotationController to be set, either by an earlier Pause or by
        // assignment in the scene.
        rotationController.enabled = true;
        Time.timeScale = 1f;
    }
}
