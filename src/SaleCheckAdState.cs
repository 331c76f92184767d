/*
 * First step of every triggered placement. If its SaleCheck names a configured placement, that
 * sale is tried first with the original placement as its fallback, so a sale that fails any check
 * falls back to the ad. Otherwise the placement itself goes on to the active check.
 */
using UnityEngine;
using Facebook.MiniJSON;
using Engine;

public class SaleCheckAdState : AdState
{
    #region implemented abstract members of State

    public SaleCheckAdState(AdPlacement placement, AdPlacement fallback) : base(placement, fallback)
    {     
    }

    public override void EnterState()
    {
        base.EnterState();

        bool reroute = false;

        if (!string.IsNullOrEmpty(Placement.SaleCheck))
        {
            AdPlacement salePlacement = UserManager.Instance.User.LastBundleConfig.AdPlacements.Find(p => p.Name == Placement.SaleCheck);
            if (salePlacement != null)
            {
                StateMachine.TransitionTo(new ActiveCheckAdState(salePlacement,Placement));
                reroute = true;
            }
        }

        if (!reroute)
            StateMachine.TransitionTo(new ActiveCheckAdState(Placement,FallbackPlacement));
    }

    #endregion
}
