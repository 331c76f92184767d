/*
 * Runs one ad placement at a time through the chain of check and show states, starting and ending
 * in IdleAdState. Triggers that arrive while it is busy are counted, and too many in a row force
 * it back to idle.
 */
using System.Collections.Generic;
using UnityEngine;
using Engine;

public class AdMediationStateMachine : StateMachine
{
    public int NotIdleFailures = 0;

    public AdMediationStateMachine()
    {
        TransitionTo( new IdleAdState() );
    }

    /// <summary>
    /// Returns true only when idle and the name matches a placement in the user's last bundle
    /// config; that run starts at SaleCheckAdState with no fallback. Example: the sixth ignored
    /// trigger in a row resets to idle.
    /// </summary>
    public bool TriggerPlacement(string placement)
    {
        AdLog("Trigger placement: " + placement );

        if (CurrentState is IdleAdState)
        {
            StatsManager.Instance.LogEvent("adPlacementHit", new Dictionary<string,object>(){ {"placement",placement} });
            NotIdleFailures = 0;
            
            AdPlacement adPlacement = UserManager.Instance.User.LastBundleConfig.AdPlacements.Find(p => p.Name == placement);
            if (adPlacement != null)
            {
                TransitionTo(new SaleCheckAdState(adPlacement, null));
                return true;
            }
            else AdLog("Configured placement not found");
        }
        else{
            AdLog("State machine not idle. Ignored.");
            NotIdleFailures++;
            if (NotIdleFailures > 5)
            {
                TransitionTo(new IdleAdState());
            }
        }

        return false;
    }

    public void AdLog(string message)
    {
        Debug.Log(message);
    }
}
