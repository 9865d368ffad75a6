// Kingdee.BOS.Web (own logic): base of the site's pages: the application context of the logged-in user,
// kept in the ASP.NET session.
using System.Web.UI;

namespace Kingdee.BOS.Web.Core
{
    public abstract class AbstractPage : Page
    {
        public const string AppContextKey = "kd_appcontext";

        public Context AppContext
        {
            get { return this.Session == null ? null : this.Session[AppContextKey] as Context; }
            set { this.Session[AppContextKey] = value; }
        }
    }
}
