/*
 * Allocation operation for bills that adds nothing to AbstractAllocateOperation. Its constructor
 * only passes the view and the owning allocate operation to the base, so all behaviour comes from
 * the base class.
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
    public class BillAllocate : AbstractAllocateOperation
    {
        public BillAllocate(IDynamicFormView view, AbstractAllocate allocate) : base(view, allocate)
        {
        }
    }
}
