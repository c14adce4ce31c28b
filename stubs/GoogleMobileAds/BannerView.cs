// Stand-in for the Google Mobile Ads plugin's BannerView: loads on a later frame (OnAdLoaded) and keeps
// its shown/hidden state; nothing is drawn.
using System;
using StandIn.Sdk;

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
        private readonly string m_adUnitId;
        private bool m_destroyed;
        private bool m_shown;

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
                // A banner is visible as soon as it has loaded.
                m_shown = true;
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        public void Show()
        {
            if (!m_destroyed) m_shown = true;
        }

        public void Hide()
        {
            m_shown = false;
        }

        public void Destroy()
        {
            m_destroyed = true;
            m_shown = false;
        }
    }
}
