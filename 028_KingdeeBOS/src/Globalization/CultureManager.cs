/*
 * Exposes the calling thread's culture, so the value differs per thread and follows any change
 * made to that thread's culture.
 */
using System.Globalization;
using System.Threading;

namespace Kingdee.BOS.Globalization
{
    /// <summary>
    /// 当前区域设置
    /// </summary>
    public static class CultureManager
    {
        /// <summary>
        /// 当前线程的区域设置
        /// </summary>
        public static CultureInfo CurrentCulture
        {
            get { return Thread.CurrentThread.CurrentCulture; }
        }
    }
}
