/*
 * Hashes and checks passwords stored in one of three forms picked by an isEncryption value:
 * plaintext, 32-character lowercase hex MD5 of the UTF-8 bytes, or salted PBKDF2-SHA256.
 * HashPassword draws a random 16-byte salt, derives 32 bytes with Pbkdf2 at 10000 iterations and
 * stores Base64 of salt then hash (48 bytes, 64 characters). CheckPassword splits that value back
 * at byte 16 and derives the hash again. A null password or text counts as an empty string.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Common
{
    public static class DataHelper
    {
        /// <summary>
        /// 字符串 UTF-8 编码的 MD5，32 位小写十六进制
        /// </summary>
        public static string MD5Hex(string text)
        {
            using (MD5 md5 = MD5.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? "")))
                    sb.Append(b.ToString("x2"));
                return sb.ToString();
            }
        }

        /// <summary>
        /// 口令的加盐散列（IS_ENCRYPTION=2）：PBKDF2-SHA256，随机 16 字节盐，Base64(盐 + 32 字节散列)
        /// </summary>
        public static string HashPassword(string password)
        {
            byte[] salt = new byte[16];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                rng.GetBytes(salt);
            byte[] all = new byte[48];
            salt.CopyTo(all, 0);
            Pbkdf2(password, salt).CopyTo(all, 16);
            return Convert.ToBase64String(all);
        }

        /// <summary>
        /// 按存储方式校验口令：IS_ENCRYPTION=2 加盐散列，1 MD5，0 明文
        /// </summary>
        public static bool CheckPassword(string password, string stored, int isEncryption)
        {
            if (isEncryption == 1) return stored == MD5Hex(password);
            // Any value other than 1 or 2, including 0, falls through to a plain string
            // comparison.
            if (isEncryption != 2) return stored == password;
            byte[] all = Convert.FromBase64String(stored ?? "");
            if (all.Length != 48) return false;
            byte[] salt = new byte[16];
            Array.Copy(all, salt, 16);
            byte[] hash = Pbkdf2(password, salt);
            int diff = 0;
            // Every one of the 32 byte pairs is XORed into diff, so the loop never stops early and
            // diff stays 0 only when all bytes match.
            for (int i = 0; i < 32; i++) diff |= hash[i] ^ all[16 + i];
            return diff == 0;
        }

        private static byte[] Pbkdf2(string password, byte[] salt)
        {
            using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(password ?? ""), salt, 10000, HashAlgorithmName.SHA256))
                return kdf.GetBytes(32);
        }
    }
}
