namespace Kingdee.BOS.Workflow.Models.Msg
{
    /// <summary>
    /// 回调阶段
    /// </summary>
    public enum CallBackStage
    {
        /// <summary>
        /// 解析前回调
        /// </summary>
        BeforeParse,
        /// <summary>
        /// 解析收件人后回调
        /// </summary>
        AfterParseReceiver,
        /// <summary>
        /// 解析出变量后回调
        /// </summary>
        AfterInitVariable,
        /// <summary>
        /// 解析后回调
        /// </summary>
        AfterParse,
    }
}
