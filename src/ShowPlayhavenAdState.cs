using UnityEngine;
using Engine;

/// <summary>
/// Requests the placement's Upsight content for the user's Ads group and waits for the Playhaven
/// listener to report a fill or failure before moving on.
/// </summary>
public class ShowPlayhavenAdState : ShowAdState
{
    public ShowPlayhavenAdState(AdPlacement placement, AdPlacement fallback, int index) : base(placement, fallback, index)
    {
        NetworkName = "upsight";
    }

    public override void EnterState()
    {
        base.EnterState();

        // Subscribed on enter and removed on exit, so events that arrive after this state is left
        // do not reach it.
        AdManager.Instance.PlayhavenListener.OnAdFilled += Playhaven_OnAdFilled;
        AdManager.Instance.PlayhavenListener.OnAdFillFailed += Playhaven_OnAdFillFailed;

        Upsight.sendContentRequest(Placement.Name + GetPlacementPostfix(), true, true, null);
    }

    public override void ExitState()
    {
        base.ExitState();
        AdManager.Instance.PlayhavenListener.OnAdFilled -= Playhaven_OnAdFilled;
        AdManager.Instance.PlayhavenListener.OnAdFillFailed -= Playhaven_OnAdFillFailed;
    }

    void Playhaven_OnAdFilled()
    {
        AdFilled();
    }

    void Playhaven_OnAdFillFailed()
    {
        AdFillFailed();
    }
}
