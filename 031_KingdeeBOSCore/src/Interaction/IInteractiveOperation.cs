using Kingdee.BOS.Core.DynamicForm;
using System;

namespace Kingdee.BOS.Core.Interaction
{
    /// <summary>
    /// 交互操作接口
    /// </summary>
    public interface IInteractiveOperation
    {
        /// <summary>
        /// 执行交互操作
        /// </summary>
        /// <param name="result">交互结果</param>
        /// <param name="action">交互处理完成后的回调</param>
        void DoInteraction(IInteractionResult result, Action<IInteractionResult> action = null);

        /// <summary>
        /// 交互后重新执行操作
        /// </summary>
        /// <param name="formResult">首次执行操作结果</param>
        /// <param name="result">交互处理结果</param>
        void RedoOperation(FormResult formResult, IInteractionResult result);
    }
}
