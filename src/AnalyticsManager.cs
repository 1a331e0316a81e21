using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.Analytics;
/// <summary>
/// Singleton that sends each gameplay event to Unity Analytics and, for most events, Firebase as
/// well.
/// </summary>
public class AnalyticsManager : MonoBehaviour
{
    #region Public Variables
    // static reference to the instance of this singleton
    public static AnalyticsManager Instance;
    #endregion
    #region Private Variables
    // flag that indicates whether we permit analytics reporting or not
    private bool analyticsDisabled;
    #endregion
    #region Unity Methods
    // Called very early on in the game
    public void Awake()
    {
        // Initialize the singeton instance
        Instance = this;
        // True if the game is currently running in a preview or development environment
        analyticsDisabled = Debug.isDebugBuild;
    }
    #endregion
    #region Public Methods

    // Analytics event that's sent once at the very beginning of a player's first session, allowing us to determine the date/time when GAME was played for the first time, along with platform information
    public void FirstRun()
    {
        if (analyticsDisabled)
            return;

        // Only Unity Analytics receives this event; Firebase gets no first run event here.
        AnalyticsResult firstRunEvent = Analytics.CustomEvent("First Run", new Dictionary<string, object>
        {
            { "Platform", Application.platform },
            { "OS", SystemInfo.operatingSystem },
            { "OS Family", SystemInfo.operatingSystemFamily },
            { "Device Type", SystemInfo.deviceType },
            { "Device Model", SystemInfo.deviceModel }
        });
    }

    // Analytics event sent at the end of every round, allowing us to report score, how long a round lasted, as well as how much "juice" was used, and the ratio of juice used/earned
    public void RoundPlayed(int score, int carrotsCollected, int roundBalance, float roundLength, bool usedContinue, bool usedHeadStart, bool usedTrajectory, string bunny, int hops, int superHops)
    {
        if (analyticsDisabled)
            return;

        AnalyticsResult roundPlayedEvent = Analytics.CustomEvent("Round Played", new Dictionary<string, object>
        {
            { "Score", score },
            { "Carrots Collected", carrotsCollected },
            { "Round Balance", roundBalance },
            { "Length", roundLength },
            { "Used Continue", usedContinue },
            { "Used Headstart", usedHeadStart },
            { "Used Trajectory", usedTrajectory },
            { "Bunny", bunny },
            { "Hops", hops },
            { "Super Hops", superHops }
        });

        // Booleans are sent to Firebase as the strings "true" and "false", while Unity receives
        // them as bool values.
        FirebaseAnalytics.LogEvent("RoundPlayed",
            new Parameter("Score", score),
            new Parameter("Carrots Collected", carrotsCollected),
            new Parameter("Round Balance", roundBalance),
            new Parameter("Length", roundLength),
            new Parameter("Used Continue", (usedContinue == true) ? "true" : "false"),
            new Parameter("Used Headstart", (usedHeadStart == true) ? "true" : "false"),
            new Parameter("Used Trajectory", (usedTrajectory == true) ? "true" : "false"),
            new Parameter("Bunny", bunny),
            new Parameter("Hops", hops),
            new Parameter("Super Hops", superHops)
            );
    }

    // Analytics event sent when a player exceeds their previous all-time highscore, 
    public void NewHighscore(int highscore, float roundLength, bool usedContinue, int timesContinued, bool usedHeadStart, bool usedTrajectory)
    {
        if (analyticsDisabled)
            return;

        AnalyticsResult newHighscore = Analytics.CustomEvent("New Highscore", new Dictionary<string, object>
        {
            { "Highscore", highscore },
            { "Length", roundLength },
            { "Used Continue", usedContinue },
            { "Times Continued", timesContinued },
            { "Used Headstart", usedHeadStart },
            { "Used Trajectory", usedTrajectory },
            { "Rounds Played", PlayerDataManager.Instance.RoundsPlayed }
        });

        // Firebase event names here contain spaces, unlike "RoundPlayed"; renaming either splits
        // the reported history.
        FirebaseAnalytics.LogEvent("New Highscore",
            new Parameter("Highscore", highscore),
            new Parameter("Length", roundLength),
            new Parameter("Used Continue", (usedContinue == true) ? "true" : "false"),
            new Parameter("Times Continued", timesContinued),
            new Parameter("Used Headstart", (usedHeadStart == true) ? "true" : "false"),
            new Parameter("Used Trajectory", (usedTrajectory == true) ? "true" : "false"),
            new Parameter("Rounds Played", PlayerDataManager.Instance.RoundsPlayed)
            );

    }

