using UnityEngine;
using Engine;

/// <summary>
/// The network at FillIndex showed an ad: the throttles are stamped and the machine rests.
/// </summary>
public class FillSuccessfullAdState : ShowAdState
{
    public FillSuccessfullAdState(AdPlacement placement, AdPlacement fallback, int index) : base(placement, fallback, index)
    {
    }

    public override void EnterState()
    {
        base.EnterState();
        UpdateThrottles(FillIndex);
        StateMachine.TransitionTo(new IdleAdState());
    }
}
