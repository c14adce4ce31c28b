/*
 * Static helpers behind shop purchases: local tracking of limited-edition purchases in
 * PlayerPrefs, ownership checks for bundle contents, the rewarded-video free-gold flow with its
 * cooldown, bundle granting and the store purchase coroutine. BuyPlatformStoreProduct ties most of
 * them together: it buys through IAPManager, has PlayFabService validate the purchase, then grants
 * the bundle with UpdateBundle and records limited purchases with RecordLimitedBuying, which
 * HasLimitedBuyingRecord later reads to hide the item. The video flow writes its reward time under
 * "LastShopVideoRewardTime", and InitFreeGoldRewardedVideo reads that key back to restore the
 * button and countdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Events;
using DorroNo;
using DorroNo.External;
using DataModel;

public class ShopHelper
{
    /// <summary>
    /// Cooldown between free-gold videos: 5 × 60 = 300 seconds.
    /// </summary>
    public const float kVideoAdRestoreSeconds = 5.0f * 60.0f;


    /// <summary>
    /// 한정판 아이템인가?
    /// </summary>
    /// <param name="data"></param>
    public static bool IsLimitedEdition(ShopData data)
    {
        // A row counts as limited if its buy type is a limited store package or an event package,
        // or if it has any positive BuyLimit.
        if (data.BuyType == (int)BuyType.PlatformStorePackageLimited) return true;
        if (data.BuyType == (int)BuyType.EventPackage) return true;
        if (data.BuyLimit > 0) return true;
        return false;
    }

    public static string MakeBuyRecordKey(ShopData data)
    {
        // Per-row PlayerPrefs key, e.g. TID 1203 gives "Buy_1203"; the same string is passed to
        // CloudScriptUpdateStatistics after a limited purchase.
        return "Buy_" + data.TID;
    }

    // 번들 구매 이력이 있는가
    public static bool HasLimitedBuyingRecord(ShopData data)
    {
        // Non-limited rows never report a record. For limited rows the stored count is only
        // compared with zero, so one recorded purchase is enough whatever BuyLimit holds.
        if (IsLimitedEdition(data))
        {
            int buyRecord = PlayerPrefs.GetInt(MakeBuyRecordKey(data), 0);
            return buyRecord != 0;
        }
        return false;
    }

    public static bool RecordLimitedBuying(ShopData data)
    {
        // A missing key reads as 0, so the first purchase stores 1 and later ones keep counting;
        // non-limited rows are not recorded and return false.
        if (IsLimitedEdition(data))
        {
            string key = MakeBuyRecordKey(data);
            int buyRecord = PlayerPrefs.GetInt(key, 0);
            PlayerPrefs.SetInt(key, buyRecord + 1);
            return true;
        }
        return false;
    }

    /// <summary>
    /// 번들에 포함된 스킨이나 펫을 가지고 있는가
    /// </summary>
    /// <param name="data"></param>
    public static bool IsOwningSkinOrPet(ShopData data)
    {
        // With no user loaded, the bundle is treated as owned.
        if (GameApp.User == null) return true;

        // Returns at the first pet the user owns or skin the hero has; a bundle with neither, or
        // with no items, yields false.
        foreach (var item in data.Bundle.Items)
        {
            if(TypeID.IsPet(item.itemTid))
            {
                var playerPet = GameApp.User.FindPlayerPet(item.itemTid);
                if(playerPet != null && playerPet.IsOwned)
                {
                    return true;
                }
            }

            if (TypeID.IsSkin(item.itemTid))
            {
                if(GameApp.User.Hero.HasSkin(item.itemTid))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 광고영상보상 버튼 초기화
    /// </summary>
    public static void InitFreeGoldRewardedVideo(UIButton buttonAd, UITimeTracker timeTracker)
    {
        // 껐다 켰을때 버튼, 라벨을 재 구성
        string key = "LastShopVideoRewardTime";
        // Both controls are reset to the available state first, so calling this again after
        // reopening the panel rebuilds them from the stored time alone.
        var lastTimeString = PlayerPrefs.GetString(key, string.Empty);
        buttonAd.isEnabled = true;
        timeTracker.SetActive(false);

        if(string.IsNullOrEmpty(lastTimeString) == false )
        {
            // The stored string comes from DateTime.ToString and is read with DateTime.Parse, both
            // culture-dependent; an unparsable value throws. Example: stored 10:00:00, now
            // 10:02:00 gives a free time of 10:05:00 and 180 seconds left, so the button stays
            // disabled with a countdown.
            var selectedTimeUtc = DateTime.Parse(lastTimeString);
            var freeAtTimeUtc = selectedTimeUtc.AddSeconds(kVideoAdRestoreSeconds);
            var leftSeconds = (freeAtTimeUtc - DateTime.UtcNow).TotalSeconds;

            if (leftSeconds > 0)
            {
                buttonAd.isEnabled = false;
                timeTracker.SetActive(true);
                timeTracker.SetTargetTimeUtc(freeAtTimeUtc);
            }
        }
    }

    public static void ShowRewardPopup(int rewardTID, int rewardCount, AdCompleteReward rankReward, Action completeListener)
    {
        // The rank reward is broadcast as event 1009 before the popup opens.
        ServiceBase<EventService>.Instance.SendEvent(null, 1009, new GameEventArgs { { "Reward", rankReward } });

        var rewardList = new List<ShopRewardItem>();
        // The main reward comes first, then one entry for each positive rank bonus in bronze,
        // silver, gold order.
        rewardList.Add(new ShopRewardItem(rewardTID,rewardCount));
        if (rankReward.AddBronze > 0) rewardList.Add(new ShopRewardItem(5002, rankReward.AddBronze));
        if (rankReward.AddSilver > 0) rewardList.Add(new ShopRewardItem(5001, rankReward.AddSilver));
        if (rankReward.AddGold > 0) rewardList.Add(new ShopRewardItem(5000, rankReward.AddGold));

        // completeListener may be null; it runs only when the popup invokes its close callback.
        ShopRewardPopup.Show(rewardList.ToArray(), popup =>
        {
            if (completeListener != null) completeListener();
        });


    }

    /// <summary>
    /// 광고영상을 보여주고 골드를 보상
    /// </summary>
    public static void ShowFreeGoldRewardedVideo(UIButton buttonAd, UITimeTracker timeTracker, int bundleGold, Action<bool> callback)
    {
        // callback must be non-null: it is called on every outcome, with false when the video
        // fails or the server result is null, and with true only after the reward popup closes.
        AdMobManager.ShowVideo((success) =>
        {
            if (success)
            {
                // NetWait is entered around the server call and exited before the result is
                // examined, on both branches.
                NetWait.Enter(buttonAd);
                PlayFabService.Execute("UpdateAdReward", // 강제로 광고보상 한 것을 처리함
                    new { key = EnumRecordTimeKey.FreeGoldAdRewardTime }, result => {
                        NetWait.Exit(buttonAd);

                        if (result != null)
                        {
                            var serverTime = result.GetDateTimeValue("ServerTime");
                            // The cooldown start is the server's time when it returns one,
                            // otherwise the device's UTC time; InitFreeGoldRewardedVideo reads
                            // this value back.
                            PlayerPrefs.SetString("LastShopVideoRewardTime", 
                                serverTime != null ? serverTime.Value.ToString() : DateTime.UtcNow.ToString());

                            // Gold is added locally only after the server accepted the reward.
                            GameApp.User.AddItem(TypeID.TID_GOLD, bundleGold);
                            PlayFabService.WriteEvent("player_rewarded_video", new { location = "Shop", reward_value = bundleGold });
                            
                            buttonAd.isEnabled = false;
                            timeTracker.SetActive(true);

                            // The visible countdown starts from the device clock plus 300 seconds.
                            var selectedDateTime = DateTime.UtcNow.AddSeconds(kVideoAdRestoreSeconds);
                            timeTracker.SetTargetTimeUtc(selectedDateTime);

                            // AdCompleteReward is built from the same server result and supplies
                            // the rank bonuses shown with the gold.
                            var adCompleteReward = new AdCompleteReward(result);
                            ShowRewardPopup(TypeID.TID_GOLD, bundleGold, adCompleteReward, () =>
                            {
                                callback(true);
                            });
                        }
                        else
                        {
                            Log.Warning("Can't recieve UpdateAdReward");
                            callback(false);
                        }
                    }, true);
            }
            else
            {
                callback(false);
            }
        });
    }

    public static int UpdateBundle(ShopData shopData, int? bundleGold = null)
    {
        // Counts only items actually granted. Example: a bundle of gold plus 2 of another item
        // with bundleGold 500 grants 500 gold and the 2 items, and returns 2.
        int rewardCount = 0;
        var bundleItems = shopData.Bundle.Items;

        var rewardItems = new List<int>();
        var rewardItemCounts = new List<int>();
        for (int i = 0; i < bundleItems.Length; i++)
        {
            int itemTid = bundleItems[i].itemTid;
            rewardItems.Add(itemTid);

            switch(itemTid)
            {
                // 골드는 초기보상량에 좌우되지 않도록 한다
                case TypeID.TID_GOLD:
                    // Gold uses the caller's bundleGold instead of the bundle's own itemCount; a
                    // null or non-positive value logs an error and grants no gold.
                    if(bundleGold == null)
                    {
                        Log.Error("번들 아이템 골드의 값이 지정되지 않음. ShopData({0})", shopData.TID);
                        break;
                    }
                    if (bundleGold.Value > 0)
                    {
                        GameApp.User.AddItem(itemTid, bundleGold.Value);
                        rewardItemCounts.Add(bundleGold.Value);
                        ++rewardCount;
                    }
                    else
                    {
                        Log.Error("Bundle gold < 0 error ShopData({0})", shopData.TID);
                    }
                    break;

                default:
                    GameApp.User.AddItem(itemTid, bundleItems[i].itemCount);
                    rewardItemCounts.Add(bundleItems[i].itemCount);
                    ++rewardCount;
                    break;
            }
        }

        // The success message box opens only after the reward popup invokes its close callback.
        ShopRewardPopup.Show(rewardItems.ToArray(), rewardItemCounts.ToArray(), popup =>
        {
            DlgMessageBox.Show(Localization.Get("TEXT_PURCHASE_SUCCESS"), MessageBoxType.Ok, null, "OK", "TEXT_NOTICE", NGUIText.Alignment.Center);
        });

        return rewardCount;
    }

    // 인앱 결제하고 서버쪽에서 업데이트함. 어뷰징 방지.
    public static IEnumerator BuyPlatformStoreProduct(Component self, Product product, BuyType buyType, ShopData shopData, int? bundleGold = null, Action<bool> callback = null)
    {
        // NetWait is exited at the end on every path, including a failed purchase or failed
        // validation, before the callback runs.
        NetWait.Enter(self).SetAutoNetCheck(false, 15);
        yield return new WaitForFixedUpdate();

        bool purchaseSucceeded = false;

        bool keepWait = true;
        bool isSuccess = false;
        IAPManager IAP = UnityEngine.Object.FindObjectOfType<IAPManager>();
        Product purchasedProduct = null;

        // The store callback only sets flags; the WaitWhile below polls keepWait to resume the
        // coroutine once the callback has fired.
        IAP.BuyProduct(product, (bool success, Product purchased) =>
        {
            isSuccess = success;
            purchasedProduct = purchased;

            keepWait = false;
            Log.Trace("Unity IAP Result : {0}", success);
        });
        yield return new WaitWhile(() => keepWait);

        if (isSuccess)
        {
            bool verifyOK = false;
            // Validation is yielded so the code after it runs once it finishes; verifyOK and
            // purchaseSucceeded are set only inside its callback.
            yield return PlayFabService.ValidatePurchase(purchasedProduct, (success) =>
            {
                verifyOK = success;
                Log.Trace("IAP Server Validate Result : {0}", success);

                // Cash is synced from the server whether validation passed or failed.
                GameApp.User.ServerData.SyncCash();
                if (success == false) return;

                // Only package buy types grant their bundle here; other types show a cookie popup
                // below once validation has passed.
                if (buyType == BuyType.PlatformStorePackage ||
                    buyType == BuyType.EventPackage)
                {
                    UpdateBundle(shopData, bundleGold);
                }

                // Limited purchases are recorded locally and reported under the same key, and user
                // data is saved after the grants.
                if(RecordLimitedBuying(shopData))
                {
                    var key = MakeBuyRecordKey(shopData);
                    PlayFabService.CloudScriptUpdateStatistics(key);
                }

                GameApp.SaveUserData(true);
                purchaseSucceeded = true;
            });

            if (verifyOK)
            {
                Log.Event("player_buy_product")
                    .AddParameter("product_id", product.definition.id)
                    .AddParameter("currency", product.metadata.isoCurrencyCode)
                    .AddParameter("price", product.metadata.localizedPriceString)
                    .AddPlatform()
                    .End();

                // Non-package products are expected to carry cookies as their first bundle item;
                // only that first entry is shown, and any other case just logs a warning.
                if (buyType != BuyType.PlatformStorePackage &&
                    buyType != BuyType.EventPackage)    // Cookie Packages
                {
                    var bundle = shopData.Bundle.Items;
                    if (bundle != null && bundle.Length > 0)
                    {
                        if (bundle[0].itemTid == TypeID.TID_COOKIE)
                        {
                            ShopRewardPopup.Show(bundle[0].itemTid, bundle[0].itemCount, popup =>
                            {
                                DlgMessageBox.Show(Localization.Get("TEXT_PURCHASE_SUCCESS"), MessageBoxType.Ok, null, "OK", "TEXT_NOTICE", NGUIText.Alignment.Center);
                            });
                        }
                        else
                        {
                            Log.Warning("패키지의 번들아이템이 쿠키가 아니다.");
                        }
                    }
                    else
                    {
                        Log.Warning("패키지의 번들은 포함되어 있지 않습니다.");
                    }
                }
            }
        }

        NetWait.Exit(self);
        // Receives true only when server validation succeeded and its grant block ran.
        if (callback != null) callback(purchaseSucceeded);
    }
}
