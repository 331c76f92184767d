/// <summary>
/// The least time between two shows of a group or a network. The last show is kept in User.Dates.
/// </summary>
public class AdThrottle
{
    public string Name;
    /// <summary>Minutes.</summary>
    public int ThrottleTime;

    public string GetThrottleDateKey()
    {
        return "AdThrottle_" + Name;
    }
}
