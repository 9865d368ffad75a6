using System;

using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Interaction
{
    /// <summary>
    /// 交互结果抽象类
    /// </summary>
    [Serializable()]
    public abstract class AbstractInteractionResult
    {
        /// <summary>
        /// Every property starts out null. Subclasses and callers fill them in after construction.
        /// </summary>
        public AbstractInteractionResult()
        {
        }

        /// <summary>
        /// 交互上下文
        /// </summary>
        public InteractionContext InteractionContext
        { get; set; }

        /// <summary>
        /// 交互的标题
        /// </summary>
        public string FormTitle
        { get; set; }
        /// <summary>
        /// 交互的发起人
        /// </summary>
        public string Sponsor
        { get; set; }
    }
}
