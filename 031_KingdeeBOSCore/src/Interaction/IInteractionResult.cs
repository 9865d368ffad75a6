namespace Kingdee.BOS.Core.Interaction
{
    /// <summary>
    /// 交互结果
    /// </summary>
    public interface IInteractionResult
    {
        /// <summary>
        /// 交互上下文
        /// </summary>
        InteractionContext InteractionContext { get; set; }

        /// <summary>
        /// 页面标题
        /// </summary>
        string FormTitle { get; set; }

        /// <summary>
        /// 交互动作标识
        /// </summary>
        string Sponsor { get; set; }
    }
}
