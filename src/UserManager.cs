using System;
using System.IO;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// Lazily created singleton holding the player's User. The user is saved as JSON under
/// Application.persistentDataPath and read back on the next start; with no saved file a new user is
/// made from the shipped Data/NewUser.json.
/// </summary>
public class UserManager
{
	private static UserManager instance;

	static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

	public User User;

	public static UserManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new UserManager();
				instance.Load();
			}
			return instance;
		}
	}

	UserManager()
	{
	}

	string SavePath
	{
		get { return Path.Combine(Application.persistentDataPath, "user.json"); }
	}

	public void Load()
	{
		if (File.Exists(SavePath))
		{
			User = JsonSerializer.Deserialize<User>(File.ReadAllText(SavePath), JsonOptions);
			return;
		}
		using (Stream shipped = typeof(UserManager).Assembly.GetManifestResourceStream("NewUser.json"))
		{
			User = JsonSerializer.Deserialize<User>(shipped, JsonOptions);
		}
		User.Stats.InstallDate = DateTime.UtcNow;
	}

	/// <summary>Every caller forces the save, so the user is written at once.</summary>
	public void Save(bool force)
	{
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllText(SavePath, JsonSerializer.Serialize(User, JsonOptions));
	}

	/// <summary>The user's group in the experiment, 0 when the user is in none.</summary>
	public int GetExperiment(string key)
	{
		int group;
		return User.Experiments.TryGetValue(key, out group) ? group : 0;
	}

	public void InvokeSupportEmail(string source)
	{
		Application.OpenURL("mailto:" + PlatformConstants.SUPPORT_EMAIL + "?subject=" + Uri.EscapeDataString("Support (" + source + ")"));
	}
}
