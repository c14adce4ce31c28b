/// <summary>
/// non-platform dependent string value cache info
/// </summary>
public class PlayerPrefsID
{
    /// <summary>
    /// Each value string, not the field name, is the stored PlayerPrefs key. For example,
    /// LoginPlatformType is stored as "PlatformType" and ReconnectBonus as "ReconnectOverAnHour".
    /// </summary>
    public const string Language = "Language";
    public const string RankingItemInfo = "RankingItemInfo";
    public const string LastShopVideoRewardTime = "LastShopVideoRewardTime";
    public const string SpecialUnitMissionStartTime = "SpecialUnitMissionStartTime";
    public const string PopupPackageAppearTime = "PopupPackageAppearTime";
    public const string PopupPackageBuying = "PopupPackageBuying";
    public const string TutorialPhaseReward = "TutorialPhaseReward";

    public const string CoinSerfLinkEmail = "CoinSerfLinkEmail";
    public const string CoinSerfAccessToken = "CoinSerfAccessToken";
    public const string CoinSerfMid = "CoinSerfMid";
    
    // Deprecated. Use CookieKeys.LoginPlatformType instead
    public const string LoginPlatformType = "PlatformType";

    public const string MailBoxRequestTime = "MailBoxRequestTime";
    public const string ReconnectRewardTimeFactor = "ReconnectRewardTimeFactor";
    public const string ReconnectBonus = "ReconnectOverAnHour";
    public const string MuteSoundEffect = "MuteSoundEffect";
    public const string MuteBackgroundMusic = "MuteBackgroundMusic";
    public const string UserAgreementVersion = "UserAgreementVersion";
    public const string LimitedSaleSchedule = "LimitedSaleSchedule";
    public const string OpenedStoreReview = "OpenedStoreReview";
    public const string ContinuousUseCandyValue = "ContinuousUseCandyValue";
    public const string ContinuousUsePotionValue = "ContinuousUsePotionValue";
    public const string NextDailyBonusTime = "NextDailyBonusTime";
    public const string LastLoginTime = "LastLoginTime";
    /// <summary>
    /// Set to 1 by LoginHelper.UnlinkDeviceLogin after a successful unlink. A missing or 0 value
    /// means not yet unlinked.
    /// </summary>
    public const string DeviceUnlinkStatus = "DeviceUnlinkStatus";

    /// <summary>
    /// Called by PostProcessLoginResult on a new account or a server reset. It wipes all prefs but
    /// keeps the language and the user-agreement version.
    /// </summary>
    public static void DeleteLocalData()
    {
        // 타이틀 갱신 등으로 인한 Prefs 키 유실 방지
        string Language = UnityEngine.PlayerPrefs.GetString(PlayerPrefsID.Language, "Kr");
        string UserAgreementVersion = UnityEngine.PlayerPrefs.GetString(PlayerPrefsID.UserAgreementVersion, null);

        // This also clears DeviceUnlinkStatus and the legacy login key, along with all game
        // progress prefs.
        UnityEngine.PlayerPrefs.DeleteAll();

        UnityEngine.PlayerPrefs.SetString(PlayerPrefsID.Language, Language);
        UnityEngine.PlayerPrefs.SetString(PlayerPrefsID.UserAgreementVersion, UserAgreementVersion);
    }
}
