/*
 * Holds the arguments of two plug-in events. One lets handlers add validators to a shared list.
 * The other lets them set transaction, batch transaction, result and rollback options for the
 * operation service.
 */
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn.Args
{
    /// <summary>
    /// 添加校验器事件的参数
    /// </summary>
    public class AddValidatorsEventArgs
    {
        /// <summary>
        /// 获取校验器列表
        /// </summary>
        public List<AbstractValidator> Validators { get; private set; }

        /// <summary>
        /// 动态对象集
        /// </summary>
        public DynamicObject[] DataEntities { get; set; }

        public AddValidatorsEventArgs(List<AbstractValidator> validators)
        {
            this.Validators = validators;
        }

        /// <summary>
        /// The list is held as passed, so validators a handler adds appear in the caller's list.
        /// The single-argument overload leaves DataEntities null.
        /// </summary>
        public AddValidatorsEventArgs(List<AbstractValidator> validators,DynamicObject[] dataEntities)
        {
            this.Validators = validators;
            this.DataEntities = dataEntities;
        }
    }

    /// <summary>
    /// 准备操作服务事件的参数
    /// </summary>
    public class OnPrepareOperationServiceEventArgs
    {
        /// <summary>
        /// Backing field for SurportBatchTransaction. It starts true and can only move to false.
        /// </summary>
        private bool _surportBatchTransaction = true;

        public OnPrepareOperationServiceEventArgs(Context ctx)
        {
            // SupportTransaction and AllowSetOperationResult start true, and
            // RollbackWhenValidationError starts false.
            this.SupportTransaction = true;
            this.AllowSetOperationResult = true;
            this.Context = ctx;
        }

        public Context Context { get; private set; }

        /// <summary>
        /// 是否支持分批事务（一旦设置为不支持，不能再恢复）
        /// </summary>
        public bool SurportBatchTransaction
        {
            get
            {
                return _surportBatchTransaction;
            }
            set
            {
                // Setting true is ignored, so once a handler turns batch transactions off no later
                // handler can turn them back on. Setting false and then true leaves the value
                // false.
                if (!value)
                {
                    _surportBatchTransaction = false;
                }
            }
        }

        /// <summary>
        /// 是否支持事务
        /// </summary>
        public bool SupportTransaction { get; set; }

        /// <summary>
        /// 是否允许设置操作结果
        /// </summary>
        public bool AllowSetOperationResult { get; set; }

        /// <summary>
        /// 校验出错时是否回滚
        /// </summary>
        public bool RollbackWhenValidationError { get; set; }
    }
}
