/*
 * Gates a placement on its group throttle: an empty group becomes "default", an unknown group also
 * falls back to the "default" throttle, and no throttle at all abandons. It passes when no date is
 * stored or more than ThrottleTime minutes have passed, and then starts filling at network index
 * 0.
 */
using UnityEngine;
using System;
using Facebook.MiniJSON;
using Engine;

public class GroupThrottleCheckAdState : AdState
{
    #region implemented abstract members of State

    public GroupThrottleCheckAdState(AdPlacement placement, AdPlacement fallback) : base(placement, fallback)
    {     
    }

    public override void EnterState()
    {
        base.EnterState();

        bool pass = false;

        string group = "default";
        if (!string.IsNullOrEmpty(Placement.Group))
        {
            group = Placement.Group;
        }

        AdThrottle thisThrottle = UserManager.Instance.User.LastBundleConfig.AdThrottles.Find(t => t.Name == group);
        if (thisThrottle == null)
        {
            thisThrottle = UserManager.Instance.User.LastBundleConfig.AdThrottles.Find(t => t.Name == "default");
        }

        // A missing throttle config blocks the placement rather than allowing it.
        if (thisThrottle == null)
        {
            pass = false;
        }
        else if (UserManager.Instance.User.Dates.ContainsKey(thisThrottle.GetThrottleDateKey()))
        {
            if ((DateTime.UtcNow - UserManager.Instance.User.Dates[thisThrottle.GetThrottleDateKey()]).TotalMinutes > thisThrottle.ThrottleTime)
            {
                pass = true;
            }
        }
        else
        {
            pass = true;
        }

        if (pass)
            StateMachine.TransitionTo(new AttemptFillAdState(Placement,FallbackPlacement, 0));
        else
            AbandonPlacement();
    }


    #endregion
}
