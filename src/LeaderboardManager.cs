/*
 * Asks the profile manager to display the leaderboard once at start.
 */
using UnityEngine;

public class LeaderboardManager : MonoBehaviour
{
	public ProfileManager profileManager;

	void Start()
	{
		profileManager.DisplayLeaderboard();
	}
}
