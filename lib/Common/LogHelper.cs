/*
 * Logs an exception's full ToString text, after a local timestamp, to standard error.
 */
using System;

namespace Common
{
    /// <summary>
    /// 错误日志：写入站点的错误输出（run/fastcgi.log）
    /// </summary>
    public static class LogHelper
    {
        public static void Error(Exception e)
        {
            Console.Error.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + e);
        }
    }
}
