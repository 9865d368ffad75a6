using System;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.BusinessFlow.ServiceArgs
{
    /// <summary>
    /// 修改在办单据的审批流版本的返回结果
    /// </summary>
    [Serializable]
    public class ChangeInstancesVersionResult
    {
        /// <summary>
        /// 操作结果集
        /// </summary>
        public OperateResultCollection OperateResult { get; set; }
    }
}
