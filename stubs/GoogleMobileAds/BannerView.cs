// Stand-in for the Google Mobile Ads plugin's BannerView: loads on a later frame (OnAdLoaded); nothing
// is drawn, so Show and Hide have nothing to do.
using System;
using StandIn.Sdk;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        private readonly string m_adUnitId;
        private bool m_destroyed;

        public BannerView(string adUnitId, AdSize adSize, int x, int y)
        {
            m_adUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public void LoadAd(AdRequest request)
        {
            SdkUpdater.NextFrame(() =>
            {
                if (m_destroyed) return;
                if (string.IsNullOrEmpty(m_adUnitId))
                {
                    if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs());
                    return;
                }
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        public void Show()
        {
        }

        public void Hide()
        {
        }

        public void Destroy()
        {
            m_destroyed = true;
        }
    }
}
