using System.Collections.Generic;

/// <summary>
/// The ad placements and throttles the user last received, held in User.LastBundleConfig.
/// </summary>
public class BundleConfig
{
    public List<AdPlacement> AdPlacements = new List<AdPlacement>();
    public List<AdThrottle> AdThrottles = new List<AdThrottle>();
}
