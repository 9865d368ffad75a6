/*
 * Looks up a MIME type from a file name's extension through System.Web's MimeMapping, passing an
 * empty name when given null.
 */
using System.Web;

namespace Kingdee.BOS.Util
{
    /// <summary>
    /// 文件的MIME类型
    /// </summary>
    public static class MimeMappingUtils
    {
        /// <summary>
        /// 按扩展名取MIME类型，不认识的为application/octet-stream
        /// </summary>
        public static string GetMimeMapping(string fileName)
        {
            return MimeMapping.GetMimeMapping(fileName ?? string.Empty);
        }
    }
}
