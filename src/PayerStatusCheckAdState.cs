/*
 * Fourth check: placements flagged ShowToPayers pass for everyone, others only for users whose
 * stats mark them as non-payers. Passing goes on to the group throttle check; failing abandons to
 * the fallback or to idle.
 */
using UnityEngine;
using Facebook.MiniJSON;
using Engine;

public class PayerStatusCheckAdState : AdState
{
    #region implemented abstract members of State

    public PayerStatusCheckAdState(AdPlacement placement, AdPlacement fallback) : base(placement, fallback)
    {     
    }

    public override void EnterState()
    {
        base.EnterState();

        bool pass = false;

        // Placement is shown to payers, OR the user is not a payer.
        if (Placement.ShowToPayers || (!Placement.ShowToPayers && !UserManager.Instance.User.Stats.PayerStatus) )
        {
            pass = true;
        }

        if (pass)
            StateMachine.TransitionTo(new GroupThrottleCheckAdState(Placement,FallbackPlacement));
        else
            AbandonPlacement();
    }


    #endregion
}
