namespace Kingdee.BOS.Workflow.Models.EnumStatus
{
    /// <summary>
    /// Life cycle of a template; zero is the default for a new one.
    /// </summary>
    public enum TemplateStatus
    {
        /// <summary>
        /// 已创建
        /// </summary>
        Created = 0,
        /// <summary>
        /// 已激活
        /// </summary>
        Activate = 1,
        /// <summary>
        /// 已禁用
        /// </summary>
        Forbid = 2,
        Available = 3,
        Temporary = 4,
    }
}
