/*
 * Static wrapper that forwards a batch save of target-organization rows for a control policy to
 * IBaseDataControlPolicyService. The service is closed in a finally block, so it is released even
 * when the save throws.
 */
using System.Collections.Generic;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Cache;

namespace Kingdee.BOS.ServiceHelper
{
    /// <summary>
    /// 基础资料策略管控服务接口
    /// </summary>
    public class BaseDataControlPolicyServiceHelper
    {
        /// <summary>
        /// 扩展保存
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="targetOrgItems"></param>
        /// <param name="updateTargetOrgIds"></param>
        /// <param name="policyId"></param>
        public static void ExtendBatchSave(Context ctx, DynamicObjectCollection targetOrgItems, List<string> updateTargetOrgIds, string policyId)
        {
            var service = ServiceFactory.GetService<IBaseDataControlPolicyService>(ctx);
            try
            {
                // Arguments pass through unchanged, and the method returns nothing, so failures
                // show only as exceptions.
                service.ExtendBatchSave(ctx, targetOrgItems, updateTargetOrgIds, policyId);
            }
            finally
            {
                ServiceFactory.CloseService(service);
            }
        }
    }
}
