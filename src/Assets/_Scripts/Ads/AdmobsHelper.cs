/*
 * Manages banner, interstitial and rewarded ads through the Google Mobile Ads SDK from one lazily
 * created component that persists across scenes and is reached via Instance. Setup initializes the
 * SDK and starts loading a rewarded ad, plus a banner and an interstitial unless ads are removed.
 * A failed load, and for interstitials and rewarded ads a close, triggers a new request for the
 * same format. Interstitials appear every eighth call to CountDownForFullScreenAds. Reward
 * callbacks are queued on ExecuteOnMainThread and run later from Update, so rewardsAdsCallback
 * executes on Unity's main thread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdmobsHelper : MonoBehaviour
{
    BannerView bannerView;
    InterstitialAd interstitial;
    RewardedAd rewardedAd;
    /// <summary>
    /// Shared between SDK event handlers and Update; every access locks on the queue itself so
    /// enqueueing and draining cannot interleave.
    /// </summary>
    public static readonly Queue<Action> ExecuteOnMainThread = new Queue<Action>();
    public static string appId =  "YOUR_ADMOB_APP_ID";
    private static AdmobsHelper instance;
    /// <summary>
    /// Counts calls to CountDownForFullScreenAds; it is compared against showInterstitialAdsAtCount
    /// to decide which calls show an interstitial.
    /// </summary>
    private int countToShowInterstitialAds = 0;
    private int showInterstitialAdsAtCount = 8;
    private const string testDeviceId = "YOUR_TEST_DEVICE_ID";

    /// <summary>
    /// Takes the banner off screen and releases it; RemoveAds uses it to drop the banner.
    /// </summary>
    public void RemoveBanner()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
            bannerView.Destroy();
        }
    }
    void RequestBanner()
    {
        // The previous banner view is destroyed before the field is replaced, so only one banner
        // is placed at the top of the screen.
        string bannerId = "YOUR_BANNER_AD_UNIT_ID";
        // if bannerView is not null, destroy it first.
        if (bannerView != null)
        {
            bannerView.Destroy();
        }
        // Create a smart banner at top of the screen
        bannerView = new BannerView(bannerId, AdSize.SmartBanner, AdPosition.Top);
        // Register for ad events.
        bannerView.OnAdLoaded += HandleOnBannerAdLoaded;
        bannerView.OnAdFailedToLoad += HandleOnBannerAdFailedToLoad;
        bannerView.OnAdOpening += HandleOnBannerAdOpened;
        bannerView.OnAdClosed += HandleOnBannerAdClosed;
		// Load a banner ad.
        bannerView.LoadAd(createRequest());
    }
    public void HandleOnBannerAdLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdLoaded event received");
    }
    /// <summary>
    /// Retries by building a whole new banner view; each failure starts another request at once,
    /// with no delay between attempts.
    /// </summary>
    public void HandleOnBannerAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleFailedToReceiveAd event received with message: " + args.Message);
        // Handle the ad failed to load event.
        RequestBanner();
    }
    public void HandleOnBannerAdOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdOpened event received");
    }

    public void HandleOnBannerAdClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosed event received");
    }
// <---------------------------------------------- INTERSTITIAL ADS
    void RequestInterstitial()
    {
        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        // Releases the previous interstitial before a new object takes the field.
        if (interstitial != null) {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(adUnitId);
        interstitial.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        interstitial.OnAdClosed += HandleOnAdClosed;
        // Load an interstitial ad
        interstitial.LoadAd(createRequest());
    }

    /// <summary>
    /// Does nothing unless the current interstitial has finished loading, and the caller gets no
    /// signal either way.
    /// </summary>
    public void ShowInterstitial()
    {
        if (interstitial != null && interstitial.IsLoaded())
        {
            interstitial.Show();
        }
    }
    
      #region Interstitial callback handlers

    /// <summary>
    /// A failed interstitial load immediately starts a fresh request.
    /// </summary>
    public void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print("HandleFailedToReceiveAd event received with message: " + args.Message);
        // Handle the ad failed to load event.
        RequestInterstitial();
    }

    /// <summary>
    /// After a shown interstitial closes, a new one is requested so the next ShowInterstitial has
    /// one loading or ready.
    /// </summary>
    public void HandleOnAdClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleAdClosed event received");
        RequestInterstitial();
    }

#endregion
// <-------------------------------------------------- REWARDS ADS
    void RewardBasedVideoOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
    }
    void RewardBasedVideoOnAdClosed(object sender, EventArgs e)
    {
    }
    /// <summary>
    /// Returns true only when a loaded rewarded ad was shown; otherwise it starts a new load and
    /// returns false, so the caller can try again later.
    /// </summary>
    public bool ShowRewardAds() {
        if (rewardedAd != null && rewardedAd.IsLoaded()) {
            rewardedAd.Show();
            return true;
        }
        SetUpRewardAds();
        return false;
    }

    /// <summary>
    /// Replaces rewardedAd with a new object and wires all of its events before LoadAd, so no load
    /// result is missed.
    /// </summary>
    private void SetUpRewardAds() {
        string adUnitId = "YOUR_REWARDED_AD_UNIT_ID";
        rewardedAd = new RewardedAd(adUnitId);

        // Called when an ad request has successfully loaded.
        rewardedAd.OnAdLoaded += HandleRewardedAdLoaded;
        // Called when an ad request failed to load.
        rewardedAd.OnAdFailedToLoad += HandleRewardedAdFailedToLoad;
        // Called when an ad is shown.
        rewardedAd.OnAdOpening += HandleRewardedAdOpening;
        // Called when an ad request failed to show.
        rewardedAd.OnAdFailedToShow += HandleRewardedAdFailedToShow;
        // Called when the user should be rewarded for interacting with the ad.
        rewardedAd.OnUserEarnedReward += HandleUserEarnedReward;
        // Called when the ad is closed.
        rewardedAd.OnAdClosed += HandleRewardedAdClosed;
        // Load the rewarded ad
        rewardedAd.LoadAd(createRequest());
    }

    #region Rewarded callback handlers

    public void HandleRewardedAdLoaded(object sender, EventArgs args)
    {
        
    }
    /// <summary>
    /// A failed rewarded load starts another load at once.
    /// </summary>
    public void HandleRewardedAdFailedToLoad(object sender, AdErrorEventArgs args)
    {
        SetUpRewardAds();
    }

    public void HandleRewardedAdOpening(object sender, EventArgs args)
    {
        
    }

    public void HandleRewardedAdFailedToShow(object sender, AdErrorEventArgs args)
    {
    
    }

    /// <summary>
    /// Closing the rewarded ad preloads the next one, whether or not a reward was earned.
    /// </summary>
    public void HandleRewardedAdClosed(object sender, EventArgs args)
    { 
        SetUpRewardAds();
    }

    /// <summary>
    /// The game callback is only enqueued here and runs in Update. The rewardsAdsCallback field is
    /// read when the queued action runs, not when the reward arrives.
    /// </summary>
    public void HandleUserEarnedReward(object sender, Reward args)
    {
        SetUpRewardAds();
        lock (ExecuteOnMainThread) {
            ExecuteOnMainThread.Enqueue(() => {
                if(rewardsAdsCallback != null)
                    rewardsAdsCallback();
                }
            );
        }
    }

    #endregion
     /// <summary>
     /// Drains queued actions once per frame on the main thread. The actions run while the lock is
     /// held, so handlers enqueueing from other threads wait until the drain ends.
     /// </summary>
     void Update() {
        lock (ExecuteOnMainThread) {
            while (ExecuteOnMainThread.Count > 0) {
                ExecuteOnMainThread.Dequeue()();
            }
        }
    }
// <------------------------------------------------- PUBLIC API
    public static AdmobsHelper Instance
    {
        get
        {
            // The lock keeps concurrent first accesses from creating two instances; the first
            // access builds a hidden GameObject carrying the component.
            lock (lockObject)
            {
                if (instance == null)
                {
                    // A new GameObject to demonstrate its persistence between scenes.
                    GameObject parent = new GameObject("AdmobsHelper");
                    instance = parent.AddComponent<AdmobsHelper>();

                    instance.name = "AdmobsHelper";
                    // Called on the component; Unity applies it to the whole GameObject, so the
                    // helper survives scene loads.
                    DontDestroyOnLoad(instance);

                    // Hide this component
                    instance.hideFlags = HideFlags.HideAndDontSave;
                }
            }
            return instance;
        }
    }
    /// <summary>
    /// Every ad request registers the simulator and the fixed test device id and adds the keyword
    /// game.
    /// </summary>
    private AdRequest createRequest() {
        return new AdRequest.Builder()
        .AddTestDevice(AdRequest.TestDeviceSimulator)
        .AddTestDevice(testDeviceId)
        .AddKeyword("game")
        .Build();
    }
    public Action rewardsAdsCallback;
    private static readonly object lockObject = new object();
    /// <summary>
    /// Shows an interstitial when the count before incrementing is a positive multiple of
    /// showInterstitialAdsAtCount. With 8, the first call sees 0 and shows nothing, the ninth sees
    /// 8 and shows, and the seventeenth sees 16 and shows.
    /// </summary>
    public void CountDownForFullScreenAds() {
        if (countToShowInterstitialAds > 0 && countToShowInterstitialAds % showInterstitialAdsAtCount == 0) {
            ShowInterstitial();
        }
        countToShowInterstitialAds++;
    }
    private int CalculateAdsShowCount() {
        return 8;
    }
    /// <summary>
    /// Needs to run before the other ad calls because it initializes the SDK with appId. The
    /// rewarded ad is always loaded; the banner and interstitial load only when isRemoveAds is
    /// false.
    /// </summary>
    public void Setup(bool isRemoveAds) {
        MobileAds.Initialize(appId);
        // ads for rewarding
        SetUpRewardAds();

        showInterstitialAdsAtCount = CalculateAdsShowCount();
        if (!isRemoveAds) {
            RequestBanner();
            // Interstitial ads
            RequestInterstitial();
        }
        
    }

    /// <summary>
    /// Removes only the banner and the interstitial; the rewarded ad stays available through
    /// ShowRewardAds.
    /// </summary>
    public void RemoveAds() {
        RemoveBanner();
        if (interstitial != null) {
            interstitial.Destroy();
        }
    }
}
