/*
 * Wraps the PlayFab client API for user data, CloudScript calls, player statistics, player events
 * and Google Play purchase validation. Coroutine methods turn callback calls into waits: a local
 * keepWaiting flag is cleared by the success or error handler, and a WaitWhile on it holds the
 * coroutine until then. The fire-and-forget Execute variants start those coroutines on
 * GameServiceManager.Instance. CloudScript results are normalized so callbacks get either the
 * returned JsonObject or null on failure. PlayFabEventLogger forwards analytics events to
 * WriteEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using UnityEngine.Purchasing;
using DataModel;

namespace DorroNo.External
{
    /// <summary>
    /// IEventLogger adapter: each event becomes a PlayFab player event named after its category.
    /// </summary>
    public class PlayFabEventLogger : IEventLogger
    {
        public void OnEvent(string category, Dictionary<string, object> parameters)
        {
            PlayFabService.WriteEvent(category, parameters);
        }
    }

    public static class PlayFabService
    {
        #region USER DATA

        public static void GetUserReadOnlyData(string key, Action<bool, string> callback)
        {
            PlayFabClientAPI.GetUserReadOnlyData(new GetUserDataRequest { Keys = new List<string> { key } }, result =>
            {
                // A successful request without the key still reports true with a null value, so
                // callers tell "no data" from "request failed" by the bool.
                if (result.Data.ContainsKey(key))
                {
                    callback.Invoke(true, result.Data[key].Value);
                }
                else
                {
                    callback.Invoke(true, null);
                }
            }, err =>
            {
                // ServiceUnavailable is not logged as an error but still reports failure.
                if (err.Error != PlayFabErrorCode.ServiceUnavailable)
                {
                    Log.Error(err.ErrorMessage);
                }
                callback.Invoke(false, null);
            });
        }
        #endregion

        #region CLOUD SCRIPT
        public class LastHeartbeatResult
        {
            public int OfflineMinute;
            public bool Maintenance;
        }

        /// <summary>
        /// Returns before the callback fires; the coroutine runs on GameServiceManager.Instance,
        /// which must exist at this point.
        /// </summary>
        public static void Execute(string functionName, object param, Action<PlayFab.Json.JsonObject> callback, bool verbose = true)
        {
            var coroutine = ExecuteCloudScript(true, functionName, param, callback, verbose);
            GameServiceManager.Instance.StartCoroutine(coroutine);
        }

        /// <summary>
        /// Same as Execute, but the call is made with GeneratePlayStreamEvent false.
        /// </summary>
        public static void ExecuteWithoutPlayStreamEvent(string functionName, object param, Action<PlayFab.Json.JsonObject> callback, bool verbose = true)
        {
            var coroutine = ExecuteCloudScript(false, functionName, param, callback, verbose);
            GameServiceManager.Instance.StartCoroutine(coroutine);
        }

        /// <summary>
        /// 코루틴 버전
        /// </summary>
        public static IEnumerator ExecuteAync(string functionName, object param, Action<JsonObject> callback, bool verbose = true)
        {
            // Yielding the inner enumerator means the caller's coroutine resumes only after the
            // callback has run.
            yield return ExecuteCloudScript(true, functionName, param, callback, verbose);
        }

        public static IEnumerator ExecuteWithoutPlayStreamEventAync(string functionName, object param, Action<JsonObject> callback, bool verbose = true)
        {
            yield return ExecuteCloudScript(false, functionName, param, callback, verbose);
        }

        private static IEnumerator ExecuteCloudScript(bool playStreamEvent, string functionName, object param, Action<PlayFab.Json.JsonObject> callback, bool verbose)
        {
            var request = new ExecuteCloudScriptRequest()
            {
                FunctionName = functionName,
                FunctionParameter = param,
                RevisionSelection = CloudScriptRevisionOption.Live,
                GeneratePlayStreamEvent = playStreamEvent
            };

            var keepWaiting = true;
            PlayFabClientAPI.ExecuteCloudScript(request, result =>
            {
                // Cleared before any callback work so the waiting coroutine resumes whichever
                // branch runs below.
                keepWaiting = false;

                if (result == null)
                {
                    Log.Error("Server ExecuteCloudScript Error! result is null - {0}", functionName);
                    callback.Invoke(null);
                    return;
                }

                if (result.FunctionResult == null)
                {
                    // A null FunctionResult usually comes with result.Error set; if it does not,
                    // the message is logged as empty.
                    Log.Error("'{0}' has no result, {1}", functionName, result.Error != null ? result.Error.Message : null);
                    callback.Invoke(null);
                }
                else
                {
                    // CloudScript functions called through here are expected to return an object,
                    // since the result is cast to JsonObject.
                    var json = (PlayFab.Json.JsonObject)result.FunctionResult;

                    // Has Error?
                    var errStr = json.GetStringValue("Error");
                    // A script that returns an object with a non-empty Error field counts as a
                    // failure, and the callback gets null instead of the object.
                    if (!string.IsNullOrEmpty(errStr))
                    {
                        Log.Warning("'{0}' return Error, {1}", functionName, errStr);
                        callback.Invoke(null);
                    }
                    else
                    {
                        callback.Invoke(json);
                    }
                }

            }, error =>
            {
                keepWaiting = false;

                Log.Trace("'{0}' Failed", functionName);
                LogFailure(error);
                // Transport errors and script-level errors both reach the callback as null.
                callback.Invoke(null);
            });

            yield return new WaitWhile(() => keepWaiting);
        }

        /// <summary>
        /// Builds one statistic name per limited-edition shop record with
        /// ShopHelper.MakeBuyRecordKey, then fetches those player statistics from PlayFab. The
        /// callback receives the statistics list on success and null on failure.
        /// </summary>
        public static IEnumerator GetBuyLimitStatisticsAsync(Action<List<StatisticValue>> callback)
        {
            var statisticsNames = new List<string>();
            foreach (ShopData record in ServiceBase<DataService>.Instance.GetValues<ShopData>())
            {
                if (!ShopHelper.IsLimitedEdition(record))
                    continue;
                var key = ShopHelper.MakeBuyRecordKey(record);
                statisticsNames.Add(key);
            }

            var request = new GetPlayerStatisticsRequest
            {
                StatisticNames = statisticsNames
            };

            var keepWaiting = true;
            PlayFabClientAPI.GetPlayerStatistics(request, result =>
            {
                keepWaiting = false;

                Log.Trace("GetBuyLimitStatistics Succeeded");
                callback.Invoke(result.Statistics);
            }, error =>
            {
                keepWaiting = false;

                Log.Trace("GetBuyLimitStatistics Failed");
                LogFailure(error);

                callback.Invoke(null);
            });

            yield return new WaitWhile(() => keepWaiting);
        }

        /// <summary>
        /// 업데이트 결과를 참고하지 않는 요청.
        /// </summary>
        public static void CloudScriptUpdateStatistics(string keyName)
        {
            // The key name travels to the "UpdateStatistics" script in a property named IntData.
            var parameters = new
            {
                IntData = keyName
            };

            ExecuteWithoutPlayStreamEvent("UpdateStatistics", parameters, result =>
            {
                // N/A
            });
        }

        public static IEnumerator CloudScriptUpdateStatisticsAsync(string keyName, Action<int?> callback)
        {
            var parameters = new
            {
                IntData = keyName
            };

            // The callback gets the script's Value as an int, or null when the call failed;
            // GetIntValue turns a missing or unparsable Value into 0.
            yield return ExecuteWithoutPlayStreamEventAync("UpdateStatistics", parameters, result =>
            {
                if (result != null)
                {
                    var val = result.GetIntValue("Value");
                    callback.Invoke(val);
                }
                else
                {
                    callback.Invoke(null);
                }
            });
        }
        #endregion

        # region WRITE EVENT

        /// <summary>
        /// Fire-and-forget: the outcome is only logged, and nothing is reported back to the caller.
        /// </summary>
        public static void WriteEvent(string eventName, Dictionary<string, object> body)
        {
            var request = new WriteClientPlayerEventRequest()
            {
                EventName = eventName,
                Body = body
            };

            PlayFabClientAPI.WritePlayerEvent(request, result =>
            {
                Log.Trace("WriteEvent succeeded");
            }, error =>
            {
                Log.Trace("WriteEvent failed");
                LogFailure(error);
            });
        }

        public static void WriteEvent(string eventName, object body)
        {
            // Wraps any object under a single "Data" key; for example WriteEvent("x", 5) sends the
            // body {"Data": 5}.
            WriteEvent(eventName, new Dictionary<string, object> { { "Data", body } });
        }
        #endregion

        # region PURCHASE VALIDE
        /// <summary>
        /// Unity IAP receipt envelope; JsonUtility fills only [Serializable] types with public
        /// fields whose names match the JSON keys.
        /// </summary>
        [Serializable]
        private struct PurchaseReceipt
        {
            public string Store;
            public string Payload;
        }

        /// <summary>
        /// On Google Play the envelope's Payload is itself a JSON string carrying the purchase json
        /// and its signature.
        /// </summary>
        [Serializable]
        private struct GooglePurchasePayload
        {
            public string json;
            public string signature;
        }

        [Serializable]
        public struct GooglePurchaseJson
        {
            public string autoRenewing;
            public string orderId;
            public string packageName;
            public string productId;
            public string purchaseTime;
            public string purchaseState;
            public string developerPayload;
            public string purchaseToken;
        }

        public static IEnumerator ValidatePurchase(Product product, Action<bool> callback)
        {
            // A product without a receipt fails at once, without any PlayFab call.
            if (!product.hasReceipt)
            {
                Log.Error("No receipt product, {0}", product.definition.id);
                callback.Invoke(false);
                yield break;
            }

            var request = new ValidateGooglePlayPurchaseRequest();
            try
            {
                // Two-stage parse: the receipt envelope first, then its Payload string is parsed
                // again; any exception in either stage reports failure.
                var receipt = JsonUtility.FromJson<PurchaseReceipt>(product.receipt);
                var payload = JsonUtility.FromJson<GooglePurchasePayload>(receipt.Payload);
                var json = payload.json;
                var signature = payload.signature;

                request.ReceiptJson = json;
                request.Signature = signature;
                request.CurrencyCode = product.metadata.isoCurrencyCode;
                // The price is sent in hundredths: a localizedPrice of 1.99 becomes 199, and a
                // fraction beyond hundredths is truncated by the uint cast.
                request.PurchasePrice = (uint)(product.metadata.localizedPrice * 100);

            }
            catch (Exception e)
            {
                Log.Error(e.Message);
                callback.Invoke(false);
                yield break;
            }

            // Only the result handler sets success, so an error or validation failure leaves it
            // false.
            var success = false;
            var keepWaiting = true;
            PlayFabClientAPI.ValidateGooglePlayPurchase(request,
                result =>
                {
                    Log.Trace("ValidateGooglePlayPurchase succeeded");
                    success = true;
                    keepWaiting = false;
                },

                error =>
                {
                    Log.Trace("ValidateGooglePlayPurchase failed");
                    LogFailure(error);
                    keepWaiting = false;
                });

            yield return new WaitWhile(() => keepWaiting);
            // The callback runs after the wait, inside this coroutine, not inside the PlayFab
            // handler.
            callback.Invoke(success);
        }

        public static void LogFailure(PlayFabError error)
        {
            // Logs PlayFab's generated report together with the error code.
            Log.Warning("PlayFab Error: {0}({1})", error.GenerateErrorReport(), error.Error);
        }
        #endregion
    }
}
