/*
 * Shows an AppLovin interstitial for the placement and, through AdManager's shared AppLovin
 * listener, hands the network's fill or failure to ShowAdState's AdFilled or AdFillFailed.
 */
using UnityEngine;
using Engine;

/// <summary>
/// Waits for the AppLovin listener to report a fill or failure before moving on.
/// </summary>
public class ShowAppLovinAdState : ShowAdState
{
    public ShowAppLovinAdState(AdPlacement placement, AdPlacement fallback, int index) : base(placement, fallback, index)
    {
        NetworkName = "applovin";
    }

    public override void EnterState()
    {
        base.EnterState();

        // Subscribing before ShowInterstitial means a report raised during that call is still
        // heard.
        AdManager.Instance.AppLovinListener.OnAdFilled += AppLovin_OnAdFilled;
        AdManager.Instance.AppLovinListener.OnAdFillFailed += AppLovin_OnAdFillFailed;

        AppLovin.ShowInterstitial();
    }

    public override void ExitState()
    {
        base.ExitState();
        // The listener outlives this state, so its handlers are removed on exit; otherwise a later
        // report would move a state that is no longer current.
        AdManager.Instance.AppLovinListener.OnAdFilled -= AppLovin_OnAdFilled;
        AdManager.Instance.AppLovinListener.OnAdFillFailed -= AppLovin_OnAdFillFailed;
    }

    void AppLovin_OnAdFilled()
    {
        AdFilled();
    }

    void AppLovin_OnAdFillFailed()
    {
        AdFillFailed();
    }
}
