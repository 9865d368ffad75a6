namespace Kingdee.BOS.Workflow.Models.EnumStatus
{
    /// <summary>
    /// 流程定义策略
    /// </summary>
    public enum PrcPolicy
    {
        /// <summary>
        /// 显示默认流程
        /// </summary>
        ShowDefaulPrc = 0,
        /// <summary>
        /// 列表显示流程
        /// </summary>
        ShowPrcList = 1,
        /// <summary>
        /// 显示提示信息
        /// </summary>
        ShowErrMsg = 2,
        /// <summary>
        /// 不启动流程
        /// </summary>
        NoProcess = 3
    }
}
