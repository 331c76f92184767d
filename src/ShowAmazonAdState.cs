/*
 * Shows an Amazon interstitial and waits for the Amazon listener's fill or fail event to report
 * back through ShowAdState. Handlers are attached on enter and removed on exit, so the shared
 * listener on AdManager stops calling this state once it moves on.
 */
using UnityEngine;
using Facebook.MiniJSON;
using Engine;

public class ShowAmazonAdState : ShowAdState
{
    #region implemented abstract members of State

    public ShowAmazonAdState(AdPlacement placement, AdPlacement fallback, int index) : base(placement, fallback, index)
    {     
        NetworkName = "amazon";
    }

    public override void EnterState()
    {
        base.EnterState();

        AdManager.Instance.AmazonListener.OnAdFilled += Amazon_OnAdFilled;
        AdManager.Instance.AmazonListener.OnAdFillFailed += Amazon_OnAdFillFailed;

        bool logging = true;
        // Logging is on here, unlike in the Amazon init in AdManager.
        EasyAmazonAdsManager.ShowInterstitial(logging);
    }
    
    public override void ExitState ()
    {
        base.ExitState ();
        AdManager.Instance.AmazonListener.OnAdFilled -= Amazon_OnAdFilled;
        AdManager.Instance.AmazonListener.OnAdFillFailed -= Amazon_OnAdFillFailed;
    }
    
    void Amazon_OnAdFilled()
    {
        AdFilled();
    }
    
    void Amazon_OnAdFillFailed()
    {
        AdFillFailed();
    }
    #endregion
}
