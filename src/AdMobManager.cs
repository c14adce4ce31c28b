using GoogleMobileAds.Api;
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using DorroNo;

public class AdMobManager : MonoBehaviour {
    public static bool IsShowVideo {
        get;
        private set;
    }

    public static void ShowVideo(Action<bool> callback) {
        AudioListener.pause = true;
        IsShowVideo = true;

        var app = FindObjectOfType<GameApp>();
        app.Invoke("RestoreAudioAndTimer", 30.0f);

        Action<bool> f = delegate(bool success) {
            Log.Trace("Ad Complete, Success: {0}", success);
            IsShowVideo = false;

            AudioListener.pause = false;
            Time.timeScale = 1.0f;

            if (success) {
                GameApp.User.ServerData.AddEventQuestValue(7100002);
            }

            callback(success);
        };

        var ad = FindObjectOfType<AdMobManager>();
        if (ad != null && ad.IsReady()) {
            ad.Show(f);
        }
        else {
            if (ad != null) {
                ad.Load();
            }
            DorroNo.UnityAds.ShowVideo(f);
        }
    }

    private const string UnityAdsGameId = "YOUR_UNITY_ADS_GAME_ID";

    public string androidId;
    public string iosId;
    public string bannerIdAOS;
    public string bannerIdIOS;
    private bool m_tryLoading;
    private Action<bool> m_callback;
    private BannerView m_bannerView;
    int m_touchCount = 0;
    bool m_isShowBanner = false;
    bool m_isRewarded;
    bool m_bannerViewLoaded;
    ConcurrentQueue<Action> m_invokeQueue = new ConcurrentQueue<Action>();

    protected void Awake() {
#if UNITY_EDITOR

#elif UNITY_ANDROID
        RewardBasedVideoAd.Instance.OnAdClosed += HandleOnAdClosed;
        RewardBasedVideoAd.Instance.OnAdRewarded += HandleOnAdRewarded;
        RewardBasedVideoAd.Instance.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        RewardBasedVideoAd.Instance.OnAdLoaded += HandleOnAdLoaded;

        Advertisement.Initialize(UnityAdsGameId, false);

#elif UNITY_IOS
        RewardBasedVideoAd.Instance.OnAdClosed += HandleOnAdClosed;
        RewardBasedVideoAd.Instance.OnAdRewarded += HandleOnAdRewarded;
        RewardBasedVideoAd.Instance.OnAdFailedToLoad += HandleOnAdFailedToLoad;
        RewardBasedVideoAd.Instance.OnAdLoaded += HandleOnAdLoaded;

        Advertisement.Initialize(UnityAdsGameId, false);
#endif

    }

    protected void Start() {
#if UNITY_EDITOR

#elif UNITY_ANDROID || UNITY_IOS
        Load();

        // interval banner
        InvokeRepeating("TryBannerViewStart", 300, 300);
#endif
    }

    void TryBannerViewStart() {
        if (m_isShowBanner == false && m_touchCount <= 0) {
            ShowBanner();
        }

        m_touchCount = 0;
    }

    protected void OnDestroy() {
        if(m_bannerView != null) {
            m_bannerView.Destroy();
            m_bannerView = null;
        }
    }


    void LoadAndShowBannerView() {
        string bannerId;

#if UNITY_EDITOR
        return;
#elif UNITY_ANDROID
        bannerId = bannerIdAOS;
        if (string.IsNullOrEmpty(bannerId)) {
            return;
        }

#elif UNITY_IOS
        bannerId = bannerIdIOS;
        if (string.IsNullOrEmpty(bannerId)) {
            return;
        }
#endif

        if (m_bannerView == null) {
            m_bannerView = new BannerView(bannerId, 
                new AdSize(300, 47)
                , 12, 77);

            m_bannerView.LoadAd(new AdRequest.Builder().Build());

            m_bannerView.OnAdLoaded += OnBannerViewAdLoaded;
            m_bannerView.OnAdFailedToLoad += OnBannerViewAdFailedToLoad;
            m_bannerView.OnAdClosed += OnBannerViewAction;
            m_bannerView.OnAdLeavingApplication += OnBannerViewAction;
        }
        else {
            m_bannerView.LoadAd(new AdRequest.Builder().Build());
        }
    }

    void OnBannerViewAction(object sender, EventArgs e) {
        m_invokeQueue.Enqueue(() => {
            m_touchCount = 1;
        });
    }

    private void OnBannerViewAdFailedToLoad(object sender, AdFailedToLoadEventArgs e) {
        m_invokeQueue.Enqueue(() => {
            m_bannerViewLoaded = false;
            Invoke("LoadAndShowBannerView", 10f);
        });
    }

    private void OnBannerViewAdLoaded(object sender, System.EventArgs e) {
        m_invokeQueue.Enqueue(() => {
            m_bannerViewLoaded = true;
            m_bannerView.Show();
            m_isShowBanner = true;
        });
    }

    void ShowBanner() {
        if (m_bannerView != null && m_bannerViewLoaded) {
            m_bannerView.Show();
            m_isShowBanner = true;
        }
        else {
            LoadAndShowBannerView();
        }
    }

    void HideBanner() {
        if (m_isShowBanner && m_bannerView != null) {
            m_touchCount = 1;
            m_bannerView.Hide();
            m_isShowBanner = false;
        }
    }

    protected void FixedUpdate() {
        if (m_invokeQueue.Count > 0) {
            Action callback = m_invokeQueue.Dequeue();
            callback();
        }

        if (Input.touchCount > 0) {
            m_touchCount++;
            if (m_isShowBanner) {
                HideBanner();
            }
        }
    }

    private void Load() {
        if (m_tryLoading) {
            return;
        }    

        if (RewardBasedVideoAd.Instance.IsLoaded() == false) {
            m_tryLoading = true;
            string adId = string.Empty;

#if UNITY_EDITOR

#elif UNITY_ANDROID
            adId = androidId;

#elif UNITY_IPHONE
            adId = iosId;
#endif
            RewardBasedVideoAd.Instance.LoadAd(new AdRequest.Builder().Build(), adId);
        }
    }

    private void HandleOnAdLoaded(object sender, EventArgs e) {
        m_tryLoading = false;
    }

    private void HandleOnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e) {
        m_tryLoading = false;
    }

    private void HandleOnAdRewarded(object sender, Reward e) {
        m_invokeQueue.Enqueue(() => {
            m_isRewarded = true;
            Log.Event("player_show_video_ad")
                .AddParameter("type", "AdMob")
                .AddPlatform()
                .End();
        });
    }

    public void HandleOnAdClosed(object sender, EventArgs args) {
        m_invokeQueue.Enqueue(() => {
            if (m_callback != null) {
                m_callback(m_isRewarded);
                m_callback = null;
            }

            m_isRewarded = false;
            Invoke("Load", 3.0f);
        });
    }

    public bool IsReady() {
        return RewardBasedVideoAd.Instance.IsLoaded();
    }

    public void Show(Action<bool> callback) {
        m_isRewarded = false;
        if (m_callback == null && RewardBasedVideoAd.Instance.IsLoaded()) {
            m_callback = callback;
            RewardBasedVideoAd.Instance.Show();
        }
        else if(callback != null){
            callback(false);
        }
    }
}
