/*
 * Base for checks that a business state runs before its Do or Undo. The state passes in the shared
 * context and then calls Validate, and subclasses read the run direction through IsExecuteForward.
 */
using Kingdee.BOS.Core.Validation;

namespace IxbeNo.MFG.App.BizEngine.Validator
{
    /// <summary>
    /// 业务状态校验驱动类型
    /// </summary>
    public abstract class AbstractBusinessStateValidator
    {
        /// <summary>
        /// 执行校验
        /// </summary>
        public abstract void Validate();
        /// <summary>
        /// 业务状态上下文信息
        /// </summary>
        protected BizStateContext BizStateContext { get; private set; }
        /// <summary>
        /// 是否是正向校验
        /// </summary>
        protected bool IsExecuteForward 
        {
            get 
            {
                // Without a context, the check is treated as forward.
                return this.BizStateContext == null || this.BizStateContext.IsExecuteForward; 
            }
        }
        /// <summary>
        /// 初始化校验上下文
        /// </summary>
        /// <param name="bizContext">业务状态上下文</param>
        public void InitializeValidateContext(BizStateContext bizContext)
        {
            this.BizStateContext = bizContext;
        }
    }
}
