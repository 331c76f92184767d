/*
 * Lazily created singleton that wires the ad SDKs together. The constructor starts AppLovin and
 * Chartboost unconditionally, starts Upsight, Tapjoy and Amazon only when a platform config exists
 * for them, hooks their callbacks, and builds one listener GameObject per network plus the
 * AdMediationStateMachine that TriggerAdHook feeds. Rewarded video runs through AppLovin: a load
 * sets HasFullScreenAdReady, ShowWatchToEarn consumes it, the reward approval credits the user,
 * and the hide callback loads the next one. Tapjoy currency is redeemed in two steps, read the
 * balance then spend all of it, with TapJoyPointSpend carrying the amount between the callbacks.
 * Every credit raises OnCreditsRedeemed and forces a save.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Evvedor;
using RT;
using ChartboostSDK;
using Engine;
using System.Linq;

public class AdManager
{
    /// <summary>
    /// Backing field for Instance, created on first access and not reassigned anywhere else.
    /// </summary>
    private static AdManager instance;

    /// <summary>
    /// Experiment names passed to UserManager.GetExperiment; the GROUP strings are suffixes
    /// appended to placement names for groups 1 to 4 (see IsPreloaded and
    /// AdState.GetPlacementPostfix).
    /// </summary>
    public const string EXP_ADS_KEY = "Ads";
    public const string EXP_SALES_KEY = "Sales";
    public const string EXP_OFFERWALL_KEY = "OfferWall";
    public const string EXP_W2E_KEY = "WatchToEarn";
    /// <summary>
    /// ShowOfferWall and ShowWatchToEarn require exactly this group value, while
    /// EligableForWatchToEarn accepts any WatchToEarn group above zero.
    /// </summary>
    public const int EXP_OFFERWALL_GROUP_ON = 1;
    public const int EXP_W2E_GROUP_ON = 1;
    public const string EXP_GROUP_1 = "1";
    public const string EXP_GROUP_2 = "2";
    public const string EXP_GROUP_3 = "3";
    public const string EXP_GROUP_4 = "4";

    /// <summary>
    /// One listener component per network, each on its own GameObject made in the constructor; the
    /// show states subscribe to their events.
    /// </summary>
    public PlayhavenStatusListener PlayhavenListener;
    public AppLovinStatusListener AppLovinListener;
    public AmazonStatusListener AmazonListener;
    public ChartboostStatusListener ChartboostListener;
    
    /// <summary>
    /// Raised with the product id when Upsight reports a purchase request.
    /// </summary>
    public event Action<string> OnSaleClicked;
    /// <summary>
    /// Raised with the number of credits just added, from AppLovin rewards and from Tapjoy spends.
    /// </summary>
    public event Action<float> OnCreditsRedeemed;
    
    public AdMediationStateMachine AdAndSaleStateMachine;

    /// <summary>
    /// Name of the last sale placement shown, written by ShowPlayhavenSaleState.
    /// </summary>
    public string LastSalePlacement = string.Empty;
	
    /// <summary>
    /// True after ShowWatchToEarn or an approved AppLovin reward until the hide callback runs;
    /// gates HandleOnInterHidden.
    /// </summary>
    bool waitingForVideoClose = false;
    /// <summary>
    /// Set when AppLovin reports a loaded reward video and cleared when one is shown or rewarded;
    /// ShowWatchToEarn does nothing while it is false.
    /// </summary>
    public bool HasFullScreenAdReady = false;

    /// <summary>
    /// Upsight placements whose preload succeeded, kept without duplicates, and one-shot callbacks
    /// keyed by placement that are nulled after they run.
    /// </summary>
    public List<string> UpsightPreloadSuccessfulPlacements = new List<string> ();
    public Dictionary<string, Action> UpsightPreloadCallbacks = new Dictionary<string, Action>();
    /// <summary>
    /// Set by Tapjoy's video-completed callback so the next spend is tracked as watch-to-earn
    /// inflow instead of offer-wall inflow.
    /// </summary>
    bool expectingVideoReward = false;
    public bool LoadedLobbyOnce = false;
    string lastRequestAdHook = null;
    public bool WaitingForPostBonusAd = false;
    /// <summary>
    /// Points asked for in the last SpendTapPoints call; credited when the spend succeeds and then
    /// reset to zero.
    /// </summary>
    int TapJoyPointSpend = 0;
    /// <summary>
    /// Source given to the last ShowWatchToEarn, reused when logging Tapjoy video start and
    /// completion.
    /// </summary>
    string watchToEarnSource;

    public static AdManager Instance
    {
        get
        {
            if (instance == null)
                instance = new AdManager();
            return instance;
        }
    }

    /// <summary>
    /// Private, so Instance is the only way to get one. The listener components must exist before
    /// their events are hooked, or the += lines would hit null.
    /// </summary>
    AdManager()
    {
        AppLovin.SetSdkKey("YOUR_APPLOVIN_SDK_KEY");
        AppLovin.InitializeSdk();

        // Upsight is initialized, and its events hooked, only when a config for it is found.
        var upsightConfig = PlatformConstants.GetAdConfig<PlayhavenConfig>();
        if (upsightConfig != null)
        {
            Upsight.init(upsightConfig.Token, upsightConfig.Secret, null);
            Upsight.requestAppOpen();

            UpsightManager.contentWillDisplayEvent += UpsightManager_contentWillDisplayEvent;
            UpsightManager.contentPreloadSucceededEvent += UpsightManager_contentPreloadSucceededEvent;
            UpsightManager.makePurchaseEvent += UpsightManager_makePurchaseEvent;
        }

        var tapjoyConfig = PlatformConstants.GetAdConfig<TapjoyConfig>();
        if (tapjoyConfig != null)
        {
            TapjoyPlugin.RequestTapjoyConnect(tapjoyConfig.Id, tapjoyConfig.Key);
        }
        
        var amazonConfig = PlatformConstants.GetAdConfig<AmazonAdsConfig>();
        // Amazon also needs a non-empty key; the banner is fixed at 320x50 at the top, with test
        // mode and logging off.
        if (amazonConfig != null && !string.IsNullOrEmpty(amazonConfig.Key))
        {
            bool testMode = false;
            bool logging = false;
            EasyAmazonAdsManager.Init(amazonConfig.Key,
                                      AmazonBannerSize.BANNER_320x50,
                                      AmazonBannerPlacement.BANNER_TOP,
                                      testMode,
                                      logging);
        }


        // Tapjoy events are hooked even when no Tapjoy config was found.
        TapjoyPlugin.tapPointsEarned += TapjoyPlugin_tapPointsEarned;

        TapjoyPlugin.getTapPointsSucceeded += TapjoyPlugin_getTapPointsSucceeded;
        TapjoyPlugin.getTapPointsFailed += TapjoyPlugin_getTapPointsFailed;
        
        TapjoyPlugin.spendTapPointsSucceeded += TapjoyPlugin_spendTapPointsSucceeded;
        
        TapjoyPlugin.viewClosed += TapjoyPlugin_viewClosed;
        TapjoyPlugin.viewOpened += TapjoyPlugin_viewOpened;
        TapjoyPlugin.videoAdCompleted += TapjoyPlugin_videoAdCompleted;

        PlayhavenListener = new GameObject("PlayhavenStatusListener")
            .AddComponent<PlayhavenStatusListener>();
        
        AppLovinListener = new GameObject("AppLovinStatusListener").AddComponent<AppLovinStatusListener>();
        ChartboostListener = new GameObject("ChartboostStatusListener").AddComponent<ChartboostStatusListener>();
        AmazonListener = new GameObject("AmazonStatusListener").AddComponent<AmazonStatusListener>();
        
        // The machine starts in IdleAdState; TriggerAdHook drives it from there.
        AdAndSaleStateMachine = new AdMediationStateMachine();

        AppLovinListener.OnRewardAdLoaded += GetRewardVideoSucceeded;
        AppLovinListener.OnRewardApproved += AppLovinListener_OnRewardApproved;
        AppLovinListener.OnInterHidden += HandleOnInterHidden;
        // First rewarded-video load; its success reaches GetRewardVideoSucceeded, which sets
        // HasFullScreenAdReady.
        AppLovin.DefaultPlugin.loadIncentInterstitial();
		Chartboost.cacheInterstitial (CBLocation.Default);
    }

    void CBManager_didCacheMoreAppsEvent(CBLocation loc)
    {
        UpsightManager_contentPreloadSucceededEvent("more_games");
    }

    #region AppLovinListener event responders

    /// <summary>
    /// Only acts after ShowWatchToEarn showed a video, rewarded or closed early. It then preloads
    /// the next incentive ad and resumes audio that ShowWatchToEarn paused.
    /// </summary>
    void HandleOnInterHidden()
    {
        if (waitingForVideoClose)
        {
            waitingForVideoClose = false;
            AppLovin.DefaultPlugin.loadIncentInterstitial();
            AudioListener.pause = false;
        }
    }

    /// <summary>
    /// Credits the approved amount both to the user's total and to the AppLovinCredits resource,
    /// logs it as watch-to-earn inflow and saves at once; zero or negative amounts are ignored.
    /// Setting waitingForVideoClose makes the later hide callback load the next video. Example:
    /// amount 5 adds 5 credits and raises OnCreditsRedeemed(5f).
    /// </summary>
    void AppLovinListener_OnRewardApproved(double amount)
    {
        if (amount > 0)
        {
            //Add credits for approved AppLovin Ad
            UserManager.Instance.User.Credits += amount;
            UserManager.Instance.User.GetResource("AppLovinCredits").Count += amount;
            if(OnCreditsRedeemed != null)
                OnCreditsRedeemed((float)amount);
            UserManager.Instance.User.Stats.TrackInflow("w2e", amount);
            UserManager.Instance.Save(true);
            HasFullScreenAdReady = false;
            waitingForVideoClose = true;
        }
    }

    #endregion

    #region UpsightListener event responders

    void UpsightManager_makePurchaseEvent(UpsightPurchase purchase)
    {
        if (OnSaleClicked != null)
            OnSaleClicked(purchase.productIdentifier);
    }
    #endregion

    #region TapjoyResponders

    /// <summary>
    /// Mutes game audio for any Tapjoy view; only full-screen ads and the offer wall are logged.
    /// </summary>
    void TapjoyPlugin_viewOpened(TapjoyViewType obj)
    {
        AudioListener.pause = true;
        
        if (obj == TapjoyViewType.FULL_SCREEN_AD)
        {
            AdManager.Instance.LogEvent("watchToEarnVideoStart", watchToEarnSource);
        }
        else if (obj == TapjoyViewType.OFFER_WALL)
        {
            StatsManager.Instance.QuickEvent("tapjoyOfferWallView",false);
        }
    }
    
    /// <summary>
    /// Unmutes and polls the Tapjoy balance after every view closes, so points earned in that view
    /// are redeemed.
    /// </summary>
    void TapjoyPlugin_viewClosed(TapjoyViewType obj)
    {
        AudioListener.pause = false;
        
        RedeemPoints();
        if (obj == TapjoyViewType.FULL_SCREEN_AD)
        {
            AdManager.Instance.LogEvent("watchToEarnVideoComplete", watchToEarnSource);
        }
    }

    void GetRewardVideoSucceeded()
    {
        HasFullScreenAdReady = true;
        LogEvent("watchToEarnVideoRequestComplete", String.Empty);
    }
    
    /// <summary>
    /// Only flags the reward; the credits arrive later through the balance and spend callbacks.
    /// </summary>
    void TapjoyPlugin_videoAdCompleted()
    {
        expectingVideoReward = true;
    }
    #endregion

    /// <summary>
    /// Redeems as soon as Tapjoy reports earned points.
    /// </summary>
    void TapjoyPlugin_tapPointsEarned(int obj)
    {
        RedeemPoints();
    }

    #region PlayHavenResponders
    
    /// <summary>
    /// Upsight content is about to show, so a fill is logged for that placement.
    /// </summary>
    void UpsightManager_contentWillDisplayEvent(String placement)
    {
        lastRequestAdHook = null;
        StatsManager.Instance.LogEvent("AdFulfilled",new Dictionary<string, object> {{"source","PlayHaven"},{"placement",placement}});
    }
    #endregion

    #region Upsight Calls

    /// <summary>
    /// Saves before handing the placement to the state machine, which acts on it only when idle.
    /// </summary>
    public void TriggerAdHook(string name)
    {
        UserManager.Instance.Save(true);
        AdAndSaleStateMachine.TriggerPlacement(name);
    }

    public void TrackPurchase(string product, double price)
    {
        // Reports the purchase to Upsight with quantity 1 and a verified resolution.
        Upsight.trackInAppPurchase(product, 1, UpsightAndroidPurchaseResolution.UpsightAndroidPurchaseResolutionVerified, price, product, "Google");
    }

    public void TriggerMoreGamesHook(string name)
    {
        Upsight.sendContentRequest("more_games", true, true, null);
    }

    /// <summary>
    /// Calls back at once if more_games is already preloaded; otherwise starts a preload and stores
    /// the callback, replacing any earlier pending one, to run from the preload-success handler.
    /// </summary>
    public void DoesMoreGamesExist(string name, Action callback)
    {
        if (UpsightPreloadSuccessfulPlacements.Contains("more_games"))
        {
            callback();
        }
        else
        {
            Debug.Log("Preloading: more_games");
            Upsight.preloadContentRequest("more_games", null);
            UpsightPreloadCallbacks["more_games"] = callback;
            
        }
    }

    /// <summary>
    /// Records the placement once and runs its pending callback a single time; nulling the entry
    /// keeps a later preload success from running it again.
    /// </summary>
    void UpsightManager_contentPreloadSucceededEvent (string obj)
	{
		Debug.Log("Preload complete: " + obj);
		if (!UpsightPreloadSuccessfulPlacements.Contains(obj))
			{
				UpsightPreloadSuccessfulPlacements.Add(obj);
			}

		if (UpsightPreloadCallbacks.ContainsKey(obj) && UpsightPreloadCallbacks[obj] != null)
			{
				UpsightPreloadCallbacks[obj]();
				UpsightPreloadCallbacks[obj] = null;
			}
	}

    /// <summary>
    /// Checks the placement name with the Ads experiment suffix appended. Example: group 2 and
    /// placement P looks for "P2"; group 0 or above 4 looks for the bare "P".
    /// </summary>
    public bool IsPreloaded(String placement)
    {
        string postfix = string.Empty;

        int expGroup = UserManager.Instance.GetExperiment(AdManager.EXP_ADS_KEY);
        switch (expGroup)
        {
            case 1:
                postfix = EXP_GROUP_1;
                break;
            case 2:
                postfix = EXP_GROUP_2;
                break;
            case 3:
                postfix = EXP_GROUP_3;
                break;
            case 4:
                postfix = EXP_GROUP_4;
                break;
            default:
                postfix = string.Empty;
                break;
        }
        Debug.Log("Checking preload for: " + placement + postfix);
        return UpsightPreloadSuccessfulPlacements.Contains(placement + postfix);
    }
    
    #endregion

    #region Tapjoy Calls

    /// <summary>
    /// Starts redemption; the balance comes back in TapjoyPlugin_getTapPointsSucceeded.
    /// </summary>
    public void RedeemPoints()
    {
        TapjoyPlugin.GetTapPoints();
    }

    void TapjoyPlugin_getTapPointsFailed()
    {
        Debug.Log("GET TAP POINTS FAILED");
    }

    /// <summary>
    /// Spends the whole positive balance and stores the amount for the spend-success handler; a
    /// zero balance ends the chain. Example: balance 30 requests a spend of 30.
    /// </summary>
    void TapjoyPlugin_getTapPointsSucceeded(int obj)
    {
        if (obj > 0)
        {
            TapjoyPlugin.SpendTapPoints(obj);
            TapJoyPointSpend = obj;
        }
    }

    /// <summary>
    /// Credits the stored amount to the user's total and to the TapjoyCredits resource, tracks it
    /// as watch-to-earn if a Tapjoy video just completed and as offer wall otherwise, then zeroes
    /// it so a repeated callback adds nothing.
    /// </summary>
    void TapjoyPlugin_spendTapPointsSucceeded(int obj)
    {
        if (TapJoyPointSpend > 0)
        {
            //Add credits for approved TJ rewards
            UserManager.Instance.User.Credits += TapJoyPointSpend;
            UserManager.Instance.User.GetResource("TapjoyCredits").Count += TapJoyPointSpend;
            if (OnCreditsRedeemed != null)
                OnCreditsRedeemed((float)TapJoyPointSpend);

            if (expectingVideoReward)
            {
                UserManager.Instance.User.Stats.TrackInflow("w2e", TapJoyPointSpend);
                expectingVideoReward = false;
            }
            else
            {
                UserManager.Instance.User.Stats.TrackInflow("offerWall", TapJoyPointSpend);
            }

            

            TapJoyPointSpend = 0;

            UserManager.Instance.Save(true); //Force save areas that require instant save
        }



    }

    /// <summary>
    /// Opens the offer wall only for the ON group of the OfferWall experiment, saving first.
    /// </summary>
    public void ShowOfferWall()
    {
        if (UserManager.Instance.GetExperiment(AdManager.EXP_OFFERWALL_KEY) == EXP_OFFERWALL_GROUP_ON)
        {
            UserManager.Instance.Save(true); //Force save areas that require instant save
            TapjoyPlugin.ShowOffers();
        }
    }

    /// <summary>
    /// Eligible in any positive WatchToEarn group when the user is not a payer; if the install date
    /// is known, more than one full day must also have passed. Example: an install 30 hours ago
    /// gives 1.25 days and is eligible.
    /// </summary>
    public bool EligableForWatchToEarn()
    {
		if (UserManager.Instance.GetExperiment(AdManager.EXP_W2E_KEY) > 0)
        {
			if(UserManager.Instance.User.Stats.InstallDate.HasValue)
				return !UserManager.Instance.User.Stats.PayerStatus && (DateTime.UtcNow - UserManager.Instance.User.Stats.InstallDate.Value).TotalDays > 1;
			else
				return !UserManager.Instance.User.Stats.PayerStatus;
        }
        return false;
    }

    /// <summary>
    /// Needs the ON group and a loaded video, otherwise it only records the source. Marks the video
    /// as used and pauses audio until HandleOnInterHidden restores it.
    /// </summary>
    public void ShowWatchToEarn(string source)
    {
        watchToEarnSource = source;
        if (UserManager.Instance.GetExperiment(AdManager.EXP_W2E_KEY) == EXP_W2E_GROUP_ON && HasFullScreenAdReady)
        {
            UserManager.Instance.Save(true);
            AppLovin.DefaultPlugin.showIncentInterstitial();
            AudioListener.pause = true;
            waitingForVideoClose = true;
            HasFullScreenAdReady = false;
            instance.LogEvent("watchToEarnClickStart", source);
        }
    }
    
    /// <summary>
    /// Reloads the rewarded video; success sets HasFullScreenAdReady again.
    /// </summary>
    public void RequestWatchToEarn()
    {
        AppLovin.DefaultPlugin.loadIncentInterstitial();
    }

    #endregion

    /// <summary>
    /// Adds a source parameter only when one is given.
    /// </summary>
    public void LogEvent(string eventName, string source)
    {
        if (string.IsNullOrEmpty(source))
            StatsManager.Instance.LogEvent(eventName, new Dictionary<string, object> ());
        else
            StatsManager.Instance.LogEvent(eventName, new Dictionary<string, object>{{"source", source}});
    }

    /// <summary>
    /// Shows a plain AppLovin interstitial outside the mediation state machine.
    /// </summary>
    public void TestAppLovin()
    {
        AppLovin.ShowInterstitial();
    }
}
