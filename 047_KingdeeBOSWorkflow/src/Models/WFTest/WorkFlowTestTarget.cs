using System;

namespace Kingdee.BOS.Workflow.Models.WFTest
{
    /// <summary>
    /// 工作流测试目标
    /// </summary>
    public enum WorkFlowTestTarget
    {
        /// <summary>
        /// 流程定义
        /// </summary>
        Define = 0,
        /// <summary>
        /// 流程版本
        /// </summary>
        Version = 1,
        /// <summary>
        /// 流程模板
        /// </summary>
        Template = 2
    }
}
