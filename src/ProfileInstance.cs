/*
 * Holds the table of names to best scores and the current and top player across scene loads, since
 * Awake marks it DontDestroyOnLoad. ProfileManager forwards its calls here.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProfileInstance : MonoBehaviour
{
    public ProfileManager profileManager;

    public Dictionary<string, int> scores = new Dictionary<string, int>();
    public KeyValuePair<string, int> CurrentPlayer = new KeyValuePair<string, int>();
    public KeyValuePair<string, int> TopPlayer = new KeyValuePair<string, int>();
    
    public static ProfileInstance Instance;

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(this);
    }

    public void SetProfile()
    {
        string name = profileManager.profileNameField.text;
        if (!scores.ContainsKey(name))
        {
            scores.Add(name, 0);
        }
        // A new name starts at 0. A negative stored score is shown as 0 without changing the
        // table.
        int score = scores[name] < 0 ? 0 : scores[name];
        CurrentPlayer = new KeyValuePair<string, int>(name, score);
    }

    public void SetCurrentPlayerScore (int score) 
    {
        // SetProfile must run first: the default CurrentPlayer key is null, and Dictionary rejects
        // null keys.
        string CurrentPlayerName = CurrentPlayer.Key;

        if (!scores.ContainsKey(CurrentPlayerName))
        {
            scores.Add(CurrentPlayerName, score);
        }

        if (scores.ContainsKey(CurrentPlayerName))
        {
            // Compares against the stored best, so a lower score never replaces it.
            if (score > scores[CurrentPlayerName])
            {
                scores.Remove(CurrentPlayerName);
                scores.Add(CurrentPlayerName, score);
            }
        }
        // Holds the latest run even when it is below the best. With a best of 50 and a run of 30,
        // the table keeps 50 and this holds 30.
        CurrentPlayer = new KeyValuePair<string, int>(CurrentPlayerName, score);
    }

    public Dictionary<string, int> GetScores()
    {
        return scores;
    }
}
