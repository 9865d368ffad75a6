namespace Kingdee.BOS.Workflow.Models.EnumStatus
{
    /// <summary>
    /// 树形流程图解析结果
    /// </summary>
    public enum TemplateResultType
    {
        /// <summary>
        /// Error is 4 and OnlySubmit is 5, so declaration order is not numeric order.
        /// </summary>
        Normal = 0,
        NotTemplateFind = 1,
        NotVersionFind = 2,
        NotTemplatePermission = 3,
        OnlySubmit = 5,
        Error = 4
    }
}
