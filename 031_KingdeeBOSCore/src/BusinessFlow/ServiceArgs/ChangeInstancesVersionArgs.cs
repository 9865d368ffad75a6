using System;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.BusinessFlow.ServiceArgs
{
    /// <summary>
    /// 修改在办单据的审批流版本的参数
    /// </summary>
    [Serializable]
    public class ChangeInstancesVersionArgs
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="instanceIds">审批流实例Ids</param>
        /// <param name="oldFlowId">原审批流内码</param>
        /// <param name="newFlowId">新审批流内码</param>
        public ChangeInstancesVersionArgs(string[] instanceIds, string oldFlowId, string newFlowId)
        {
            // The arrays and IDs are stored as passed, with no null or empty checks; the service
            // receiving them must handle those cases.
            this.InstanceIds = instanceIds;
            this.OldFlowId = oldFlowId;
            // This moves the listed instances from OldFlowId to NewFlowId.
            this.NewFlowId = newFlowId;
        }

        /// <summary>
        /// 审批流实例内码数组
        /// </summary>
        public String[] InstanceIds { get; set; }

        /// <summary>
        /// 原来的审批流内码
        /// </summary>
        public String OldFlowId { get; set; }

        /// <summary>
        /// 新的审批流内码
        /// </summary>
        public String NewFlowId { get; set; }
    }
}
