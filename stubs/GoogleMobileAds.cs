// Stand-in for Google's mobile ads SDK (GoogleMobileAds.Api), which is not available here.
// An ad loads as soon as it is asked for and raises its loaded event; a banner shows once loaded.
// Showing an interstitial or rewarded ad raises opening, for a rewarded ad the earned reward, then
// closed, and leaves the ad unloaded. Each request and each show is logged with Debug.Log.
using System;

// Loading never fails and a banner is never clicked: those events are subscribed but never raised.
#pragma warning disable 0067

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>
        /// Does nothing here; the real SDK starts its initialization.
        /// </summary>
        public static void Initialize(string appId)
        {
        }
    }

    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";

        AdRequest()
        {
        }

        public class Builder
        {
            public Builder AddTestDevice(string deviceId)
            {
                return this;
            }

            public Builder AddKeyword(string keyword)
            {
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();

        AdSize()
        {
        }
    }

    public enum AdPosition
    {
        Top
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class AdErrorEventArgs : EventArgs
    {
    }

    public class Reward : EventArgs
    {
    }

    public class BannerView
    {
        bool shown;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;

        /// <summary>
        /// The real banner loads over the network and reports later through OnAdLoaded or
        /// OnAdFailedToLoad; here it is shown and OnAdLoaded runs before LoadAd returns.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            UnityEngine.Debug.Log("Ads: banner requested");
            shown = true;
            UnityEngine.Debug.Log("Ads: banner shown");
            if (OnAdLoaded != null)
            {
                OnAdLoaded(this, EventArgs.Empty);
            }
        }

        public void Hide()
        {
            if (shown)
            {
                shown = false;
                UnityEngine.Debug.Log("Ads: banner hidden");
            }
        }

        public void Destroy()
        {
            Hide();
        }
    }

    public class InterstitialAd
    {
        bool loaded;

        public InterstitialAd(string adUnitId)
        {
        }

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request)
        {
            UnityEngine.Debug.Log("Ads: interstitial requested");
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            UnityEngine.Debug.Log("Ads: interstitial shown");
            if (OnAdClosed != null)
            {
                OnAdClosed(this, EventArgs.Empty);
            }
        }

        public void Destroy()
        {
            loaded = false;
        }
    }

    public class RewardedAd
    {
        bool loaded;

        public RewardedAd(string adUnitId)
        {
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdErrorEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<AdErrorEventArgs> OnAdFailedToShow;
        public event EventHandler<Reward> OnUserEarnedReward;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request)
        {
            UnityEngine.Debug.Log("Ads: rewarded requested");
            loaded = true;
            if (OnAdLoaded != null)
            {
                OnAdLoaded(this, EventArgs.Empty);
            }
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>
        /// In the real SDK these events follow the user's viewing of the ad; here they all run
        /// inside Show.
        /// </summary>
        public void Show()
        {
            if (!loaded)
            {
                if (OnAdFailedToShow != null)
                {
                    OnAdFailedToShow(this, new AdErrorEventArgs());
                }
                return;
            }
            loaded = false;
            UnityEngine.Debug.Log("Ads: rewarded shown");
            if (OnAdOpening != null)
            {
                OnAdOpening(this, EventArgs.Empty);
            }
            if (OnUserEarnedReward != null)
            {
                OnUserEarnedReward(this, new Reward());
            }
            if (OnAdClosed != null)
            {
                OnAdClosed(this, EventArgs.Empty);
            }
        }
    }
}
