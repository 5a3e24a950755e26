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
    }
}
