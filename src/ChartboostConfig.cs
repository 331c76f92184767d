/// <summary>
/// Holds the Chartboost app id and app signature passed to the constructor.
/// </summary>
public class ChartboostConfig
{
	public string AppId;
	public string AppSignature;

	public ChartboostConfig(string appId, string appSignature)
	{
		AppId = appId;
		AppSignature = appSignature;
	}
}
