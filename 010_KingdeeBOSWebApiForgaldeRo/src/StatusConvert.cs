/*
 * Runs the inherited status conversion with a null parameter list, so only the resolved keys, the
 * current operation and Option reach SetBillStatus.
 */
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.DataEntity.Metadata.Service;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.WebApi.ForgaldeRo
{
    public class StatusConvert : AbstractStatusConvert
    {
        public override void Execute()
        {
            ServiceContext.OperationResult = ExecuteStatusConvert(null);
        }
    }
}
