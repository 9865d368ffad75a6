/*
 * Base for one step of the business state engine. A subclass supplies a name, a state code and
 * whether it needs a transaction, and may add Do, Undo and validators. The engine calls
 * InitializeBusinessState, then Validate, then Do or Undo, so the context set by the first call is
 * what the others read.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using IxbeNo.MFG.App.BizEngine.Validator;
using Kingdee.BOS.Core.Validation;

namespace IxbeNo.MFG.App.BizEngine.BusinessState
{
    /// <summary>
    /// 业务状态的抽象基类
    /// </summary>
    public abstract class AbstractBusinessState
    {
        /// <summary>
        /// Only InitializeBusinessState sets this. Validate dereferences it, so
        /// InitializeBusinessState must be called first.
        /// </summary>
        public BizStateContext BizStateContext { get; private set; }
        /// <summary>
        /// 业务状态名称
        /// </summary>
        public abstract string Name { get; }
        /// <summary>
        /// 业务状态码
        /// </summary>
        public abstract long StateCode { get; }
        /// <summary>
        /// 状态设置
        /// </summary>
        public abstract bool NeedTrasaction { get; }
        /// <summary>
        /// 初始化业务状态，主要用来初始化传入的业务数据
        /// </summary>
        /// <param name="bizContext">业务状态上下文</param>
        public virtual void InitializeBusinessState(BizStateContext bizContext)
        {
            this.BizStateContext = bizContext;
        }
        /// <summary>
        /// 向前执行
        /// </summary>
        public virtual void Do()
        {
            
        }
        /// <summary>
        /// 反向执行
        /// </summary>
        public virtual void Undo()
        {

        }
        /// <summary>
        /// 获取业务状态校验数组
        /// </summary>
        /// <returns></returns>
        public virtual AbstractBusinessStateValidator[] GetValidator()
        {
            // The null default means Validate runs no checks.
            return null;
        }
        /// <summary>
        /// 执行验证
        /// </summary>
        /// <param name="bIsPositive">如果是正向执行验证，则业务类型校验正向 </param>
        public virtual void Validate(bool bIsPositive)
        {
            // The direction is written into the shared context before any validator runs, so
            // validators can read it through their IsExecuteForward.
            this.BizStateContext.IsExecuteForward = bIsPositive;
            AbstractBusinessStateValidator[] validators = this.GetValidator();
            if (validators != null &&
                validators.Length > 0)
            {
                foreach (var item in validators)
                {
                    // Validators run in array order, each receiving the same context object before
                    // its check. An exception from one stops the rest.
                    item.InitializeValidateContext(BizStateContext);
                    item.Validate();
                }
            }
        }
    }
}
