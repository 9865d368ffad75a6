using System.Collections.Generic;
using Kingdee.BOS.BusinessEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;

namespace Kingdee.BOS.Contracts
{
	/// <summary>
	/// 业务单据自动分配基础资料支撑接口
	/// </summary>
	public interface IBaseDataControlPolicyService
    {
        /// <summary>
        /// 扩展BatchSave方法
        /// </summary>
        /// <param name="targetOrgItems">分配组织数据行集合</param>
        /// <param name="updateTargetOrgIds">导入的目标组织</param>
        /// <param name="policyId">基础资料控制策略</param>
        void ExtendBatchSave(Context ctx, DynamicObjectCollection targetOrgItems, List<string> updateTargetOrgIds,
                            string policyId);
    }
}
