/*
 * Both methods hand the hashing to the ToMD5String extension; GetMD5UPString only upper-cases that
 * result with the invariant culture, so the two differ only in letter case.
 */
namespace Kingdee.BOS.Util
{
    /// <summary>
    /// MD5计算
    /// </summary>
    public static class MD5ComputeUtil
    {
        /// <summary>
        /// UTF-8文本的MD5值（32位大写十六进制）
        /// </summary>
        public static string GetMD5UPString(string value)
        {
            return value.ToMD5String().ToUpperInvariant();
        }

        /// <summary>
        /// UTF-8文本的MD5值（32位小写十六进制）
        /// </summary>
        public static string MDString(string value)
        {
            return value.ToMD5String();
        }
    }
}
