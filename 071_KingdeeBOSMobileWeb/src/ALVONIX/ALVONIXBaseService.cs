/*
 * Holds the business Context and the current HttpContext given at construction; both stay settable
 * afterwards.
 */
using Kingdee.BOS;

namespace Kingdee.BOS.Mobile.Web.ALVONIX
{
    public class ALVONIXBaseService
    {
        public ALVONIXBaseService(Context context, System.Web.HttpContext webContext)
        {
            this.Context = context;
            this.WebContext = webContext;
        }

        public Context Context { get; set; }

        public System.Web.HttpContext WebContext { get; set; }
    }
}
