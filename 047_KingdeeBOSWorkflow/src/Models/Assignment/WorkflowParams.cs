namespace Kingdee.BOS.Workflow.Models.Assignment
{
    /// <summary>
    /// 工作流的用户参数键（按用户保存在用户参数里）
    /// </summary>
    public static class WorkflowParams
    {
        /// <summary>
        /// 工作清单最后选中的节点
        /// </summary>
        public const string LISTINFOLASTNODESET = "LISTINFOLASTNODESET";
    }
}
