/*
 * Makes image captchas in two independent steps. IdentifyCode picks characters from a fixed
 * alphabet using a cryptographic random source. DrawIdentifyCode draws a given code on a noisy
 * white PNG and writes that image straight into the current HTTP response.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using System.Web;

namespace Common
{
    /// <summary>
    /// 图片验证码
    /// </summary>
    public static class Identify
    {
        private const string Chars = "23456789ABCDEFGHJKLMNPQRSTUVWXYZ";

        /// <summary>
        /// 生成指定长度的验证码
        /// </summary>
        public static string IdentifyCode(int length)
        {
            byte[] buffer = new byte[length];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                rng.GetBytes(buffer);
            char[] code = new char[length];
            for (int i = 0; i < length; i++)
                code[i] = Chars[buffer[i] % Chars.Length];
            return new string(code);
        }

        /// <summary>
        /// 把验证码画成 PNG 图片写到当前响应，文字从 (x, y) 开始
        /// </summary>
        public static void DrawIdentifyCode(string code, int x, int y)
        {
            Random random = new Random();
            // The width is 16 px per character plus an x margin on each side, and the height is 20
            // px plus a y margin on each side. A 4-character code at x=5, y=5 gives a 74×30 image.
            using (Bitmap image = new Bitmap(x * 2 + code.Length * 16, y * 2 + 20))
            using (Graphics g = Graphics.FromImage(image))
            using (Font font = new Font(FontFamily.GenericSansSerif, 14, FontStyle.Bold))
            {
                g.Clear(Color.White);
                for (int i = 0; i < 10; i++)
                    g.DrawLine(Pens.Silver, random.Next(image.Width), random.Next(image.Height), random.Next(image.Width), random.Next(image.Height));
                for (int i = 0; i < code.Length; i++)
                    g.DrawString(code[i].ToString(), font, Brushes.DarkBlue, x + i * 16, y + random.Next(-3, 3));
                using (MemoryStream ms = new MemoryStream())
                {
                    image.Save(ms, ImageFormat.Png);
                    // This needs an active HttpContext. Buffered content is cleared first so that
                    // earlier output does not come before the PNG bytes.
                    HttpResponse response = HttpContext.Current.Response;
                    response.ClearContent();
                    response.ContentType = "image/png";
                    response.BinaryWrite(ms.ToArray());
                }
            }
        }
    }
}
