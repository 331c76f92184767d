/*
 * Base for every mediation step. It holds the placement being processed and the one to fall back
 * to, and gives subclasses logging, stats, abandonment and throttle bookkeeping. Subclasses do
 * their check in EnterState and move on with StateMachine.TransitionTo. Throttles are timestamps
 * in the user's Dates dictionary keyed by AdThrottle.GetThrottleDateKey: UpdateThrottles writes
 * them, and the throttle check states compare their age with ThrottleTime in minutes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Engine;

public class AdState : State
{
    /// <summary>
    /// Null only for IdleAdState; FallbackPlacement is null when nothing is left to try.
    /// </summary>
    public AdPlacement Placement;
    public AdPlacement FallbackPlacement;

    public AdState(AdPlacement placement, AdPlacement fallback)
    {
        Placement = placement;
        FallbackPlacement = fallback;
    }

    public override void EnterState()
    {
        base.EnterState ();
        // IdleAdState has no placement, hence the separate log line.
        if (Placement != null)
            AdLog(Placement.Name + ": " + GetType().Name );
        else
            AdLog("Idle: " + GetType().Name );
    }

    /// <summary>
    /// Assumes the owning machine is an AdMediationStateMachine.
    /// </summary>
    public void AdLog(string message)
    {
        (StateMachine as AdMediationStateMachine).AdLog(message);
    }

    public void AdStat(string eventName, Dictionary<string, object> eventParams)
    {
        StatsManager.Instance.LogEvent(eventName, eventParams);
    }

    /// <summary>
    /// Restarts the check chain at ActiveCheckAdState for the fallback with no further fallback, so
    /// at most one fallback is tried per trigger. With none left, it logs a skip and returns to
    /// idle; this branch needs a non-null Placement.
    /// </summary>
    public void AbandonPlacement()
    {
        if (FallbackPlacement != null)
            StateMachine.TransitionTo(new ActiveCheckAdState(FallbackPlacement, null));
        else
        {
            StatsManager.Instance.LogEvent("adPlacementSkipped", new Dictionary<string, object>{{"placement",Placement.Name}} );
            StateMachine.TransitionTo(new IdleAdState());
        }
    }

    /// <summary>
    /// Sale placements read the Sales experiment and others read the Ads experiment; groups 1 to 4
    /// map to suffixes "1" to "4", and anything else to empty.
    /// </summary>
    public string GetPlacementPostfix()
    {
        string placementPostfix = string.Empty;
        if (Placement.IsSale)
        {
            int expGroup = UserManager.Instance.GetExperiment(AdManager.EXP_SALES_KEY);
            switch (expGroup)
            {
                case 1:
                    placementPostfix = AdManager.EXP_GROUP_1;
                    break;
                case 2:
                    placementPostfix = AdManager.EXP_GROUP_2;
                    break;
                case 3:
                    placementPostfix = AdManager.EXP_GROUP_3;
                    break;
                case 4:
                    placementPostfix = AdManager.EXP_GROUP_4;
                    break;
                default:
                    placementPostfix = string.Empty;
                    break;
            }
        }
        else
        {
            int expGroup = UserManager.Instance.GetExperiment(AdManager.EXP_ADS_KEY);
            switch (expGroup)
            {
                case 1:
                    placementPostfix = AdManager.EXP_GROUP_1;
                    break;
                case 2:
                    placementPostfix = AdManager.EXP_GROUP_2;
                    break;
                case 3:
                    placementPostfix = AdManager.EXP_GROUP_3;
                    break;
                case 4:
                    placementPostfix = AdManager.EXP_GROUP_4;
                    break;
                default:
                    placementPostfix = string.Empty;
                    break;
            }
        }

        return placementPostfix;
    }

    /// <summary>
    /// Stamps the current UTC time on the placement group's throttle, or on "default", and, when
    /// network throttling is on, on the throttle for the network at index, or on "defaultNetwork".
    /// An index past the network list looks up an empty name and so normally lands on
    /// "defaultNetwork".
    /// </summary>
    public void UpdateThrottles(int index)
    {
        string group = Placement.Group;

        AdThrottle groupThrottle = UserManager.Instance.User.LastBundleConfig.AdThrottles.Find(t => t.Name == group);
        if (groupThrottle == null)
        {
            groupThrottle = UserManager.Instance.User.LastBundleConfig.AdThrottles.Find(t => t.Name == "default");
        }
        if (groupThrottle != null)
        {
            UserManager.Instance.User.Dates[groupThrottle.GetThrottleDateKey()] = DateTime.UtcNow;
        }

        if (Placement.UseNetworkThrottle)
        {
            string networkName = string.Empty;
            if (Placement.Networks.Count > index)
            {
                networkName = Placement.Networks[index];
            }

            AdThrottle networkThrottle = UserManager.Instance.User.LastBundleConfig.AdThrottles.Find(t => t.Name == networkName);
            if (networkThrottle == null)
            {
                networkThrottle = UserManager.Instance.User.LastBundleConfig.AdThrottles.Find(t => t.Name == "defaultNetwork");
            }
            if (networkThrottle != null)
            {
                UserManager.Instance.User.Dates[networkThrottle.GetThrottleDateKey()] = DateTime.UtcNow;
            }
        }
    }
}
