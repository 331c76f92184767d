/*
 * Third check: sale placements always pass, ads pass only once the user's level number is above 4,
 * and passing leads to the payer-status check.
 */
using UnityEngine;
using Facebook.MiniJSON;
using Engine;

public class NewUserStatusCheckAdState : AdState
{
    #region implemented abstract members of State

    public NewUserStatusCheckAdState(AdPlacement placement, AdPlacement fallback) : base(placement, fallback)
    {     
    }

    public override void EnterState()
    {
        base.EnterState();

        bool pass = false;

        // Example: level 4 abandons an ad, level 5 lets it pass.
        if (Placement.IsSale || UserManager.Instance.User.Level.LevelNum > 4)
        {
            pass = true;
        }

        if (pass)
            StateMachine.TransitionTo(new PayerStatusCheckAdState(Placement,FallbackPlacement));
        else
            AbandonPlacement();
    }

    #endregion
}
