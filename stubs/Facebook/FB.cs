// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB): Init succeeds, login succeeds with the
// local identity of this machine, the Graph "me" request answers that identity, app events are logged.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn.Sdk;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>
        /// This stub never calls onHideUnity, whereas the SDK calls it when its own UI covers or
        /// uncovers the game.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
        {
            SdkUpdater.NextFrame(() =>
            {
                IsInitialized = true;
                if (onInitComplete != null) onInitComplete();
            });
        }

        public static void ActivateApp()
        {
            Debug.Log("[Facebook] App activated");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            var text = parameters == null ? string.Empty : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
            Debug.Log("[Facebook] App event " + logEvent + (valueToSum.HasValue ? " (" + valueToSum.Value + ")" : string.Empty) + " {" + text + "}");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            var granted = permissions == null ? new List<string>() : permissions.ToList();
            SdkUpdater.NextFrame(() =>
            {
                var result = new FacebookResult();
                if (!IsInitialized)
                {
                    result.Error = "The Facebook SDK is not initialized; call FB.Init first.";
                }
                else
                {
                    var identity = LocalIdentity.For("Facebook");
                    // Every requested permission is granted and login cannot be cancelled in this
                    // stub, whereas with the SDK the user may decline or cancel.
                    AccessToken.CurrentAccessToken = new AccessToken(identity, granted);
                }
                if (callback != null) callback(result);
            });
        }

        /// <summary>
        /// Answers the Graph path "me" (the signed-in local user) with the requested fields
        /// (id and name when none are asked for); any other path is an error.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            SdkUpdater.NextFrame(() =>
            {
                var result = new FacebookResult();
                var parts = (query ?? string.Empty).Split(new[] { '?' }, 2);
                var path = parts[0].Trim('/');
                var token = AccessToken.CurrentAccessToken;
                if (path != "me")
                {
                    result.Error = "Unsupported get request: " + path;
                }
                else if (token == null)
                {
                    result.Error = "An active access token must be used to query information about the current user.";
                }
                else
                {
                    var fields = new List<string> { "id", "name" };
                    if (parts.Length > 1)
                    {
                        foreach (var arg in parts[1].Split('&'))
                        {
                            if (arg.StartsWith("fields="))
                                fields = arg.Substring(7).Split(',').Select(f => f.Trim()).ToList();
                        }
                    }

                    var identity = token.Identity;
                    var dic = new Dictionary<string, object>();
                    foreach (var field in fields)
                    {
                        switch (field)
                        {
                            case "id": dic["id"] = token.UserId; break;
                            case "name": dic["name"] = identity.Name; break;
                            case "email":
                                if (token.Permissions.Contains("email")) dic["email"] = identity.Email;
                                break;
                            case "picture":
                                dic["picture"] = new Dictionary<string, object>
                                {
                                    { "data", new Dictionary<string, object> { { "url", identity.AvatarUrl }, { "is_silhouette", true } } }
                                };
                                break;
                        }
                    }
                    result.ResultDictionary = dic;
                }
                if (callback != null) callback(result);
            });
        }

        public static class Mobile
        {
            /// <summary>This install was not opened from an ad link: the result carries no url.</summary>
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback)
            {
                SdkUpdater.NextFrame(() =>
                {
                    if (callback != null) callback(new FacebookResult());
                });
            }
        }
    }
}
