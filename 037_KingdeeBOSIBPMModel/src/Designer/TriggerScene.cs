namespace Kingdee.BOS.IBPM.Model.Designer
{
    /// <summary>
    /// 自动任务触发场景
    /// </summary>
    public enum TriggerScene
    {
        /// <summary>
        /// 操作触发
        /// </summary>
        Handle = 0,
        /// <summary>
        /// 流程自动触发
        /// </summary>
        Auto = 1
    }
}
