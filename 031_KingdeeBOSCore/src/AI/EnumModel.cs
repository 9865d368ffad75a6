namespace Kingdee.BOS.Core.AI
{
    /// <summary>
    /// AI 智能体的运行模式
    /// </summary>
    public enum EnumModel
    {
        /// <summary>
        /// 工作流模式（默认）
        /// </summary>
        Workflow
    }
}
