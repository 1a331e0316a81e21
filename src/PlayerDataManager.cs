/*
 * Keeps the player's saved state in Unity PlayerPrefs and exposes each value as a property, so
 * reading or setting a property goes straight to its stored key. Some getters create a missing key
 * with 0 and save it, while others pass a fallback to GetInt. The unlock flags are not stored;
 * they are worked out from RoundsPlayed, Checkpoint and TutorialCompleted on every read. ResetData
 * wipes every key, issues a new user id and then tells GameManager.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Analytics;

public class PlayerDataManager : MonoBehaviour 
{
    private static PlayerDataManager _instance;

    /// <summary>
    /// Before Awake has run, the getter finds the instance by looking up a scene object named
    /// PlayerDataManager, so such an object carrying this component must exist.
    /// </summary>
    public static PlayerDataManager Instance
    {
        get
        {
            if (_instance == null) {
                _instance = GameObject.Find ("PlayerDataManager").GetComponent<PlayerDataManager> ();
            }
            return _instance;
        }
        private set
        {
            _instance = value;
        }
    }

    private void Awake () {
        Instance = this;
    }


    // Permanent data
    public int Carrots {
        get {
            if (!PlayerPrefs.HasKey ("Carrots"))
            {
                PlayerPrefs.SetInt ("Carrots", 0);
                PlayerPrefs.Save ();
            }

            return PlayerPrefs.GetInt ("Carrots");
        }
        // A lower value is saved to disk at once. An equal or higher value is only set, and it
        // reaches disk on the next PlayerPrefs.Save, for example from SaveData or another setter
        // here.
        set {
            if (value < PlayerPrefs.GetInt ("Carrots"))
            {
                PlayerPrefs.SetInt ("Carrots", value);
                PlayerPrefs.Save ();
            }
            else
            {
                PlayerPrefs.SetInt ("Carrots", value);
            }
        }
    }
    public int NumBingoCardsCompleted {
        get {
            if (!PlayerPrefs.HasKey ("NumBingoCardsCompleted"))
            {
                PlayerPrefs.SetInt ("NumBingoCardsCompleted", 0);
                PlayerPrefs.Save ();
            }

            return PlayerPrefs.GetInt ("NumBingoCardsCompleted");
        }
        set {
            PlayerPrefs.SetInt ("NumBingoCardsCompleted", value);
            PlayerPrefs.Save ();
        }
    }
    public int BuildNumber {
        get { return PlayerPrefs.GetInt ("BuildNumber"); }
        set {
            PlayerPrefs.SetInt ("BuildNumber", (value));
            PlayerPrefs.Save ();
        }
    }
    public bool IsFirstRun {
        get {
            // UserID reads an empty string when the key is missing, so this stays true until
            // GenerateUserID has run.
            return string.IsNullOrEmpty (UserID);
        }
    }
    public string UserID {
        get {
            return PlayerPrefs.GetString ("UserID");
        }
    }
    /// <summary>
    /// Without force, an existing id is kept. With force, a new GUID replaces it; the GUID is
    /// passed to Unity Analytics before it is stored and saved.
    /// </summary>
    public void GenerateUserID (bool force=false)
    {
        if (!force && PlayerPrefs.HasKey ("UserID")) {
            return;
        }

        string uid = Guid.NewGuid ().ToString ();
        Analytics.SetUserId (uid);
        PlayerPrefs.SetString ("UserID", uid);
        PlayerPrefs.Save ();
    }


    // Player progress data
    public int Highscore {
        get {
            return PlayerPrefs.GetInt ("Highscore");
        }
        set {
            // Only a higher score is stored: with 120 saved, setting 90 changes nothing and
            // setting 150 is written and saved. A missing key reads as 0, so the first positive
            // score is stored.
            if (value > Highscore) {
                PlayerPrefs.SetInt ("Highscore", value);
                PlayerPrefs.Save ();
            }
        }
    }
    public bool TutorialCompleted {
        get {
            return PlayerPrefs.GetInt ("TutorialCompleted") > 0;
        }
        set {
            PlayerPrefs.SetInt ("TutorialCompleted", value ? 1 : 0);
            PlayerPrefs.Save ();
        }
    }
    public int RoundsPlayed {
        get {
            if (!PlayerPrefs.HasKey ("RoundsPlayed"))
            {
                PlayerPrefs.SetInt ("RoundsPlayed", 0);
                PlayerPrefs.Save ();
            }

            return PlayerPrefs.GetInt ("RoundsPlayed");
        }
        set {
            // Negative counts become 0; for example, -1 is saved as 0.
            value = Mathf.Clamp (value, 0, int.MaxValue);

            PlayerPrefs.SetInt ("RoundsPlayed", value);
            PlayerPrefs.Save ();
        }
    }
    public bool UnlockedTrajectoryBoost {
        get {
            return RoundsPlayed >= 1;
        }
    }
    public bool UnlockedHeadstartBoost {
        get {
            // All three must hold. RoundsPlayed 2, Checkpoint 2 and a finished tutorial unlock it,
            // while Checkpoint at its default of -1 keeps it locked.
            return (Checkpoint >= 2) && (RoundsPlayed >= 2) && TutorialCompleted;
        }
    }
    public bool UnlockedFeedbackReward {
        get {
            // This also needs a third round, so it is never true while UnlockedHeadstartBoost is
            // false.
            return UnlockedHeadstartBoost && (RoundsPlayed >= 3);
        }
    }
    public bool CollectedFeedbackReward {
        get {
            return PlayerPrefs.GetInt ("CollectedFeedbackReward") > 0;
        }
        set {
            PlayerPrefs.SetInt ("CollectedFeedbackReward", value ? 1 : 0);
            PlayerPrefs.Save ();
        }
    }
    public int NumberOfGiftBoxesClaimed {
        get {
            return PlayerPrefs.GetInt ("NumberOfGiftBoxesClaimed", 0);
        }
        set {
            PlayerPrefs.SetInt ("NumberOfGiftBoxesClaimed", value);
            PlayerPrefs.Save ();
        }
    }
    public DateTime LastTimeGiftBoxWasClaimed {
        get {
            if (!PlayerPrefs.HasKey ("LastTimeGiftBoxWasClaimed")) {
                // With no claim saved, this returns the default DateTime, which is
                // DateTime.MinValue.
                return new DateTime ();
            }
            else {
                string dateTimeString = PlayerPrefs.GetString ("LastTimeGiftBoxWasClaimed");
                // The setter writes the round-trip form, which no device language or region changes;
                // a claim saved before it holds the current culture's form.
                DateTime claimTime;
                // If neither parse accepts the text, DateTime.Parse throws a FormatException.
                return DateTime.TryParseExact (dateTimeString, "o", CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out claimTime) ? claimTime : DateTime.Parse (dateTimeString);
            }
        }
        set {
            PlayerPrefs.SetString ("LastTimeGiftBoxWasClaimed", value.ToString ("o", CultureInfo.InvariantCulture));
            PlayerPrefs.Save ();
        }
    }
    public int Checkpoint {
        get {
            return PlayerPrefs.GetInt ("Checkpoint", -1);
        }
        set {
            PlayerPrefs.SetInt ("Checkpoint", value);
            PlayerPrefs.Save ();
        }
    }
    public int TeaseBunnyLocation {
        get {
            return PlayerPrefs.GetInt ("TeaseBunnyLocation", 1);
        }
        set {
            PlayerPrefs.SetInt ("TeaseBunnyLocation", value);
            PlayerPrefs.Save ();
        }
    }


    // Bunnies
    public BunniesManager.BunnyId SelectedBunnyId {
        get {
            // An unset key reads as 0, which casts to the BunnyId member with value 0.
            return (BunniesManager.BunnyId) PlayerPrefs.GetInt ("SelectedBunny");
        }
        set {
            PlayerPrefs.SetInt ("SelectedBunny", (int) value);
            PlayerPrefs.Save ();
        }
    }

    public bool GetBunnyOwnership (BunniesManager.BunnyId bunnyId) {
        // FATBUNNY counts as owned whatever its key holds. Every other bunny is keyed by its enum
        // name and is owned only when the stored value is above 0.
        if (bunnyId == BunniesManager.BunnyId.FATBUNNY) {
            return true;
        }

        return PlayerPrefs.GetInt (bunnyId.ToString ()) > 0;
    }
    public void SetBunnyOwnership (BunniesManager.BunnyId bunnyId, bool isOwned) {
        PlayerPrefs.SetInt (bunnyId.ToString (), isOwned ? 1 : 0);
        PlayerPrefs.Save ();
    }


    public void SaveData () 
    {
        PlayerPrefs.Save ();
    }


    public void ResetData () 
    {
        // The wipe comes first so that the fresh user id written next survives it. It also clears
        // keys written by other classes, such as SfxMuted.
        PlayerPrefs.DeleteAll ();
        GenerateUserID (force: true);
        GameManager.Instance.OnResetPlayerData ();
    }
}
