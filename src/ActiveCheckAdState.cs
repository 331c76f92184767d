/*
 * Second check for a triggered placement, after the sale check: an active placement moves on to
 * the new-user check, and an inactive one is abandoned to its fallback or to idle.
 */
using UnityEngine;
using Facebook.MiniJSON;
using Engine;

public class ActiveCheckAdState : AdState
{
    #region implemented abstract members of State

    public ActiveCheckAdState(AdPlacement placement, AdPlacement fallback) : base(placement, fallback)
    {     
    }

    public override void EnterState()
    {
        base.EnterState();

        if (Placement.IsActive)
        {
            StateMachine.TransitionTo(new NewUserStatusCheckAdState(Placement,FallbackPlacement));
        }
        else
        {
            AbandonPlacement();
        }
    }

    #endregion
}
