using GoogleMobileAds.Api;
using UnityEngine;

// Shows the ads and tells the screen that asked for a rewarded ad how it ended:
// code 1 = win a headstart, 2 = double the coins (ButtonsListenerGame), 3 = 100 coins (ButtonsListenerGetSqoins)

public class Admob : MonoBehaviour
{
    public string rewardedAdUnitId = "rewarded";
    public string interstitialAdUnitId = "interstitial";

    private static Admob instance = null;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            return; //Exit the Awake function
        }

        if (instance != this)//If it gets here it means an instance already exists, so destroy this one
        {
            Destroy(gameObject);
            return; //Exit the Awake function
        }
    }

    public void ShowRewardedAd(int code)
    {
        RewardedAd.Load(rewardedAdUnitId, new AdRequest(), (ad, error) =>
        {
            if (error != null)
            {
                Debug.Log("Rewarded ad failed to load: " + error.GetMessage());
                Answer(code, "Failed");
                return;
            }

            bool rewarded = false;
            ad.OnAdFullScreenContentClosed += () => Answer(code, rewarded ? "Reward" : "Skipped");
            ad.Show(reward => rewarded = true);
        });
    }

    public void ShowFullScreenAd()
    {
        InterstitialAd.Load(interstitialAdUnitId, new AdRequest(), (ad, error) =>
        {
            if (error == null)
            {
                ad.Show();
            }
        });
    }

    // Reward, Skipped or Failed; the double coins answers end in 2
    private void Answer(int code, string result)
    {
        if (code == 3)
        {
            FindObjectOfType<ButtonsListenerGetSqoins>().SendMessage(result);
        }
        else
        {
            FindObjectOfType<ButtonsListenerGame>().SendMessage(code == 2 ? result + "2" : result);
        }
    }
}
