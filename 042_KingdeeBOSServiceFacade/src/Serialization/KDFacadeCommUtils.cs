using System;
using System.Text;

namespace Kingdee.BOS.ServiceFacade
{
    /// <summary>
    /// 服务门面公共方法：握手标识（应答头 pvfgsdhsfg）在头中以 Base64 传送，保存时为原文
    /// </summary>
    public static class KDFacadeCommUtils
    {
        public static string BlurKDHSFGID(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return id;
            }
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(id));
        }

        /// <summary>
        /// Text that is not Base64 is kept as it came.
        /// </summary>
        public static string UnblurKDHSFGID(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(text));
            }
            catch (FormatException)
            {
                return text;
            }
        }
    }
}
