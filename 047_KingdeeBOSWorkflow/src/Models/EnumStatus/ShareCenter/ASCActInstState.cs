namespace Kingdee.BOS.Workflow.Models.EnumStatus.ShareCenter
{
    /// <summary>
    /// 作业实例状态
    /// </summary>
    public enum ASCActInstState
    {
        /// <summary>
        /// 初始化
        /// </summary>
        Init = 0,
        /// <summary>
        /// 等待影像操作
        /// </summary>
        WaitImageAction = 1,
        /// <summary>
        /// 完成
        /// </summary>
        Completed = 2
    }
}
