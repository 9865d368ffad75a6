/*
 * Chooses which cancel-allocation worker handles the current form, using the list's bill
 * BusinessInfo or the view's own. Each worker receives the view and this operation, so it can call
 * back for things such as showing results. A form matching none of the cases gets null.
 * GetNewInstance returns a fresh CancelAllocate.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Business.Bill.Operation.Business;


namespace Kingdee.BOS.Business.Bill.Operation
{
    public class CancelAllocate : AbstractAllocate
    {
        protected override IAllocate GetAllocate()
        {
            BusinessInfo bizInfo = (this.View is IListView) ? ((IListView)(this.View)).BillBusinessInfo : this.View.BusinessInfo;
            // The form Id is tested before ElementType, so BOS_ASSISTANTDATA_DETAIL, compared
            // case-insensitively, always gets AssistDataCancelAllocate whatever its ElementType.
            if (StringUtils.EqualsIgnoreCase(bizInfo.GetForm().Id, "BOS_ASSISTANTDATA_DETAIL"))
            {
                AssistDataCancelAllocate assistData = new AssistDataCancelAllocate(this.View, this);
                return assistData;
            }
            // ElementType 400 selects BaseDataCancelAllocate and 100 selects BillCancelAllocate;
            // any other value falls through to null.
            if (bizInfo.GetForm().ElementType == 400)
            {
                BaseDataCancelAllocate baseData = new BaseDataCancelAllocate(this.View, this);
                return baseData;
            }
            if (bizInfo.GetForm().ElementType == 100)
            {
                BillCancelAllocate bill = new BillCancelAllocate(this.View, this);
                return bill;
            }
            return null;
        }

        public override IFormOperation GetNewInstance()
        {
            return new CancelAllocate();
        }
    }
}
