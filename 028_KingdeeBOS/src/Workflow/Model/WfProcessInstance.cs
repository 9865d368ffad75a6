/*
 * Links a process instance id to the version definition that its activities read their lines from.
 */
using Kingdee.BOS.Workflow.Interface;

namespace Kingdee.BOS.Workflow.Model
{
    public class WfProcessInstance : IProcessInstance
    {
        /// <summary> 流程实例ID </summary>
        public string ProcessInstanceId { get; set; }

        /// <summary> 活动版本定义 </summary>
        public IProcessVersion VersionDefine { get; set; }
    }
}
