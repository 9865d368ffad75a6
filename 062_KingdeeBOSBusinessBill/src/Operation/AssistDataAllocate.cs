/*
 * Declares an allocate operation for assist data that adds nothing to AbstractAllocateOperation;
 * it only passes the view and allocate object to the base constructor.
 */
using Kingdee.BOS.Business.Bill.Operation.Business;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class AssistDataAllocate : AbstractAllocateOperation
    {
        public AssistDataAllocate(IDynamicFormView view, AbstractAllocate allocate)
            : base(view, allocate)
        {

        }
    }
}
