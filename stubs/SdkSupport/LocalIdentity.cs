// Stand-in support for the sign-in stand-ins (Facebook, Twitter, Google Play Games): the local
// identity a platform signs in with, derived from the machine's user and a GUID kept in the run's
// data folder so it stays the same across runs.
using System;
using System.IO;
using UnityEngine;

namespace StandIn.Sdk
{
    internal sealed class LocalIdentity
    {
        public string Key { get; private set; }
        public string Name { get; private set; }
        public string Email { get; private set; }
        public string AvatarUrl { get; private set; }

        /// <summary>A decimal number of the given length taken from the key (for numeric ids).</summary>
        public string Digits(int length)
        {
            var hex = Key;
            var digits = new System.Text.StringBuilder();
            for (int i = 0; digits.Length < length; ++i)
            {
                digits.Append(Convert.ToInt32(hex[i % hex.Length].ToString(), 16) % 10);
            }
            if (digits[0] == '0') digits[0] = '1';
            return digits.ToString();
        }

        public static LocalIdentity For(string platform)
        {
            var folder = Application.persistentDataPath;
            Directory.CreateDirectory(folder);
            var file = Path.Combine(folder, "signin-" + platform.ToLowerInvariant() + ".id");
            string key = File.Exists(file) ? File.ReadAllText(file).Trim() : string.Empty;
            if (key.Length != 32)
            {
                key = Guid.NewGuid().ToString("N");
                File.WriteAllText(file, key);
            }

            var name = Environment.UserName;
            if (string.IsNullOrEmpty(name)) name = "player";
            return new LocalIdentity
            {
                Key = key,
                Name = name,
                Email = (name + "@" + Environment.MachineName + ".local").ToLowerInvariant(),
                AvatarUrl = new Uri(Path.Combine(folder, "avatar-" + platform.ToLowerInvariant() + ".png")).AbsoluteUri,
            };
        }
    }
}
