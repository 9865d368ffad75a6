/*
 * Recomputes the view's form control information by setting IsRefresh on the open parameter and
 * then refreshing the view; it always reports success.
 */
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.List;

namespace Kingdee.BOS.Business.Bill.Operation
{
    public class Refresh : AbstractBillOperation
    {
        /// <summary>
        /// 刷新操作
        /// </summary>
        /// <returns></returns>
        protected override bool ExecuteOperation()
        {
            // 刷新操作时要对动态表单的控制信息进行重新计算
            this.View.OpenParameter.SetCustomParameter("IsRefresh", true);
            // The flag is already set on the open parameter when this refresh runs.
            this.View.Refresh();

            return true;
        }

        public override IFormOperation GetNewInstance()
        {
            return new Refresh();
        }
    }
}
