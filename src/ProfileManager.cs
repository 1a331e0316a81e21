/*
 * Works as the scene-level front for profiles. It creates the persistent ProfileInstance once from
 * a prefab, forwards profile and score calls to it, and writes the leaderboard and game-over lines
 * into its Text fields.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class ProfileManager : MonoBehaviour
{
    public InputField profileNameField;
    public Button submitButton;
    public GameObject profileInstancePrefab;
    public Text leaderboardText;
    public Text gameOverText;

    public static ProfileManager Instance;
    public static ProfileInstance ProfileInstance;

    public KeyValuePair<string, int> CurrentPlayer
    {
        get
        {
            return ProfileInstance.Instance.CurrentPlayer;
        }
        set
        {
            ProfileInstance.Instance.CurrentPlayer = value;
        }
    }

    public KeyValuePair<string, int> TopPlayer
    {
        get
        {
            return ProfileInstance.Instance.TopPlayer;
        }
        set
        {
            ProfileInstance.Instance.TopPlayer = value;
        }
    }

    private void Awake()
    {
        Instance = this;

        // The static field survives scene loads, so later scenes reuse the first instance instead
        // of making another.
        if (ProfileInstance == null)
        {
            ProfileInstance = Instantiate(profileInstancePrefab).GetComponent<ProfileInstance>();
            ProfileInstance.name = "ProfileInstance";
        }
        // This is reattached in each scene so that ProfileInstance.SetProfile reads this scene's
        // profileNameField.
        ProfileInstance.Instance.profileManager = this;
    }

    public void SetProfile()
    {
        ProfileInstance.Instance.SetProfile();
    }

    public KeyValuePair<string,int> GetCurrentPlayer()
    {
        return ProfileInstance.Instance.CurrentPlayer;
    }

    public void SetCurrentPlayerScore (int score) 
    {
        ProfileInstance.Instance.SetCurrentPlayerScore(score);
    }

    public Dictionary<string, int> GetScores()
    {
        return ProfileInstance.Instance.GetScores();
    }

    public void LoadScene(string scene)
    {
        SceneManager.LoadScene(scene);
    }

    public void DisplayLeaderboard()
    {
        Dictionary<string, int> scores = GetScores();
        foreach (var score in scores)
        {
            // Only a strictly higher score replaces TopPlayer, and TopPlayer persists, so the
            // shown leader never drops. With TopPlayer A 40 and scores A 40 and B 55, it becomes B
            // 55 and shows "1. B - 55m".
            if (score.Value > TopPlayer.Value)
            {
                TopPlayer = score;
            }
        }
        string leadingText = string.Format("1. {0} - {1}m", TopPlayer.Key, TopPlayer.Value);
        leaderboardText.text = leadingText;
    }

    public void DisplayGameOver()
    {
        Dictionary<string, int> scores = GetScores();
        int topPlayerScore = 0;
        foreach (var score in scores)
        {
            // Only the current player's entry counts. With no entry, or a score of 0 or below, the
            // line shows 0m.
            if (score.Key == CurrentPlayer.Key)
            {
                if (score.Value > topPlayerScore)
                {
                    topPlayerScore = score.Value;
                }
            }
        }
        string topPlayerText = string.Format("1. {0}'s Best: {1}m", CurrentPlayer.Key, topPlayerScore);
        gameOverText.text = topPlayerText;
    }
}
