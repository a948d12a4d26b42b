// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): banner, interstitial and rewarded video that load when online and open, reward and close on the game clock.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Bottom
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
        public static readonly AdSize Leaderboard = new AdSize();

        private AdSize()
        {
        }
    }

    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    internal static class Ads
    {
        /// <summary>
        /// The mediation adapter every stand-in ad reports as having served it.
        /// </summary>
        internal const string Adapter = "GADMAdapterGoogleAdMobAds";

        /// <summary>
        /// A load is answered next frame: loaded when the device was online at the call, failed
        /// when it was not; an ad dropped in between hears nothing.
        /// </summary>
        internal static void Load(Func<bool> dropped, Action loaded, Action<AdFailedToLoadEventArgs> failed)
        {
            bool online = Engine.Online;
            Engine.Post(() =>
            {
                if (dropped())
                {
                    return;
                }
                if (online)
                {
                    loaded();
                }
                else
                {
                    failed(new AdFailedToLoadEventArgs { Message = "Network Error" });
                }
            });
        }
    }

    /// <summary>
    /// Loads when the device is online. Shown and hidden by the game, but on the device only once
    /// loaded; the device shows the change.
    /// </summary>
    public class BannerView
    {
        private bool wanted;
        private bool loaded;
        private bool shown;
        private bool destroyed;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
#pragma warning disable 0067 // a stand-in banner is never tapped, so it never opens, closes or leaves the app
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore 0067

        public void LoadAd(AdRequest request)
        {
            Ads.Load(() => destroyed, () =>
            {
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
                Display();
            }, e => OnAdFailedToLoad?.Invoke(this, e));
        }

        public void Show()
        {
            wanted = true;
            Display();
        }

        private void Display()
        {
            if (wanted && loaded && !shown && !destroyed)
            {
                shown = true;
                Engine.Notice("banner shown");
            }
        }

        public void Hide()
        {
            wanted = false;
            if (shown)
            {
                shown = false;
                Engine.Notice("banner hidden");
            }
        }

        public void Destroy()
        {
            Hide();
            destroyed = true;
        }

        public string MediationAdapterClassName()
        {
            return Ads.Adapter;
        }
    }

    /// <summary>
    /// Loads when the device is online; once shown it opens, closes after 2 s of game time and
    /// has to be loaded again.
    /// </summary>
    public class InterstitialAd
    {
        private const float ShowSeconds = 2f;

        private bool loaded;
        private bool destroyed;

        public InterstitialAd(string adUnitId)
        {
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
#pragma warning disable 0067 // the player never taps through a stand-in ad
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore 0067

        public void LoadAd(AdRequest request)
        {
            Ads.Load(() => destroyed, () =>
            {
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            }, e => OnAdFailedToLoad?.Invoke(this, e));
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded || destroyed)
            {
                return;
            }
            loaded = false;
            Engine.Notice("interstitial ad open");
            Engine.Post(() => OnAdOpening?.Invoke(this, EventArgs.Empty));
            Engine.After(ShowSeconds, () =>
            {
                Engine.Notice("interstitial ad closed");
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Destroy()
        {
            loaded = false;
            destroyed = true;
        }

        public string MediationAdapterClassName()
        {
            return Ads.Adapter;
        }
    }

    /// <summary>
    /// One shared ad for the whole run. Loads when the device is online; once shown it opens,
    /// rewards after 3 s of game time, closes and has to be loaded again.
    /// </summary>
    public class RewardBasedVideoAd
    {
        private const float ShowSeconds = 3f;

        private static RewardBasedVideoAd instance;

        private bool loaded;

        static RewardBasedVideoAd()
        {
            Engine.Resetting += () => instance = null;
        }

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get { return instance ?? (instance = new RewardBasedVideoAd()); }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
#pragma warning disable 0067 // the player never taps through a stand-in ad
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore 0067

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Ads.Load(() => false, () =>
            {
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            }, e => OnAdFailedToLoad?.Invoke(this, e));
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
            Engine.Notice("rewarded video open");
            Engine.Post(() => OnAdOpening?.Invoke(this, EventArgs.Empty));
            Engine.After(ShowSeconds, () =>
            {
                OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
                OnAdClosed?.Invoke(this, EventArgs.Empty);
                Engine.Notice("rewarded video closed");
            });
        }

        public string MediationAdapterClassName()
        {
            return Ads.Adapter;
        }
    }
}
