/*
 * Bill operation whose execution does nothing and always reports success by returning true.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class Share : AbstractBillOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new Share();
        }

        protected override bool ExecuteOperation()
        {
            return true;
        }
    }
}
