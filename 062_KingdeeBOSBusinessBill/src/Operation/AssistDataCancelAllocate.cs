/*
 * Declares an operation for cancelling assist data allocation that adds nothing to
 * AbstractAllocateOperation; it only passes the view and allocate object to the base constructor.
 */
using Kingdee.BOS.Business.Bill.Operation.Business;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class AssistDataCancelAllocate : AbstractAllocateOperation
    {
        public AssistDataCancelAllocate(IDynamicFormView view, AbstractAllocate allocate)
            : base(view, allocate)
        {

        }
    }
}
