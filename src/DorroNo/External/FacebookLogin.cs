/*
 * Logs in through the Facebook SDK and fills a PlatformUser from the Graph API. StartLogin goes on
 * only when the SDK is already initialized. StartPlayFabLogin then either reuses the current
 * Facebook session or asks for read permissions. In both paths GetUserInfoAsync fetches id, name,
 * email and picture, then sets IsLoggedIn to the outcome and fires the caller's callback.
 * GetGraphDataStr and GetGraphData read keys from the Graph result dictionary and return an empty
 * string or null when a key is absent.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

namespace DorroNo.External
{
    public class FacebookLogin : ILoginPlatform
    {
        /// <summary>
        /// Created once and overwritten field by field on each successful profile fetch, so User
        /// returns the same object across logins.
        /// </summary>
        private PlatformUser m_user = new PlatformUser();

        public bool IsLoggedIn { get; private set; } = false;
        public PlatformUser User => m_user;

        public string PlatformName => "Facebook";

        private void StartPlayFabLogin(HandlePlatformLoginResult callback)
        {
            // An existing Facebook session skips the permission request; only the profile request
            // runs.
            if (FB.IsLoggedIn)
            {
                GetUserInfoAsync(success =>
                {
                    IsLoggedIn = success;
                    callback.Invoke(success);
                });
                return;
            }

            // Cleared before the permission request so IsLoggedIn stays false until a profile
            // fetch succeeds.
            IsLoggedIn = false;

            // 기본 프로필과 이메일을 요청합니다.
            var perms = new List<string>() { "public_profile", "email", "user_friends" };
            FB.LogInWithReadPermissions(perms, result =>
            {
                // A login error reports failure without touching m_user, and IsLoggedIn is already
                // false.
                if (!string.IsNullOrEmpty(result.Error))
                {
                    Log.Trace("FB error, {0}", result.Error);
                    callback.Invoke(false);
                    return;
                }

                GetUserInfoAsync(success =>
                {
                    IsLoggedIn = success;
                    callback.Invoke(success);
                });
            });
        }

        public void StartLogin(HandlePlatformLoginResult callback)
        {
            if (FB.IsInitialized)
            {
                StartPlayFabLogin(callback);
            }
            else
            {
                Log.Warning("Failed to not initialized the Facebook SDK");
                callback.Invoke(false);
            }
        }

        private string GetGraphDataStr(IGraphResult result, string key)
        {
            var dic = result.ResultDictionary;
            if (dic.ContainsKey(key))
            {
                // Values become strings through ToString, so a non-string value such as a number
                // comes back as its text form.
                return dic[key].ToString();
            }
            return string.Empty;
        }

        private Dictionary<string, object> GetGraphData(IGraphResult result, string key)
        {
            var dic = result.ResultDictionary;
            if (dic.ContainsKey(key))
            {
                // Returns null both when the key is missing and when the value is not a nested
                // dictionary.
                return dic[key] as Dictionary<string, object>;
            }
            return null;
        }

        private void GetUserInfoAsync(Action<bool> callback)
        {
            var t = AccessToken.CurrentAccessToken;
            FB.API("me?fields=id,name,email,picture", HttpMethod.GET, result =>
            {
                if (!string.IsNullOrEmpty(result.Error))
                {
                    Log.Trace("FB error, {0}", result.Error);
                    callback.Invoke(false);
                    return;
                }

                // A field missing from the response, such as email, becomes an empty string rather
                // than null.
                m_user.Id = GetGraphDataStr(result, "id");
                m_user.UserName = GetGraphDataStr(result, "name");
                m_user.Email = GetGraphDataStr(result, "email");

                // The picture arrives nested as picture, then data, then url; PictureUrl is
                // updated only when both levels are dictionaries, otherwise it keeps its previous
                // value.
                if (GetGraphData(result, "picture") is Dictionary<string, object> dic)
                {
                    if (dic["data"] is Dictionary<string, object> d)
                    {
                        m_user.PictureUrl = d["url"].ToString();
                        Log.Trace("PictureUrl: {0}", m_user.PictureUrl);
                    }
                }

                callback.Invoke(true);
            });
        }
    }
}
