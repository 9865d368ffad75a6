/*
 * This entry operation's execute step does no work of its own and reports success; GetNewInstance
 * returns a new instance on each call.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class MoveUpEntry : AbstractEntryOperation
    {
        public override IFormOperation GetNewInstance()
        {
            return new MoveUpEntry();
        }

        protected override bool ExecuteOperation()
        {
            return true;
        }
    }
}
