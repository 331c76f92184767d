// Stand-in for the platform's leaderboard service reached through the engine's Social API
// (namespace UnityEngine): it authenticates the local user, keeps the scores reported per board and
// records that its UI was shown. Answers arrive on a later frame, as the service's do.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class LocalUser
	{
		public bool authenticated;

		public void Authenticate(Action<bool> callback)
		{
			PlayerLoop.Post(() =>
			{
				authenticated = true;
				callback(true);
			});
		}
	}

	public static class Social
	{
		public static readonly LocalUser localUser = new LocalUser();

		/// <summary>The scores reported to each board, in order.</summary>
		public static readonly Dictionary<string, List<long>> ReportedScores = new Dictionary<string, List<long>>();

		public static bool LeaderboardUIShown;

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			bool accepted = localUser.authenticated;
			if (accepted)
			{
				if (!ReportedScores.ContainsKey(board))
					ReportedScores[board] = new List<long>();
				ReportedScores[board].Add(score);
			}
			PlayerLoop.Post(() => callback(accepted));
		}

		public static void ShowLeaderboardUI()
		{
			LeaderboardUIShown = true;
		}
	}
}
