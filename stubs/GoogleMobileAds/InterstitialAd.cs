// Stands in for the Google Mobile Ads (AdMob) Unity plug-in: interstitials load at once.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class InterstitialAd
    {
        /// <summary>Host: the ads shown so far; the user closes one with Close().</summary>
        public static readonly List<InterstitialAd> Shown = new List<InterstitialAd>();

        private bool loaded;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        /// <summary>An ad is shown once.</summary>
        public void Show()
        {
            if (loaded)
            {
                loaded = false;
                Shown.Add(this);
            }
        }

        public void Destroy()
        {
            loaded = false;
        }

        public void Close()
        {
            if (OnAdClosed != null)
            {
                OnAdClosed(this, EventArgs.Empty);
            }
        }

        public static void Reset()
        {
            Shown.Clear();
        }
    }
}
