/*
 * Tries the placement's networks in list order, starting from FillIndex. A network passes when
 * network throttling is off, when its throttle (or "defaultNetwork") has no stored date, or when
 * more than ThrottleTime minutes have passed since that date. A passing network hands off to the
 * matching show state, a failing one re-enters this state at the next index, and running past the
 * end of the list abandons the placement.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Engine;

public class AttemptFillAdState : ShowAdState
{
    #region implemented abstract members of State

    public AttemptFillAdState(AdPlacement placement, AdPlacement fallback, int index) : base(placement, fallback, index)
    {     
    }

    public override void EnterState()
    {
        base.EnterState();

        bool pass = false;

        if (Placement.Networks.Count > FillIndex)
        {
            string networkName = Placement.Networks[FillIndex];
            if (Placement.UseNetworkThrottle)
            {
                AdThrottle thisThrottle = UserManager.Instance.User.LastBundleConfig.AdThrottles.Find(t => t.Name == networkName);
                if (thisThrottle == null)
                {
                    thisThrottle = UserManager.Instance.User.LastBundleConfig.AdThrottles.Find(t => t.Name == "defaultNetwork");
                }

                // With no throttle configured at all, the network is blocked rather than let
                // through.
                if (thisThrottle == null)
                {
                    pass = false;
                }
                else if (UserManager.Instance.User.Dates.ContainsKey(thisThrottle.GetThrottleDateKey()))
                {
                    // Example: ThrottleTime 30 and a stamp 45 minutes old passes; at exactly 30
                    // minutes it does not, because the test is strictly greater.
                    TimeSpan deltaTime = DateTime.UtcNow - UserManager.Instance.User.Dates[thisThrottle.GetThrottleDateKey()];
                    if (deltaTime.TotalMinutes > thisThrottle.ThrottleTime)
                    {
                        pass = true;
                    }
                }
                else
                {
                    pass = true;
                }
            }
            else
            {
                pass = true;
            }

            if (pass)
            {
                // Sales always go to the Upsight sale state, whatever the network name.
                if (Placement.IsSale)
                {
                    switch (networkName)
                    {
                        default:
                            StateMachine.TransitionTo( new ShowPlayhavenSaleState(Placement,FallbackPlacement, FillIndex) );
                            break;
                    }
                }
                else
                {
                    // Logged before the hand-off; any network name not listed falls through to the
                    // Upsight ad state.
                    AdStat("adRequested",new Dictionary<string,object>{{"source",networkName},{"placement", Placement.Name}});
                    switch (networkName)
                    {
                        case "chartboost":
                            StateMachine.TransitionTo( new ShowChartboostAdState(Placement,FallbackPlacement,FillIndex) );
                            break;
                        case "applovin":
                            StateMachine.TransitionTo( new ShowAppLovinAdState(Placement,FallbackPlacement,FillIndex) );
                            break;
                        case "amazon":
                            StateMachine.TransitionTo( new ShowAmazonAdState(Placement,FallbackPlacement,FillIndex) );
                            break;
                        default:
                            StateMachine.TransitionTo( new ShowPlayhavenAdState(Placement,FallbackPlacement,FillIndex) );
                            break;
                    }
                }
            }
            else
            {
                // Skips a throttled network by re-entering with the next index.
                StateMachine.TransitionTo( new AttemptFillAdState(Placement,FallbackPlacement,FillIndex + 1) );
            }
        }
        else // no index left to try. Abandon
        {
            AbandonPlacement();
        }
    }



    #endregion
}
