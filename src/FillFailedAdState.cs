using UnityEngine;
using Engine;

/// <summary>
/// The network at FillIndex had no ad: the next network of the placement is tried.
/// </summary>
public class FillFailedAdState : ShowAdState
{
    public FillFailedAdState(AdPlacement placement, AdPlacement fallback, int index) : base(placement, fallback, index)
    {
    }

    public override void EnterState()
    {
        base.EnterState();
        StateMachine.TransitionTo(new AttemptFillAdState(Placement, FallbackPlacement, FillIndex + 1));
    }
}
