/*
 * Runs Save's request mapping, stores the bill as a draft instead of saving it, and builds the
 * same response.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;

namespace Kingdee.BOS.WebApi.ForgaldeRo
{
    public class Draft : Save
    {
        public override void Execute()
        {
            this.Revole();
            ServiceContext.OperationResult = (Model as IBillModel).Draft(Option);
            this.HandlerResult();
        }
    }
}
