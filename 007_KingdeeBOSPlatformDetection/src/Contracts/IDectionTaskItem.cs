using System.Collections.Generic;

namespace Kingdee.BOS.PlatformDetection.Contracts
{
    /// <summary>
    /// 检测任务执行项
    /// </summary>
    public interface IDectionTaskItem
    {

        /// <summary>
        /// Key that Initialize matches, ignoring case, against the id passed to a plug-in.
        /// </summary>
        string TaskItemID { get; set; }

        /// <summary>
        /// Holds the configured ItemParam; may be null, in which case the plug-in has no parameter.
        /// </summary>
        IDectionProjectItem ProjectItemModel { get; set; }

        /// <summary>
        /// 项目状态（维护项，不需要实现）
        /// 
        /// 0-准备检测
        /// 1-正在检测
        /// 2-检测暂停
        /// 3-停止检测
        /// 4-检测完成
        /// 5-出现错误
        /// </summary>
        DectionTaskItemState ItemState { get; set; }

        /// <summary>
        /// 检测项目序号，用于排序用途
        /// </summary>
        int ItemSeq { get; set; }

        /// <summary>
        /// 检测消息（维护项，不需要实现）
        /// </summary>
        string ItemMsg { get; set; }

        /// <summary>
        /// 检测详细内容
        /// </summary>
        List<IDectionTaskDetail> TaskDetails { get; set; }
    }
}
