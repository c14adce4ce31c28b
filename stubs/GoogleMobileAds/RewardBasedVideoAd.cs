// Stand-in for the Google Mobile Ads plugin's RewardBasedVideoAd: a loaded video is shown to its end and
// reported watched (OnAdRewarded, then OnAdClosed), each event on a later frame as on a device.
using System;
using System.Collections;
using StandIn.Sdk;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        private static readonly RewardBasedVideoAd s_instance = new RewardBasedVideoAd();

        private bool m_loaded;

        public static RewardBasedVideoAd Instance
        {
            get { return s_instance; }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            SdkUpdater.NextFrame(() =>
            {
                if (string.IsNullOrEmpty(adUnitId))
                {
                    if (OnAdFailedToLoad != null) OnAdFailedToLoad(this, new AdFailedToLoadEventArgs());
                    return;
                }
                m_loaded = true;
                if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
            });
        }

        public bool IsLoaded()
        {
            return m_loaded;
        }

        public void Show()
        {
            if (!m_loaded) return;
            m_loaded = false;
            SdkUpdater.Run(Play());
        }

        private IEnumerator Play()
        {
            // One frame for the video to open, one for it to play to its end, then it closes.
            yield return null;
            yield return null;
            if (OnAdRewarded != null) OnAdRewarded(this, new Reward());
            yield return null;
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }
    }
}
