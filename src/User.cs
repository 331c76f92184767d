using System;
using System.Collections.Generic;

/// <summary>
/// The player's saved state. Named dates (throttles, ratings, sign-ins) are kept in UTC in Dates.
/// </summary>
public class User
{
	public double Credits;
	public bool MuteSound;
	public UserLevel Level = new UserLevel();
	public UserStats Stats = new UserStats();
	public Dictionary<string, UserResource> Resources = new Dictionary<string, UserResource>();
	public Dictionary<string, DateTime> Dates = new Dictionary<string, DateTime>();
	public Dictionary<string, int> Experiments = new Dictionary<string, int>();
	public BundleConfig LastBundleConfig = new BundleConfig();

	/// <summary>A resource the user has none of yet is made with a count of 0.</summary>
	public UserResource GetResource(string name)
	{
		UserResource resource;
		if (!Resources.TryGetValue(name, out resource))
		{
			resource = new UserResource();
			Resources[name] = resource;
		}
		return resource;
	}

	public void SetDate(string key, DateTime date)
	{
		Dates[key] = date;
	}

	public DateTime? GetDate(string key)
	{
		DateTime date;
		return Dates.TryGetValue(key, out date) ? date : (DateTime?)null;
	}
}
