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
			if(instance == null)
			{
				instance = new LeaderboardManager();
			}

			return instance;
		}
	}

    public bool CheckLeaderboardExists()
    {
        // Both must hold: a nonzero GameCenter experiment value and the iPhone player; other
        // platforms always return false.
        return UserManager.Instance.GetExperiment("GameCenter") != 0 && Application.platform == RuntimePlatform.IPhonePlayer;
    }

	public void Init()
	{
        if (CheckLeaderboardExists())
        {
        }
	}

	public void PlayerAuthenticated()
	{
		// Records authentication time in UTC, independent of device time zone.
		UserManager.Instance.User.SetDate("GameCenterAuth", System.DateTime.UtcNow);
	}

	public void ReportError(string error)
	{

	}

	public void ReportSuccess(string success)
	{

	}

	public void ReportScore(int score, string leaderboardID)
	{
        if (CheckLeaderboardExists())
        {
        }
	}

	public void ShowLeaderboard(string leaderboardID)
	{
        if (CheckLeaderboardExists())
        {
        }
	}
}
