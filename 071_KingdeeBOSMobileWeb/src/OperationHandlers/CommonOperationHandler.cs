/*
 * Uses the inherited base invocation flow unchanged and adds no behaviour.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Mobile.Web.OperationHandlers
{
    public class CommonOperationHandler : AbstractOperationHandler
    {
    }
}
