using System;
using System.Security.Cryptography;
using System.Text;

namespace DorroNo.Cipher
{
    /// <summary>
    /// AES-256 of a text with a key string, as Base64. The key and IV come from the key string, so
    /// the same text and key always give the same cipher text.
    /// </summary>
    public static class AES
    {
        public static string Encrypt(string plainText, string key)
        {
            using (var aes = Create(key))
            using (var encryptor = aes.CreateEncryptor())
            {
                byte[] plain = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        public static string Decrypt(string cipherText, string key)
        {
            using (var aes = Create(key))
            using (var decryptor = aes.CreateDecryptor())
            {
                byte[] cipher = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        private static Aes Create(string key)
        {
            byte[] keyBytes = Encoding.UTF8.GetBytes(key);
            var aes = Aes.Create();
            aes.Key = SHA256.HashData(keyBytes);
            aes.IV = MD5.HashData(keyBytes);
            return aes;
        }
    }
}
