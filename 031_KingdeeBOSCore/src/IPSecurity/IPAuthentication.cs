/*
 * Holds the process-wide IIPAuthentication instance in a static field and routes
 * IsAuthedHttpRequest checks to it. Used as an instance in its own right, it reports checking as
 * disabled and lets every address through.
 */
using System.Web;
using Kingdee.BOS.Core.IPSecurity.Rule;

namespace Kingdee.BOS.Core.IPSecurity
{
    /// <summary>
    /// IPAuthentication
    /// IP访问授权
    /// </summary>
    internal class IPAuthentication : IIPAuthentication
    {
        /// <summary>
        /// IP验证
        /// </summary>
        private static IIPAuthentication _current = null;
        /// <summary>
        /// Gets the current.
        /// </summary>
        protected static IIPAuthentication Current
        {
            get { return IPAuthentication._current; }
        }
        /// <summary>
        /// Initializes static members of the <see cref="IPAuthentication"/> class.
        /// </summary>
        static IPAuthentication()
        {
            // Starts with no instance registered, so GetCurrentIPAuthentication returns null until
            // SetCurrentIPAuthentication is called.
            _current = null;
        }
        /// <summary>
        /// Gets the current.
        /// </summary>
        /// <returns></returns>
        public static IIPAuthentication GetCurrentIPAuthentication()
        {
            return _current;
        }
        /// <summary>
        /// 设置当前访问授权接口实例
        /// </summary>
        /// <param name="instance"></param>
        public static void SetCurrentIPAuthentication(IIPAuthentication instance)
        {
            // Null is ignored, so a registered instance can be replaced but never cleared.
            if (instance == null)
            {
                return;
            }
            _current = instance;
        }
        /// <summary>
        /// 是否通过授权（判断HTTP请求授权检查）
        /// </summary>
        /// <param name="strIPAddress"></param>
        /// <returns></returns>
        public static bool IsAuthedHttpRequest(string strIPAddress)
        {
            // Delegates to whichever instance was registered last.
            return _current.IsAuthed(strIPAddress);
        }

        /// <summary>
        /// 是否开启IP授权验证（判断是否开放检查）
        /// </summary>
        public bool IsEnabled
        {
            // Always false for this class. The property is not virtual, so a subclass cannot
            // override it.
            get { return false; }
        }
        /// <summary>
        /// 验证是否通过
        /// </summary>
        /// <param name="strIPAddress"></param>
        /// <returns></returns>
        public virtual bool IsAuthed(string strIPAddress)
        {
            // Virtual, so a subclass can narrow access; by default every address passes.
            return true;
        }

    }
}
