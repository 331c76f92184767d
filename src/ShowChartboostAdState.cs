/*
 * Shows a Chartboost interstitial at the default location and, through AdManager's shared
 * Chartboost listener, passes the network's fill or failure to ShowAdState's AdFilled or
 * AdFillFailed.
 */
using UnityEngine;
using ChartboostSDK;
using Engine;

/// <summary>
/// Waits for the Chartboost listener to report a fill or failure before moving on.
/// </summary>
public class ShowChartboostAdState : ShowAdState
{
    public ShowChartboostAdState(AdPlacement placement, AdPlacement fallback, int index) : base(placement, fallback, index)
    {
        NetworkName = "chartboost";
    }

    public override void EnterState()
    {
        base.EnterState();

        // Subscribing before showInterstitial means a report raised during that call is still
        // heard.
        AdManager.Instance.ChartboostListener.OnAdFilled += Chartboost_OnAdFilled;
        AdManager.Instance.ChartboostListener.OnAdFillFailed += Chartboost_OnAdFillFailed;

        Chartboost.showInterstitial(CBLocation.Default);
    }

    public override void ExitState()
    {
        base.ExitState();
        // The listener is shared and outlives this state, so its handlers are removed on exit;
        // otherwise a later report would move a state that is no longer current.
        AdManager.Instance.ChartboostListener.OnAdFilled -= Chartboost_OnAdFilled;
        AdManager.Instance.ChartboostListener.OnAdFillFailed -= Chartboost_OnAdFillFailed;
    }

    void Chartboost_OnAdFilled()
    {
        AdFilled();
    }

    void Chartboost_OnAdFillFailed()
    {
        AdFillFailed();
    }
}
