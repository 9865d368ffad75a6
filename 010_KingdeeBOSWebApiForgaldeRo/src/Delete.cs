/*
 * Deletes records in one batch. The ids come from OperationUtil.GetPKValues, which reads the
 * comma-separated Ids string first and falls back to Numbers. They are passed with the bill's
 * business info and Option to BusinessDataServiceHelper.Delete.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.WebApi.ForgaldeRo
{
    /// <summary>
    /// 删除服务。
    /// 删除操作根据Ids属性或Numbers列表对服务端的数据进行批量或单个删除操作，示例：
    /// 按Id删除多条：{"Ids":"100082,100081"}
    /// 按Id删除单条：{"Ids":"100082"}
    /// 按编码批量删除：{"Numbers":["BOM2015022900001","BOM2015022900003","BOM2015022900005","BOM2015022900007"]}
    /// 按编码删除单条：{"Numbers":["BOM2015022900001"]}，{"Numbers":"BOM2015022900001"}
    /// </summary>
    public class Delete : OperationWebServiceBase
    {
        /// <summary>
        /// Execute
        /// </summary>
        public override void Execute()
        {
            // Use Request And get OPERATION PKIDs. 
            object[] ids = OperationUtil.GetPKValues(this.ServiceContext, Model);
            // validate id
            if (ids == null || ids.Length == 0)
            {
                // When nothing resolves, for example Numbers that match no record, a failure
                // result with a localized message is set and the delete call is skipped.
                this.ServiceContext.OperationResult = new OperationResult();
                this.ServiceContext.OperationResult.IsSuccess = false;
                this.ServiceContext.OperationResult.OperateResult.Add(new OperateResult { SuccessStatus = false, Message = ResManager.LoadKDString("没有删除到任何数据，请检查删除条件。", "0022915000002842", SubSystemType.BOS) });
                return;
            }
            // operation
            this.ServiceContext.OperationResult = BusinessDataServiceHelper.Delete(Model.Context,
                BillBusinessInfo, ids, Option, "");
        }
    }
}
