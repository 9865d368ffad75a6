using System.Collections.Concurrent;
using System.Web;

namespace Kingdee.BOS.ServiceFacade.KDServiceFx
{
    /// <summary>
    /// 服务会话：请求带来的用户令牌及登录后的应用上下文
    /// </summary>
    public class KDServiceSession
    {
        private Context appContext;

        internal KDServiceSession(string token)
        {
            this.Token = token ?? string.Empty;
        }

        /// <summary>
        /// The user token the request brought (cookie kdservice-sessionid); empty when it brought none.
        /// Once a context is set, the user token of that context.
        /// </summary>
        public string Token { get; private set; }

        /// <summary>
        /// Setting a context with a user token makes that token the session's token and registers the
        /// session under it, so later requests bringing the token find the context again.
        /// </summary>
        public Context AppContext
        {
            get
            {
                return this.appContext;
            }
            set
            {
                this.appContext = value;
                if (value != null && !string.IsNullOrEmpty(value.UserToken))
                {
                    this.Token = value.UserToken;
                    SessionManager.Register(this);
                }
            }
        }

        /// <summary>
        /// A value kept in the ASP.NET session of the current request; null when absent.
        /// </summary>
        public string this[string key]
        {
            get
            {
                HttpContext current = HttpContext.Current;
                return current == null || current.Session == null ? null : current.Session[key] as string;
            }
        }

        public void Remove(string key)
        {
            HttpContext current = HttpContext.Current;
            if (current != null && current.Session != null)
            {
                current.Session.Remove(key);
            }
        }
    }

    /// <summary>
    /// 按用户令牌登记的服务会话
    /// </summary>
    public class SessionManager
    {
        private static readonly ConcurrentDictionary<string, KDServiceSession> sessions = new ConcurrentDictionary<string, KDServiceSession>();

        /// <summary>
        /// The session registered under the user token; null when none is.
        /// </summary>
        public static KDServiceSession GetByUserToken(string userToken)
        {
            KDServiceSession session;
            if (string.IsNullOrEmpty(userToken) || !sessions.TryGetValue(userToken, out session))
            {
                return null;
            }
            return session;
        }

        internal static void Register(KDServiceSession session)
        {
            sessions[session.Token] = session;
        }
    }
}
