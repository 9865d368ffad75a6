/*
 * Gives business-service plug-ins a base class whose hook methods do nothing or return a default,
 * so a subclass overrides only the stages it needs. InitializeContext copies the runtime context,
 * options, metadata and operation from its argument into the protected properties. Those
 * properties have private setters and are set nowhere else, so it must run before any hook that
 * reads them. It also finds the operation result among the option variables. The batch request
 * flag is handed back to the caller through the same argument object.
 */
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 业务服务插件抽象实现基类,提供默认的方法实现
    /// </summary>
    public abstract class AbstractAppBusinessService : IAppFormBusinessService
    {
        /// <summary>
        /// 结果集
        /// </summary>
        protected IOperationResult OperationResult
        {
            get;
            private set;
        }

        /// <summary>
        /// 选项
        /// </summary>
        protected OperateOption Option
        {
            get;
            private set;
        }

        /// <summary>
        /// 上下文
        /// </summary>
        protected Context Context
        {
            get;
            private set;
        }

        /// <summary>
        /// 业务服务单元
        /// </summary>
        protected FormBusinessService FormBusinessService
        {
            get;
            private set;
        }

        /// <summary>
        /// 操作单元
        /// </summary>
        protected FormOperation FormOperation
        {
            get;
            private set;
        }

        /// <summary>
        /// 元数据定义
        /// </summary>
        protected BusinessInfo BusinessInfo
        {
            get;
            private set;
        }

        /// <summary>
        /// 元数据定义(字段是完整的)
        /// </summary>
        protected BusinessInfo FullBusinessInfo
        {
            get;
            private set;
        }
        #region
        /// <summary>
        /// 是否支持插件点操作
        /// </summary>
        public virtual bool SupportActionPoint
        {
            get
            {
                // By default the service takes part in action points, with ActionPoint returning
                // 0.
                return true;
            }
        }

        /// <summary>
        /// 操作执行代码
        /// </summary>
        public virtual int ActionPoint
        {
            get
            {
                return 0;
            }
        }
        #endregion
        /// <summary>
        /// 预载入属性
        /// </summary>
        /// <param name="fieldKeys"></param>
        public virtual void PreparePropertys(List<string> fieldKeys)
        {
        }

        /// <summary>
        /// 执行服务
        /// </summary>
        /// <param name="e"></param>
        public virtual void DoAction(AppBusinessServiceArgs e)
        {
        }

        /// <summary>
        /// 表达式校验
        /// </summary>
        /// <param name="e"></param>
        public virtual bool ValidateExpression(AppBusinessServiceArgs e)
        {
            // The expression check passes unless a subclass overrides this.
            return true;
        }

        /// <summary>
        /// 初始化服务运行时环境上下文,
        /// </summary>
        /// <param name="e"></param>
        public void InitializeContext(InitializeContextEventArgs e)
        {
            this.Context = e.Context;
            Option = e.Option;
            FormBusinessService = e.FormBusinessService;
            BusinessInfo = e.BusinessInfo;
            FullBusinessInfo = e.FullBusinessInfo;
            // This line writes back rather than reads: the caller learns from RequestBatchProcess
            // whether DoActionBatch is wanted.
            e.RequestBatchProcess = RequestBatchProcess;
            // A missing option is replaced with a newly created one, so the variable lookup below
            // and subclasses can use Option without a null check.
            if (Option == null)
            {
                Option = OperateOption.Create();
            }

            // 业务结果集
            IOperationResult result = null;
            // result starts as null, so OperationResult may stay null when the option holds
            // nothing under this key; subclasses should check it before use.
            Option.TryGetVariableValue("_OperationResultKey_", out result);
            this.OperationResult = result;

            FormOperation = e.FormOperation;
        }

        /// <summary>
        /// 整批预处理,标注了批量操作标记的操作调用此函数
        /// 配合RequestBatchProcess使用
        /// </summary>
        /// <param name="e"></param>
        public virtual void DoActionBatch(AppBusinessServiceArgs e)
        {
        }

        /// <summary>
        /// 请求整批预处理
        /// </summary>
        public virtual bool RequestBatchProcess
        {
            get
            {
                // False by default, so batch preprocessing is not requested unless a subclass
                // overrides this.
                return false;
            }
        }

        /// <summary>
        /// 服务执行前，事务外，对无事务操作有效
        /// </summary>
        /// <param name="e"></param>
        public virtual void DoActionBeforeTransaction(AppServiceNoTransArgs e)
        {
        }

        
        /// <summary>
        /// 服务执行后，事务外，对无事务操作有效
        /// </summary>
        /// <param name="e"></param>
        public virtual void DoActionAfterTransaction(AppServiceNoTransArgs e)
        {
        }

        #region IDisposable 成员

        public virtual void Dispose()
        {
        }

        #endregion

        public virtual void RollbackData(OperationRollbackDataArgs e)
        {

        }
    }
}
