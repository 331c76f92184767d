/// <summary>
/// Pairs an id with a key; the constructor sets both fields exactly as given.
/// </summary>
public class TapjoyConfig
{
	public string Id;
	public string Key;

	public TapjoyConfig(string id, string key)
	{
		Id = id;
		Key = key;
	}
}
