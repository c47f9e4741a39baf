/*
 * Holds the player's saved progress as a serializable object: scalar stats plus fixed-size arrays
 * for upgrade slots, owned balls, headstart items and upgrade levels. Every Set method assigns its
 * field and then at once calls SaveData.Save(this), so each single change writes the whole object
 * out, while Get methods only read fields back. Indexed accessors pass the index straight into the
 * array with no range check.
 */
using UnityEngine;

//This class holds the player's progress so it can be saved
//and is still there when the game is opened once again

[System.Serializable]
public class PlayerData
{
    // Normal Variables
    public int maxRows, maxBalls, highScore, coins, selectedBall;
    public bool adsFreeVersion;

    // Array of the slots
    // First index: 0 = SLOW DOWN, 1 = SPLIT, 2 = SHIELD
    public int[] slots = new int[3];

    // Flag that indicates if the ball is already bought
    public bool[] ballsBought = new bool[12];

    // Headstart items counter
    public int[] headstartOwned = new int[7];

    // Keeps the upgrades versions
    // First index: 0 = SLOW DOWN, 1 = SPLIT, 2 = SHIELD
    public int[] upgradedValue = new int[3];

    /// <summary>
    /// Sets the state of a brand new player.
    /// </summary>
    public PlayerData()
    {
        selectedBall = 0;
        maxRows = 0;
        maxBalls = 0;
        highScore = 0;
        coins = 0;
        adsFreeVersion = false;

        for (int i = 0; i < 3; i++)
        {
            slots[i] = 0;
        }

        // Ball 0 starts owned, so the default selectedBall of 0 always points at a ball the player
        // has.
        ballsBought[0] = true;

        // Starts at 1 so the loop does not undo the ownership of ball 0 set just above.
        for (int i = 1; i < 12; i++)
        {
            ballsBought[i] = false;
        }

        for (int i = 0; i < 7; i++)
        {
            headstartOwned[i] = 0;
        }

        upgradedValue[0] = 0;
        upgradedValue[1] = 0;
        upgradedValue[2] = 0;
    }

    public void SetMaxRows(int value)
    {
        maxRows = value;
        SaveData.Save(this);
    }

    public void SetMaxBalls(int value)
    {
        maxBalls = value;
        SaveData.Save(this);
    }

    public void SetHighScore(int value)
    {
        highScore = value;
        SaveData.Save(this);
    }

    /// <summary>
    /// Stores the value as given; callers add amounts themselves, as purchase processing does with
    /// GetCoins() + 1000.
    /// </summary>
    public void SetCoins(int value)
    {
        coins = value;
        SaveData.Save(this);
    }

    public void SetAdsFree(bool value)
    {
        adsFreeVersion = value;
        SaveData.Save(this);
    }

    public int GetMaxRows()
    {
        return maxRows;
    }

    public int GetMaxBalls()
    {
        return maxBalls;
    }

    public int GetHighScore()
    {
        return highScore;
    }

    public int GetCoins()
    {
        return coins;
    }

    public bool GetAdsFree()
    {
        return adsFreeVersion;
    }

    /// <summary>
    /// An index outside 0 to 2 throws IndexOutOfRangeException before Save runs, so nothing is
    /// written.
    /// </summary>
    public void SetSlots (int index, int value)
    {
        slots[index] = value;
        SaveData.Save(this);
    }

    /// <summary>
    /// Only ever marks a ball as owned; no method here clears ownership.
    /// </summary>
    public void SetBallBought(int index)
    {
        ballsBought[index] = true;
        SaveData.Save(this);
    }

    public void SetHeadstartOwned(int index, int value)
    {
        headstartOwned[index] = value;
        SaveData.Save(this);
    }

    public void SetUpgradedValue(int index, int value)
    {
        upgradedValue[index] = value;
        SaveData.Save(this);
    }

    public void SetSelectedBall(int index)
    {
        selectedBall = index;
        SaveData.Save(this);
    }

    public int GetSlots(int index)
    {
        return slots[index];
    }

    public bool GetBallBought(int index)
    {
        return ballsBought[index];
    }

    public int GetHeadstartOwned(int index)
    {
        return headstartOwned[index];
    }

    public int GetUpgradedValue(int index)
    {
        return upgradedValue[index];
    }

    public int GetSelectedBall()
    {
        return selectedBall;
    }
}
