// Stand-in for Unity Ads (UnityEngine.Advertisements.Advertisement): after Initialize an ad is ready;
// Show plays the video to its end over later frames and reports ShowResult.Finished.
using System;
using System.Collections;
using StandIn.Sdk;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Finished,
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        private static bool s_initialized;

        public static void Initialize(string gameId, bool testMode)
        {
            if (!string.IsNullOrEmpty(gameId)) s_initialized = true;
        }

        public static void Show(string placementId, ShowOptions options)
        {
            if (!s_initialized)
            {
                SdkUpdater.NextFrame(() => Report(options, ShowResult.Failed));
                return;
            }
            SdkUpdater.Run(Play(options));
        }

        private static IEnumerator Play(ShowOptions options)
        {
            // One frame for the video to open, one for it to play to its end, then it closes.
            yield return null;
            yield return null;
            Report(options, ShowResult.Finished);
        }

        private static void Report(ShowOptions options, ShowResult result)
        {
            if (options != null && options.resultCallback != null) options.resultCallback(result);
        }
    }
}
