/// <summary>
/// Holds the Adjust app token given to the constructor.
/// </summary>
public class AdjustConfig
{
	public string AppToken;

	public AdjustConfig(string appToken)
	{
		AppToken = appToken;
	}
}
