/// <summary>
/// The Upsight (formerly Playhaven) token and secret.
/// </summary>
public class PlayhavenConfig
{
	public string Token;
	public string Secret;

	public PlayhavenConfig(string token, string secret)
	{
		Token = token;
		Secret = secret;
	}
}
