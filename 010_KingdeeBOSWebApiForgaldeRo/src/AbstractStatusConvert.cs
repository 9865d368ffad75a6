/*
 * Base for web operations that change a record's status: GetPKs resolves the request's ids or
 * numbers through OperationUtil.GetPKValues, and ExecuteStatusConvert sends them with the caller's
 * parameter list to BusinessDataServiceHelper.SetBillStatus. When no key is found it returns a
 * failure result instead.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.OperationWebService;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using System.Collections.Generic;

namespace Kingdee.BOS.WebApi.ForgaldeRo
{
    public abstract class AbstractStatusConvert : OperationWebServiceBase
    {
        private List<KeyValuePair<object, object>> pkEntryIds = new List<KeyValuePair<object, object>>();

        protected object[] SelectedIDs { get; set; }


        /// <summary>
        /// 得到主键
        /// </summary>
        /// <returns></returns>
        protected virtual List<KeyValuePair<object, object>> GetPKs()
        {
            // Also stores the resolved ids in SelectedIDs as a side effect, so subclasses can read
            // them after this call.
            SelectedIDs = OperationUtil.GetPKValues(ServiceContext, Model);
            var pks = new List<KeyValuePair<object, object>>();
            if (SelectedIDs == null || SelectedIDs.Length == 0)
            {
                return pks;
            }
            for (int i = 0; i < SelectedIDs.Length; i++)
            {
                // Each id is paired with an empty second value, one pair per id, in request order,
                // with duplicates kept.
                pks.Add(new KeyValuePair<object, object>(SelectedIDs[i], ""));
            }
            return pks;
        }



        /// <summary>
        /// 执行状态流转
        /// </summary>
        /// <param name="paras"></param>
        /// <returns></returns>
        protected IOperationResult ExecuteStatusConvert(List<object> paras)
        {
            IOperationResult result;
            List<KeyValuePair<object, object>> pks = GetPKs();
            // An empty key list ends here with a failure result carrying a localized message, so
            // SetBillStatus is never called without keys.
            if (pks.Count == 0)
            {
                result = new OperationResult();
                result.IsSuccess = false;
                result.OperateResult.Add(new OperateResult { SuccessStatus = false, Message = ResManager.LoadKDString("没有查询到任何数据，请检查查询条件。", "0022915000002841", SubSystemType.BOS) });
                return result;
            }
            result = BusinessDataServiceHelper.SetBillStatus(Model.Context, Model.BusinessInfo, pks, paras, ServiceContext.FormOperation.Operation, Option);
            return result;
        }


    }
}
