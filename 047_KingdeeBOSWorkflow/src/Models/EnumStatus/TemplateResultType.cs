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
        Error = 4,
        /// <summary>
        /// 没有有效的流程
        /// </summary>
        HasNoValidPro = 6,
        /// <summary>
        /// 没有匹配的流程
        /// </summary>
        NoMatchPro = 7,
        /// <summary>
        /// 使用旧版本
        /// </summary>
        UseBackVersion = 8,
        /// <summary>
        /// 不需要参与流程
        /// </summary>
        NotNeedToParticipate = 9,
        /// <summary>
        /// Success: the same value as Normal (022 checks a template result against it).
        /// </summary>
        Succ = Normal,
        /// <summary>
        /// No workflow process found for the bill (same value as NotTemplateFind; 010 then submits
        /// without workflow).
        /// </summary>
        NotFoundProcess = NotTemplateFind
    }
}
