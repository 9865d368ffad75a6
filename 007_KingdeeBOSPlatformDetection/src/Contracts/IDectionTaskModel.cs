using System.Collections.Generic;

namespace Kingdee.BOS.PlatformDetection.Contracts
{
    /// <summary>
    /// 检测任务单
    /// </summary>
    public interface IDectionTaskModel
    {
        /// <summary>
        /// 检测任务编码
        /// </summary>
        string DectionTaskId { get; set; }

        /// <summary>
        /// 检测方案内码
        /// </summary>
        string DectionProjectId { get; set; }

        /// <summary>
        /// Scheme the task was created from, carrying its checks and task plug-in list.
        /// </summary>
        IDectionProjectModel ProjectModel { get; set; }

        /// <summary>
        /// 检测任务状态
        /// </summary>
        DectionTaskState TaskState { get; set; }

        /// <summary>
        /// 任务项列表
        /// </summary>
        List<IDectionTaskItem> TaskItems { get; set; }

        /// <summary>
        /// 结果信息（维护项，不需要实现）
        /// </summary>
        string TaskMsg { get; set; }
    }
}
