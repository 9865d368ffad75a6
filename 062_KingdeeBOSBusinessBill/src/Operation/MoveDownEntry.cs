/*
 * This entry operation's execute step changes nothing and reports success; GetNewInstance returns
 * a new instance on each call.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class MoveDownEntry : AbstractEntryOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new MoveDownEntry();
        }

        protected override bool ExecuteOperation()
        {
            return true;
        }
    }
}
