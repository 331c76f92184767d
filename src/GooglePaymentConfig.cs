/// <summary>
/// Holds the Google payment public key passed to the constructor.
/// </summary>
public class GooglePaymentConfig
{
	public string PublicKey;

	public GooglePaymentConfig(string publicKey)
	{
		PublicKey = publicKey;
	}
}
