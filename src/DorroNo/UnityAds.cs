using System;
using UnityEngine.Advertisements;

namespace DorroNo
{
    /// <summary>
    /// Rewarded video through Unity Ads (initialized by AdMobManager), used when no AdMob video is
    /// ready. The callback gets true only for a video watched to the end.
    /// </summary>
    public static class UnityAds
    {
        private const string kRewardedVideoPlacement = "rewardedVideo";

        public static void ShowVideo(Action<bool> onFinished)
        {
            var options = new ShowOptions
            {
                resultCallback = result => onFinished(result == ShowResult.Finished)
            };
            Advertisement.Show(kRewardedVideoPlacement, options);
        }
    }
}
