using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Lazily created singleton. Every event goes to the log as one line: the name, then its parameters.
/// </summary>
public class StatsManager
{
	private static StatsManager instance;

	public static StatsManager Instance
	{
		get
		{
			if (instance == null)
				instance = new StatsManager();
			return instance;
		}
	}

	StatsManager()
	{
	}

	public void LogEvent(string eventName, Dictionary<string, object> eventParams)
	{
		Debug.Log("Stat " + eventName + " " + string.Join(", ", eventParams.Select(p => p.Key + "=" + p.Value)));
	}

	/// <summary>An event with no parameters but, when asked for, the player's state.</summary>
	public void QuickEvent(string eventName, bool withPlayerState)
	{
		LogEvent(eventName, withPlayerState ? BuildPlayerStateStats() : new Dictionary<string, object>());
	}

	/// <summary>A new dictionary each call, so callers can add their own parameters.</summary>
	public Dictionary<string, object> BuildPlayerStateStats()
	{
		User user = UserManager.Instance.User;
		return new Dictionary<string, object> {
			{"credits", user.Credits},
			{"level", user.Level.LevelNum},
			{"payer", user.Stats.PayerStatus}
		};
	}
}
