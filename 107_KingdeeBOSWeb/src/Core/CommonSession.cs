// Kingdee.BOS.Web (own logic): the session of a logged-in user, by user token: the application context and
// the page objects (SessionManager) of the user's open forms.
using System.Collections.Concurrent;

namespace Kingdee.BOS.Web.Core
{
    public class CommonSession
    {
        private static readonly ConcurrentDictionary<string, CommonSession> sessions = new ConcurrentDictionary<string, CommonSession>();

        public Context AppContext { get; private set; }

        public SessionManager SessionManager { get; private set; }

        public static void AddOrUpdateContext(string userToken, Context ctx)
        {
            sessions.AddOrUpdate(userToken, t => new CommonSession { AppContext = ctx, SessionManager = new SessionManager() }, (t, s) => { s.AppContext = ctx; return s; });
        }

        public static Context GetContext(string userToken)
        {
            CommonSession s = GetCurrent(userToken);
            return s == null ? null : s.AppContext;
        }

        public static CommonSession GetCurrent(string userToken)
        {
            CommonSession s;
            return userToken != null && sessions.TryGetValue(userToken, out s) ? s : null;
        }

        /// <summary>Logs the user of the token out: the token's session is dropped.</summary>
        public static void ClearUserSession(string userToken)
        {
            CommonSession s;
            sessions.TryRemove(userToken, out s);
        }
    }
}
