/*
 * Cancel-allocation worker for bills with no members of its own. CancelAllocate.GetAllocate
 * creates it when the form's ElementType is 100, and all behaviour comes from
 * AbstractAllocateOperation.
 */
using Kingdee.BOS.Business.Bill.Operation.Business;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Log;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class BillCancelAllocate : AbstractAllocateOperation
    {
        public BillCancelAllocate(IDynamicFormView view, AbstractAllocate allocate) : base(view, allocate)
        {
        }
    }
}
