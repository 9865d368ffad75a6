using System;

namespace Kingdee.BOS.Workflow.Interface
{
    /// <summary>
    /// 流程实例
    /// </summary>
    public interface IProcessInstance
    {
        /// <summary>
        /// 流程实例Id(GUID)
        /// </summary>
        String ProcessInstanceId { get; set; }
        /// <summary>
        /// 对应的流程版本对象
        /// </summary>
        IProcessVersion VersionDefine { set; get; }
    }
}
