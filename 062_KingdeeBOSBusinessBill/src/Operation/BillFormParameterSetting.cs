/*
 * Operation extension that skips the permission check and whose Execute returns true. Running it
 * reports success regardless of the user's rights.
 */
using Kingdee.BOS.Log;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.FileServer.Core;
using Kingdee.BOS.FileServer.ProxyService;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper.Excel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Excel;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>功能描述：打开单据表单参数设置
    ///  </summary>
    public class BillFormParameterSetting : AbstractDynamicFormOperationExt
    {
        public override Kingdee.BOS.Core.DynamicForm.IFormOperation GetNewInstance()
        {
            return new BillFormParameterSetting();
        }

        /// <summary>
        /// Returning true without looking at result lets the operation proceed for any user.
        /// </summary>
        protected override bool DoAuthPermission(Kingdee.BOS.Core.DynamicForm.IOperationResult result)
        {
            return true;
        }
        public override bool Execute()
        {
            // The as cast yields null for views that are not bill views; Execute returns true
            // either way.
            IBillView billView = this.View as IBillView;
            return true;
        }
    }
}
