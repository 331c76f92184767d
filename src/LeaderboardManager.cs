/*
 * Wraps Unity's Social API for leaderboards in a lazily created singleton. Each public action
 * first checks CheckLeaderboardExists, so calls do nothing off iPhone or when the experiment is
 * off. Init authenticates the local user and stores the auth time on success; score reports log
 * their result from an asynchronous callback.
 */
using UnityEngine;

public class LeaderboardManager
{

	private static LeaderboardManager instance;

	private LeaderboardManager()
	{

	}

	public static LeaderboardManager Instance
	{
		get
		{
			// Created on first access; the private constructor stops other code making another
			// instance.
			if(instance == null)
			{
				instance = new LeaderboardManager();
			}

			return instance;
		}
	}

    public bool CheckLeaderboardExists()
    {
        // Both must hold: an experiment value of 0 disables leaderboards even on iPhone.
        return UserManager.Instance.GetExperiment("GameCenter") != 0 && Application.platform == RuntimePlatform.IPhonePlayer;
    }

	public void Init()
	{
        if (CheckLeaderboardExists())
        {
            Social.localUser.Authenticate(success => {
                if (success)
                    PlayerAuthenticated();
                else
                    ReportError("Local user not authenticated");
            });
        }
	}

	public void PlayerAuthenticated()
	{
		// Stored as UTC, so the saved time does not depend on the device's time zone.
		UserManager.Instance.User.SetDate("GameCenterAuth", System.DateTime.UtcNow);
	}

	public void ReportError(string error)
	{
		Debug.Log(error);
	}

	public void ReportSuccess(string success)
	{
		Debug.Log(success);
	}

	public void ReportScore(int score, string leaderboardID)
	{
        if (CheckLeaderboardExists())
        {
            Social.ReportScore(score, leaderboardID, success => {
                if (success)
                    ReportSuccess("Reported score " + score + " to " + leaderboardID);
                else
                    ReportError("Failed to report score " + score + " to " + leaderboardID);
            });
        }
	}

	public void ShowLeaderboard(string leaderboardID)
	{
        if (CheckLeaderboardExists())
        {
            Social.ShowLeaderboardUI();
        }
	}
}
