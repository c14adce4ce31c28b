/*
 * Null-tolerant readers over PlayFab's JsonObject. Each getter checks for the key and a non-null
 * value before converting, and falls back to a default (null, false, 0 or an empty array) instead
 * of throwing. Scalar values are parsed from their ToString text. Deserialize re-serializes the
 * nested value with PlayFabSimpleJson and passes the text to Newtonsoft.Json to build a typed
 * object.
 */
using PlayFab.Json;
using System;
using Newtonsoft.Json;

namespace DorroNo.External
{
    /// <summary>
    /// 유요하지 않은 json 에 null ref exception 발생을 방지하기 위해
    /// PlayFab.SimpleJson 을 기반으로 구현.
    /// </summary>
    public static class SimpleJsonEx
    {
        public static DateTime? GetDateTimeValue(this JsonObject json, string key)
        {
            if (!json.ContainsKey(key))
                return null;

            var result = DateTime.MinValue;
            var value = json[key];
            // A present key whose text is not a date returns null, the same as a missing key.
            if (value != null && DateTime.TryParse(value.ToString(), out result))
                return result.ToUniversalTime();  // Client에서 ISO8601 포맷의 날짜를 DateTime으로 바꾸면 Local로 Kind가 설정되므로 변환처리.
            return null;
        }

        public static bool Contains(this JsonObject json, string key)
        {
            return json.ContainsKey(key);
        }

        public static bool GetBoolValue(this JsonObject json, string key)
        {
            if (!json.ContainsKey(key))
                return false;

            var value = false;
            var valueObject = json[key];
            if (valueObject != null)
                bool.TryParse(valueObject.ToString(), out value);
            return value;
        }

        public static int GetIntValue(this JsonObject json, string key)
        {
            if (!json.ContainsKey(key))
                return 0;

            var value = 0;
            var valueObject = json[key];
            if (valueObject != null)
                int.TryParse(valueObject.ToString(), out value);
            return value;
        }

        public static int[] GetIntArrayValue(this JsonObject json, string key)
        {
            if(!json.ContainsKey(key))
                return new int[0];

            var value = json[key];
            // The value's string form is deserialized as an int array.
            if (value != null)
                return JsonWrapper.DeserializeObject<int[]>(value.ToString());
            return new int[0];
        }

        public static double GetDoubleValue(this JsonObject json, string key)
        {
            if (!json.ContainsKey(key))
                return 0;

            double value = 0;
            var valueObject = json[key];
            if (valueObject != null)
                double.TryParse(valueObject.ToString(), out value);
            return value;
        }

        public static string GetStringValue(this JsonObject json, string key)
        {
            if (!json.ContainsKey(key))
                return null;

            var valueObject = json[key];
            if (valueObject != null)
                return valueObject.ToString();

            return null;
        }

        public static T Deserialize<T>(this JsonObject json, string key) where T : class
        {
            if (!json.ContainsKey(key))
                return null;

            var valueObject = json[key];
            if (valueObject != null)
            {
                // Turning the nested value back into JSON text lets Newtonsoft map it onto T.
                var jsonString = PlayFabSimpleJson.SerializeObject(valueObject);
                return JsonConvert.DeserializeObject<T>(jsonString);
            }
            return null;
        }

        public static T DeserializeSelf<T>(this JsonObject json) where T : class
        {
            // Uses the whole object's ToString as the JSON text; there is no key check or null
            // fallback here.
            var jsonString = json.ToString();
            return JsonConvert.DeserializeObject<T>(jsonString);
        }
    }
}
