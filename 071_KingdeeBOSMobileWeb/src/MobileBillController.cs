/*
 * After the base service registration runs, the session manager also maps this request's service
 * name to the MobileController type.
 */
using Kingdee.BOS.Core.DynamicForm;
using System.Web;
using System.Web.Security;
using Kingdee.BOS.Core;
using Kingdee.BOS.Web;
using Kingdee.BOS.Core.Bill;

namespace Kingdee.BOS.Mobile.Web
{
    public class MobileBillController : MobileController
    {
        protected override void RegisterService()
        {
            base.RegisterService();
            this.SessionManager.AddService(this.parameter.ServiceName, typeof(MobileController));
        }
    }
}
