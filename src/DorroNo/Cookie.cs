/*
 * Keeps string, float and int values under string keys. The values are read lazily from one file
 * in Unity's temporary cache folder and written back whole. The file text goes through Cipher.AES
 * with CookieData.Hash, then through Json.NET, in both directions. Set and Delete calls change
 * only the in-memory copy until Save runs, except DeleteAll, which removes the file at once.
 */
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace DorroNo
{
    public static class Cookie
    {
        private class CookieData
        {
            public static readonly string FilePath = Application.temporaryCachePath + "/cookiedata.xyz";
            public static readonly string Hash = "COOKIE_ENCRYPTION_KEY_PLACEHOLDER";

            /// <summary>
            /// Each type has its own dictionary, so one key can hold a string, a float and an int
            /// at the same time. SetInt("a", 1) followed by GetFloat("a") returns the float default
            /// 0.
            /// </summary>
            public Dictionary<string, string> StrDB = new Dictionary<string, string>();
            public Dictionary<string, float> FloatDB = new Dictionary<string, float>();
            public Dictionary<string, int> IntDB = new Dictionary<string, int>();
        }

        private static CookieData mData;

        /// <summary>
        /// The file is read and decrypted only on the first access while mData is null. Later calls
        /// reuse the same object until DeleteAll replaces it.
        /// </summary>
        private static CookieData Data
        {
            get
            {
                if (mData == null)
                {
                    if (File.Exists(CookieData.FilePath))
                    {
                        var encryptedJson = File.ReadAllText(CookieData.FilePath);
                        var json = Cipher.AES.Decrypt(encryptedJson, CookieData.Hash);
                        mData = JsonConvert.DeserializeObject<CookieData>(json);
                    }
                    else
                    {
                        mData = new CookieData();
                    }
                }

                return mData;
            }
        }

        public static void DeleteAll()
        {
            if (File.Exists(CookieData.FilePath))
            {
                File.Delete(CookieData.FilePath);
            }

            // The cached object is reset as well as the file, so reads after DeleteAll don't
            // return the deleted values.
            mData = new CookieData();
        }

        public static void DeleteKey(string key)
        {
            // The key is removed from all three dictionaries. Remove on a missing key returns
            // false without throwing, and the change is not written until Save.
            Data.StrDB.Remove(key);
            Data.FloatDB.Remove(key);
            Data.IntDB.Remove(key);
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            float value;
            // A missing key returns defaultValue and adds nothing to the store.
            if (Data.FloatDB.TryGetValue(key, out value))
            {
                return value;
            }

            return defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            if (Data.IntDB.TryGetValue(key, out value))
            {
                return value;
            }

            return defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            if (Data.StrDB.TryGetValue(key, out value))
            {
                return value;
            }

            return defaultValue;
        }

        public static bool HasKey(string key)
        {
            // Returns true if the key exists under any of the three types.
            return Data.StrDB.ContainsKey(key) ||
                   Data.FloatDB.ContainsKey(key) ||
                   Data.IntDB.ContainsKey(key);
        }

        public static void Save()
        {
            // Serializing through Data loads the existing file first if nothing has been read yet.
            // A Save with no prior access therefore rewrites the same contents rather than an
            // empty store.
            var json = JsonConvert.SerializeObject(Data, Formatting.None);
            var encryptedJson = Cipher.AES.Encrypt(json, CookieData.Hash);

            File.WriteAllText(CookieData.FilePath, encryptedJson);
        }

        public static void SetFloat(string key, float value)
        {
            // Inserts a new key or overwrites an existing one. The value stays in memory only
            // until Save.
            if (Data.FloatDB.ContainsKey(key))
            {
                Data.FloatDB[key] = value;
            }
            else
            {
                Data.FloatDB.Add(key, value);
            }
        }

        public static void SetInt(string key, int value)
        {
            if (Data.IntDB.ContainsKey(key))
            {
                Data.IntDB[key] = value;
            }
            else
            {
                Data.IntDB.Add(key, value);
            }
        }

        public static void SetString(string key, string value)
        {
            if (Data.StrDB.ContainsKey(key))
            {
                Data.StrDB[key] = value;
            }
            else
            {
                Data.StrDB.Add(key, value);
            }
        }
    }
}
