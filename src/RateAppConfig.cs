public class RateAppConfig
{
	/// <summary>The store page the review request opens.</summary>
	public string Url;

	public RateAppConfig(string url)
	{
		Url = url;
	}
}
