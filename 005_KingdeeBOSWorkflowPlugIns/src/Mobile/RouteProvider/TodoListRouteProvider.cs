/*
 * Mobile route hook for workflow to-do messages. It maps the incoming form id through
 * MobileServiceHelper, then picks list or form display by the mapped id and turns on XMobile
 * support. A null context or route info is logged and returned unchanged.
 */
using Kingdee.BOS.BusinessEntity.Mobile;
using Kingdee.BOS.Log;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Mobile.ServiceHelper;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile.RouteProvider
{
    public class TodoListRouteProvider : ICustomizeMobRouteProvider
    {
        public TranferInfo CustomizeRouteInfo(Context ctx, TranferInfo info)
        {
            if (ctx == null || info == null)
            {
                LoggerWithContext.Debug(ctx, "BOS MOBILE", string.Format("TodoListRouteProvider.CustomizeRouteInfo:{0}{1}", (ctx == null) ? " ctx is null" : string.Empty, (info == null) ? " info is null" : string.Empty));
                return info;
            }
            // The switch below tests the mapped id, not the incoming one.
            info.FormId = MobileServiceHelper.GetMobWfTodoListFormId(ctx, info.FormId);
            switch (info.FormId)
            {
                case "MOB_WFTodoList":
                case "MOB_WFDoneList":
                case "MOB_WFRunningList":
                    {
                        info.FormType = "mobilelist";
                        break;
                    }
                case "MOB_WFTodoListEdit":
                case "MOB_WFListEdit":
                    {
                        info.FormType = "mobileform";
                        break;
                    }
                default:
                    {
                        info.FormType = "mobileform";
                        break;
                    }
            }
            info.SupportXMobile = true;
            return info;
        }
    }
}
