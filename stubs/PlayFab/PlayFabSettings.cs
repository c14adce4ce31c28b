// Stand-in for the PlayFab SDK's PlayFabSettings: the title id, the request timeout and the transport
// choice that the game sets. Every request is answered by the in-process server (PlayFab.Internal.PlayFabServer).
namespace PlayFab
{
    public enum WebRequestType
    {
        UnityWebRequest,
        HttpWebRequest,
    }

    public static class PlayFabSettings
    {
        public static string TitleId;

        /// <summary>Milliseconds; the in-process server answers on the next frame, well inside any timeout.</summary>
        public static int RequestTimeout = 2000;

        /// <summary>Both transports reach the same in-process server.</summary>
        public static WebRequestType RequestType = WebRequestType.UnityWebRequest;
    }
}
