/*
 * Static wrappers over the bill number rule service for back-data use, exposing two
 * CheckRuleForBackData overloads that differ in argument types and return type. Both obtain the
 * service through ServiceFactory.GetBillNoRuleService rather than the generic GetService, and both
 * close it in a finally block.
 */
using System;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Contracts.BillCodeRule;
using Kingdee.BOS.Core.CodeRule;

namespace Kingdee.BOS.ServiceHelper.BillCodeRule
{
    public static class BillNoRuleServiceHelper
    {
        #region 业务对象备份专用，后台经常使用的单据编码服务

        /// <summary>
        /// 检查是否业务对象备份使用
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="fieldKey">检查编码</param>
        /// <param name="value">检查日期</param>
        /// <returns>每次检查只返回当前的业务规则，其他的在备份任务的时候开启调用</returns>
        public static string CheckRuleForBackData(Context ctx, string formId, string fieldKey, DateTime value)
        {
            var service = ServiceFactory.GetBillNoRuleService(ctx);
            try
            {
                // This overload ends in a DateTime and returns a string, while the ruleId overload
                // below returns a bool. Overload resolution picks this one whenever the last
                // argument is a DateTime.
                return service.CheckRuleForBackData(ctx, formId, fieldKey, value);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }

        /// <summary>
        /// 根据给定的规则是否满足备份条件
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <param name="ruleId"></param>
        /// <param name="fieldKey">待检查编码</param>
        /// <returns></returns>
        public static bool CheckRuleForBackData(Context ctx, string formId, string ruleId, string fieldKey)
        {
            var service = ServiceFactory.GetBillNoRuleService(ctx);
            try
            {
                // formId, ruleId and fieldKey are all strings, so argument order matters: swapping
                // ruleId and fieldKey still compiles but sends the wrong values.
                return service.CheckRuleForBackData(ctx, formId, ruleId,fieldKey);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
        #endregion
    }
}
