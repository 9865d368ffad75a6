/*
 * Converts a byte array to a hex string without separators, lowercase by default: { 0x0A, 0xFF }
 * gives "0aff", or "0AFF" when toLowerCase is false.
 */
using System;

namespace Kingdee.BOS.Util
{
    public static class Hex
    {
        /// <summary>
        /// 字节数组转字符串
        /// </summary>
        /// <param name="data"></param>
        /// <param name="toLowerCase"></param>
        /// <returns></returns>
        public static string ToHexString(byte[] data, bool toLowerCase = true)
        {
            string tmpStr = BitConverter.ToString(data).Replace("-", string.Empty);
            return !toLowerCase ? tmpStr.ToUpperInvariant() : tmpStr.ToLowerInvariant();
        }
    }
}
