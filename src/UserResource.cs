/// <summary>
/// A tally the user holds, such as AppLovinCredits or RatingSessionDays.
/// </summary>
public class UserResource
{
	public double Count;
}
