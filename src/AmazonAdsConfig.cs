/// <summary>
/// Holds the Amazon ads key given to the constructor.
/// </summary>
public class AmazonAdsConfig
{
	public string Key;

	public AmazonAdsConfig(string key)
	{
		Key = key;
	}
}
