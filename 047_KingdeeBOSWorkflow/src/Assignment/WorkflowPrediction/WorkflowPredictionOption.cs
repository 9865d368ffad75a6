using Kingdee.BOS.Workflow.Kernel;

namespace Kingdee.BOS.Workflow.Assignment.WorkflowPrediction
{
    /// <summary>
    /// 流程预测选项
    /// </summary>
    public class WorkflowPredictionOption
    {
        /// <summary>
        /// 是否显示所有分支
        /// </summary>
        public bool ShowAllBranch { get; set; }

        /// <summary>
        /// 是否只获取预测结果
        /// </summary>
        public bool GetPredictionResultOnly { get; set; }
    }
}
