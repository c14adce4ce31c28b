using Newtonsoft.Json.Serialization;
using PlayFab;
using PlayFab.ClientModels;
using Security;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DorroNo;
using DorroNo.External;
using Protocol;
using DorroNo.Strings;

public class CoinSerfManager : MonoBehaviour {
    public const string AndroidPackageId = "com.obnebex.bico";
    public const string AppleId = "YOUR_APPLE_APP_ID";

    public string LinkEmail { get; private set; }
    public string AccessToken { get; private set; }
    public int BitcoinPieceCount { get; private set; }
    public string Mid { get; private set; }

    protected void Start() {
        LinkEmail = PlayerPrefs.GetString("CoinSerfLinkEmail", null);
        AccessToken = PlayerPrefs.GetString("CoinSerfAccessToken", null);
        Mid = PlayerPrefs.GetString("CoinSerfMid", null);
    }

    protected void OnDestroy() {
        StopAllCoroutines();
    }


    public void LaunchApp() {
#if UNITY_EDITOR
#elif UNITY_ANDROID
        var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

        var packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager");
        var launchIntent = packageManager.Call<AndroidJavaObject>("getLaunchIntentForPackage", AndroidPackageId);
        if (launchIntent != null) {
            currentActivity.Call("startActivity", launchIntent);
        }
        else {
            Application.OpenURL("market://details?id=com.obnebex.bico");
        }
#elif UNITY_IPHONE
            StartCoroutine(OpenCoinSerfAppleStore());  
#endif
    }

    IEnumerator OpenCoinSerfAppleStore() {
        Log.Warning("Not support platform");
        yield return null;
    }

    bool HasError(int code, params int[] excepts) {
        if (code == 200) {
            return false;
        }

        if(excepts != null && excepts.Contains(code)) {
            return false;
        }

        Log.Warning("CoinSerf Error: {0}", code);
        return true;
    }

    public void GetCoinSerfLinkStateAsync() {
        if (PlayFabClientAPI.IsClientLoggedIn() == false) {
            Log.Warning("GetCoinSerfLinkStateAsync Failed. PlayFab not logged on.");
            return;
        }

        XGameApp.Net.Request(new CoinSerfMemberCheckRequest() {
            AppId = GameApp.User.PlayFabId
        }, this, (bool err, CoinSerfMemberCheckResponse res) => {
            if (err) {
                DlgMessageBox.ShowRequestError();
                return;
            }

            if (HasError(res.Code)) {
                AccessToken = string.Empty;
                PlayerPrefs.DeleteKey("CoinSerfAccessToken");

                LinkEmail = string.Empty;
                PlayerPrefs.DeleteKey("CoinSerfLinkEmail");

                Mid = string.Empty;
                PlayerPrefs.DeleteKey("CoinSerfMid");

                BitcoinPieceCount = 0;
            }
            else {
                AccessToken = res.AccessToken;
                PlayerPrefs.SetString("CoinSerfAccessToken", AccessToken);

                LinkEmail = res.Email;
                PlayerPrefs.SetString("CoinSerfLinkEmail", LinkEmail);

                Mid = res.Mid;
                PlayerPrefs.SetString("CoinSerfMid", Mid);

                BitcoinPieceCount = res.Piece;
            }
        });
    }

    public void GetEtheriumPieceCountAsync(System.Action<int> callback) {
        if(string.IsNullOrEmpty(AccessToken)) {
            callback(0);
            return;
        }

        XGameApp.Net.Request(new CoinSerfEthPieceRequest() {
            AccessToken = this.AccessToken,
            Mid = this.Mid,
        }, this, (bool err, CoinSerfEthPieceResponse res) => {
            if (err) {
                DlgMessageBox.ShowRequestError();
                callback(0);
                return;
            }

            if (HasError(res.Code)) {
                callback(0);
                return;
            }

            BitcoinPieceCount = res.Piece;
            callback(BitcoinPieceCount);
        });
    }

    public bool IsLinked() {
        return !string.IsNullOrEmpty(AccessToken);
    }

    public void RequestLinkAccountAsync(string email, System.Action<bool, string> callback) {
        XGameApp.Net.Request(new CoinSerfMemberLinkRequest() {
            Email = email,
            AppId = GameApp.User.PlayFabId
        }, this, (bool err, CoinSerfMemberLinkResponse res) => {
            if (err || HasError(res.Code)) {
                callback(false, res.GetErrorMessage());
                return;
            }

            AccessToken = res.AccessToken;
            PlayerPrefs.SetString("CoinSerfAccessToken", AccessToken);

            LinkEmail = email;
            PlayerPrefs.SetString("CoinSerfLinkEmail", LinkEmail);

            Mid = res.Mid;
            PlayerPrefs.SetString("CoinSerfMid", Mid);

            BitcoinPieceCount = res.Piece;

            callback(true, res.GetErrorMessage());
        });
    }

    public void UnkinkAccountAsync(Action<bool, string> callback) {
        if(!IsLinked()) {
            callback(false, CoinSerfErrorCode.ToString(2003));
            return;
        }

        XGameApp.Net.Request(new CoinSerfUnlinkRequest() {
            AccessToken = this.AccessToken,
            AppId = GameApp.User.PlayFabId,
            Mid = this.Mid
        }, this, (bool err, CoinSerfUnlinkResponse res) => {
            if (err || HasError(res.Code)) {
                callback(false, res.GetErrorMessage());
                return;
            }

            AccessToken = string.Empty;
            PlayerPrefs.DeleteKey("CoinSerfAccessToken");

            LinkEmail = string.Empty;
            PlayerPrefs.DeleteKey("CoinSerfLinkEmail");

            Mid = string.Empty;
            PlayerPrefs.DeleteKey("CoinSerfMid");

            BitcoinPieceCount = 0;

            callback(true, res.GetErrorMessage());
        });        
    }
}

public class PrivateSetterContractResolver : DefaultContractResolver {
    protected override Newtonsoft.Json.Serialization.JsonProperty CreateProperty(System.Reflection.MemberInfo member, Newtonsoft.Json.MemberSerialization memberSerialization) {
        var property = base.CreateProperty(member, memberSerialization);
        if (!property.Writable) {
            var info = member as System.Reflection.PropertyInfo;
            if (info != null)
                property.Writable = info.GetSetMethod(true) != null;
        }
        return property;
    }
}
