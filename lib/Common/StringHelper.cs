/*
 * Removes a suffix only when the value ends with it; for example, ("106900011", "11") gives
 * "1069000". A null or empty value or suffix is returned unchanged.
 */
namespace Common
{
    public static class StringHelper
    {
        /// <summary>
        /// value 以 suffix 结尾时去掉该结尾（如接入号去掉扩展号），否则原样返回
        /// </summary>
        public static string TrimEnd(string value, string suffix)
        {
            if (string.IsNullOrEmpty(value) || string.IsNullOrEmpty(suffix) || !value.EndsWith(suffix))
                return value;
            return value.Substring(0, value.Length - suffix.Length);
        }
    }
}
