/// <summary>
/// Holds the Amplitude API key and secret key, both set at construction.
/// </summary>
public class AmplitudeConfig
{
	public string ApiKey;
	public string SecretKey;

	public AmplitudeConfig(string apiKey, string secretKey)
	{
		ApiKey = apiKey;
		SecretKey = secretKey;
	}
}
