using System.Collections.Generic;

/// <summary>
/// One place in the game where an ad or a sale may be shown, as configured in the bundle config.
/// </summary>
public class AdPlacement
{
    public string Name;
    public bool IsSale;
    public bool IsActive;
    /// <summary>The throttle shared by the placements of a group; empty uses "default".</summary>
    public string Group;
    /// <summary>The name of a sale placement tried first, with this one as its fallback.</summary>
    public string SaleCheck;
    public bool ShowToPayers;
    public bool UseNetworkThrottle;
    /// <summary>The networks tried in order until one fills.</summary>
    public List<string> Networks = new List<string>();
}
