/*
 * Operation extension whose Execute returns true at once. Running it reports success and changes
 * nothing in the view or the data. GetNewInstance returns a fresh AutoPush for each use.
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
    /// <summary>功能描述：自动推送单据
    ///  </summary>
    public class AutoPush : AbstractDynamicFormOperationExt
    {
        /// <summary>
        /// 功能描述：获取对象的新实例
        /// </summary>
        /// <returns></returns>
        public override Kingdee.BOS.Core.DynamicForm.IFormOperation GetNewInstance()
        {
            return new AutoPush();
        }
        /// <summary>
        /// 运行
        /// </summary>
        /// <returns></returns>
        public override bool Execute()
        {
            return true;
        }
    }
}
