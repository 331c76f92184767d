/*
 * Base for the network show states. FillIndex records which network in the placement's list is
 * being tried, and subclasses report the outcome through AdFilled or AdFillFailed. Those move to
 * the success or failed state with the same index and log a fill stat only when NetworkName is
 * set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Engine;

public class ShowAdState : AdState
{
    public int FillIndex = 0;
    public string NetworkName;

    public ShowAdState( AdPlacement placement, AdPlacement fallback, int index) : base(placement, fallback)
    {     
        FillIndex = index;
    }

    public void AdFilled()
    {
        StateMachine.TransitionTo(new FillSuccessfullAdState(Placement,FallbackPlacement, FillIndex));
        if (!String.IsNullOrEmpty(NetworkName))
            AdStat("adFilled",new Dictionary<string,object>{{"source",NetworkName},{"placement", Placement.Name}});
    }

    public void AdFillFailed()
    {
        StateMachine.TransitionTo(new FillFailedAdState(Placement,FallbackPlacement, FillIndex));
        if (!String.IsNullOrEmpty(NetworkName))
            AdStat("adNotFilled",new Dictionary<string,object>{{"source",NetworkName},{"placement", Placement.Name}});
    }
}