    // Analytics event sent when a player loses one of the juice they earned, either by 'cashing out' their bank in the form of a boost, or by using a power up
    public void CarrotsSpent(int amount, string reason)
    {
        if (analyticsDisabled)
            return;

        AnalyticsResult carrotsSpentEvent = Analytics.CustomEvent("Carrots Spent", new Dictionary<string, object>
        {
            { "Amount", amount },
            { "Reason", reason }
        });

        FirebaseAnalytics.LogEvent("Carrots Spent",
            new Parameter("Amount", amount),
            new Parameter("Reason", reason)
            );

        // Also logged under Firebase's standard spend event so built-in currency reports see it,
        // with the reason as the item name.
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSpendVirtualCurrency,
            new Parameter(FirebaseAnalytics.ParameterItemName, reason),
            new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "Carrots"),
            new Parameter(FirebaseAnalytics.ParameterValue, amount)
            );

    }

    // Analytics event sent when a player earns Carrots. Amount earned, and in what way
    public void CarrotsEarned(int amount, string reason)
    {
        if (analyticsDisabled)
            return;

        AnalyticsResult carrotsEarned = Analytics.CustomEvent("Carrots Earned", new Dictionary<string, object>
        {
            { "Amount", amount },
            { "Reason", reason }
        });

        // Earning has no matching standard Firebase currency event, only the custom one.
        FirebaseAnalytics.LogEvent("Carrots Earned",
            new Parameter("Amount", amount),
            new Parameter("Reason", reason)
            );
    }

    // Analytics event sent when a player completes the purchase of a boost
    public void BoostPurchased(string boost)
    {
        if (analyticsDisabled)
            return;

        // Totals are read at call time, so calling after the carrots are deducted reports the
        // balance left after the purchase.
        AnalyticsResult carrotsSpentEvent = Analytics.CustomEvent("Boost Purchased", new Dictionary<string, object>
        {
            { "Boost", boost },
            { "Total Carrots", PlayerDataManager.Instance.Carrots },
            { "Rounds Played", PlayerDataManager.Instance.RoundsPlayed }
        });

        FirebaseAnalytics.LogEvent("Boost Purchased",
            new Parameter("Boost", boost),
            new Parameter("Total Carrots", PlayerDataManager.Instance.Carrots),
            new Parameter("Rounds Played", PlayerDataManager.Instance.RoundsPlayed)
            );
    }

    // Analytics event sent when a player completes the purchase of a bunny	
    public void BunnyPurchased(string bunny)
    {
        if (analyticsDisabled)
            return;

        AnalyticsResult carrotsSpentEvent = Analytics.CustomEvent("Bunny Purchased", new Dictionary<string, object>
        {
            { "Bunny", bunny },
            { "Total Carrots", PlayerDataManager.Instance.Carrots },
            { "Rounds Played", PlayerDataManager.Instance.RoundsPlayed }
        });

        FirebaseAnalytics.LogEvent("Bunny Purchased",
            new Parameter("Bunny", bunny),
            new Parameter("Total Carrots", PlayerDataManager.Instance.Carrots),
            new Parameter("Rounds Played", PlayerDataManager.Instance.RoundsPlayed)
            );
    }

    // Analytics event sent when a player successfully watches a video ad. Might be a reward video, an interstitial, or an advert used as part of a continue
    public void VideoAdWatched(string reason)
    {
        if (analyticsDisabled)
            return;

        AnalyticsResult videoAdWatched = Analytics.CustomEvent("Video Ad Watched", new Dictionary<string, object>
        {
            { "Reason", reason },
            { "Provider", "Unity Ads" },
            { "Platform", Application.platform }
        });

        // Platform is turned into a string for Firebase, while Unity receives the enum itself.
        FirebaseAnalytics.LogEvent("Video Ad Watched",
            new Parameter("Reason", reason),
            new Parameter("Provider", "Unity Ads"),
            new Parameter("Platform", Application.platform.ToString())
            );
    }

    // Analytics event sent when a player completes an In-App Purchase (make sure to track differences between platforms (Google, Apple, ...))
    public void InAppPurchase(string product)
    {
        if (analyticsDisabled)
            return;

        AnalyticsResult iap = Analytics.CustomEvent("In App Purchase", new Dictionary<string, object>
        {
            { "Product", product },
            { "Platform", Application.platform }
        });

        FirebaseAnalytics.LogEvent("In App Purchase",
            new Parameter("Product", product),
            new Parameter("Platform", Application.platform.ToString())
            );
    }

    #endregion
}
