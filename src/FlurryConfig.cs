/// <summary>
/// Holds two Flurry API keys, both set by the constructor.
/// </summary>
public class FlurryConfig
{
	public string ApiKey;
	public string SecondApiKey;

	public FlurryConfig(string apiKey, string secondApiKey)
	{
		ApiKey = apiKey;
		SecondApiKey = secondApiKey;
	}
}
