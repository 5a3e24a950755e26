/*
 * Parses an integer leniently: null, non-numeric or out-of-range text gives 0 instead of an
 * exception.
 */
namespace Common
{
    public static class TypeConvert
    {
        /// <summary>
        /// 转为整数，不能转换时为 0
        /// </summary>
        public static int ToInt32(string value)
        {
            int result;
            return int.TryParse(value, out result) ? result : 0;
        }
    }
}
