/*
 * Connects the game to the Unity Social SDK and turns its callbacks into game actions.
 * InitializeUnitySocial registers the handlers and starts the SDK. A started challenge sets its
 * static flag, begins a play session, starts the game and opens an AutoTune experiment, while a
 * claimed reward adds carrots to the saved player data. OnMultiplayerChallengeEnded reports the
 * result for the active challenge, ends the session and the experiment, and clears the flag. Other
 * code can read the static flags through IsMultiplayerChallengeActive.
 */
using System.Collections.Generic;
using UnityEngine;
using UnitySocial;
using UnitySocial.Entities;

public class UnitySocialManager : MonoBehaviour
{
    public static UnitySocialManager Instance = null;


    public static bool IsTopMyHopChallengeActive;
    public static bool IsCarrotHoarderChallengeActive;
    public static bool IsRottenCarrotsChallengeActive;
    /// <summary>
    /// True while any of the three challenge flags is set.
    /// </summary>
    public static bool IsMultiplayerChallengeActive
    {
        get { return IsTopMyHopChallengeActive || IsCarrotHoarderChallengeActive || IsRottenCarrotsChallengeActive; }
    }

    

    private bool isInitialized;

    void Awake()
    {
        // Only the first copy becomes Instance and survives scene loads; a later copy stays in its
        // scene without being referenced here.
        if(Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(this);
        }
    }

    public void InitializeUnitySocial()
    {
        // This manager outlives scene loads and every new scene asks again: its listeners are added
        // once, or each reward and challenge would be handled once per scene loaded.
        if (isInitialized)
        {
            return;
        }
        isInitialized = true;

        // Register to the initialized event, then Initialize.
        UnitySocial.SocialCore.onInitialized.AddListener(HandleInitialized);
        UnitySocial.SocialCore.onGameShouldPause.AddListener(HandleGameShouldPause);
        UnitySocial.SocialCore.onGameShouldResume.AddListener(HandleGameShouldResume);
        UnitySocial.SocialCore.onRewardClaimed.AddListener(HandleRewardClaimed);
        UnitySocial.Challenges.onChallengeStarted.AddListener(HandleChallengeStarted);
        UnitySocial.SocialCore.Initialize();
    }

    /** This callback is used when we complete the initialization of the SDK. */
    void HandleInitialized(bool success)
    {
    }

    void HandleGameShouldPause()
    {
    }

    void HandleGameShouldResume()
    {
    }

    void HandleRewardClaimed(Dictionary<string, object> metadata)
    {
        // Only the key reward counts. Its value is unboxed as int and the data is saved right
        // after adding it; a dictionary holds each key once, so carrots are added at most once per
        // claim.
        foreach (KeyValuePair<string, object> pair in metadata)
        {
            // give the reward to the player
            if (pair.Key == "reward")
            {
                PlayerDataManager.Instance.Carrots += (int)pair.Value;
                PlayerDataManager.Instance.SaveData();
            }
        }
    }

    void HandleChallengeStarted(ChallengeStatus status)
    {
        // Names are matched exactly. An unknown challenge sets no flag and opens no play session,
        // yet the game still starts and the experiment still begins below.
        switch (status.name)
        {
            case "Top My Hop":
                UnitySocial.PlaySession.Begin();
                IsTopMyHopChallengeActive = true;
                break;
            case "Carrot Hoarder":
                UnitySocial.PlaySession.Begin();
                IsCarrotHoarderChallengeActive = true;
                break;
            case "Rotten Carrots":
                UnitySocial.PlaySession.Begin();
                IsRottenCarrotsChallengeActive = true;
                break;
            default:
                break;
        }

        GameManager.Instance.Play(true);

        // BeginExperiment is ignored if an experiment is already running or the recorder is not
        // ready yet.
        UnityAutoTuneManager.Instance.BeginExperiment("MultiplayerFPS");
    }

    public void OnMultiplayerChallengeEnded(int score, int numCarrots)
    {
        // Only the first active flag in this order is reported and cleared; if none is set,
        // nothing is sent and no experiment ends. Example: a score of 120 with 15 carrots reports
        // 15 for Carrot Hoarder and 120 for the other two challenges.
        if (IsTopMyHopChallengeActive)
        {
            IsTopMyHopChallengeActive = false;
            UnitySocial.PlaySession.SendEvent("scorechallenge", score, new string[] { });
            UnitySocial.PlaySession.End();
            UnityAutoTuneManager.Instance.EndExperiment();
        }
        else if (IsCarrotHoarderChallengeActive)
        {
            IsCarrotHoarderChallengeActive = false;
            UnitySocial.PlaySession.SendEvent("scorechallenge", numCarrots, new string[] { });
            UnitySocial.PlaySession.End();
            UnityAutoTuneManager.Instance.EndExperiment();
        }
        else if (IsRottenCarrotsChallengeActive)
        {
            IsRottenCarrotsChallengeActive = false;
            UnitySocial.PlaySession.SendEvent("scorechallenge", score, new string[] { });
            UnitySocial.PlaySession.End();
            UnityAutoTuneManager.Instance.EndExperiment();
        }
    }
}
