/*
 * Save handler; it adds nothing, so saving uses the base flow.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Mobile.PlugIn;

namespace Kingdee.BOS.Mobile.Web.OperationHandlers
{
    public class SaveOperationHandler : AbstractOperationHandler
    {
    }
}
