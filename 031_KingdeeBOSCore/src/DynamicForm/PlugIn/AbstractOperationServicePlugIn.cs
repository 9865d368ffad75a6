using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Core.DynamicForm.PlugIn {
    /// <summary>
    /// 表单操作插件实现抽像类
    /// </summary>
    public abstract class AbstractOperationServicePlugIn : IOperationServicePlugIn {
        /// <summary>
        /// 业务元数据
        /// </summary>
        public BusinessInfo BusinessInfo {
            get;
            private set;
        }
        /// <summary>
        /// 分录业务元数据
        /// </summary>
        public BusinessInfo SubBusinessInfo {
            get;
            set;
        }
        /// <summary>
        /// 上下文
        /// </summary>
        public Context Context {
            get;
            private set;
        }
        /// <summary>
        /// 操作数
        /// </summary>
        public FormOperation FormOperation {
            get;
            private set;
        }
        /// <summary>
        /// 服务接口的操作选项
        /// </summary>
        public OperateOption Option {
            get;
            private set;
        }
        /// <summary>
        /// 操作结果
        /// </summary>
        public IOperationResult OperationResult {
            get;
            private set;
        }
        /// <summary>
        /// 设置上下文
        /// </summary>
        /// <param name="ctx">上下文</param>
        /// <param name="businessInfo">业务元数据</param>
        /// <param name="formOperation">操作数</param>
        /// <param name="option">参数</param>
        public void SetContext(Context ctx, BusinessInfo businessInfo, FormOperation formOperation, OperateOption option) {
            // Must be called before any event, since these properties have private setters and are
            // otherwise null.
            this.BusinessInfo = businessInfo;
            this.Context = ctx;
            this.FormOperation = formOperation;
            this.Option = option;
        }

        /// <summary>
        /// 准备操作服务参数
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void OnPrepareOperationServiceOption(OnPrepareOperationServiceEventArgs e) {
            InvokePluginMethod("OnPrepareOperationServiceOption", e);
        }

        /// <summary>
        /// 添加验证器
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void OnAddValidators(AddValidatorsEventArgs e) {
            InvokePluginMethod("OnAddValidators", e);
        }

        /// <summary>
        /// 准备属性，添加供插件使用的属性
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void OnPreparePropertys(PreparePropertysEventArgs e) {
            InvokePluginMethod("OnPreparePropertys", e);
        }

        /// <summary>
        /// 保存前事件（默认为非插件调用）
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void BeforeDoSaveExecute(BeforeDoSaveExecuteEventArgs e) {
            InvokePluginMethod("BeforeDoSaveExecute", e);
        }

        /// <summary>
        /// 执行操作前事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void BeforeExecuteOperationTransaction(BeforeExecuteOperationTransaction e) {
            InvokePluginMethod("BeforeExecuteOperationTransaction", e);
        }

        /// <summary>
        /// 执行操作后事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void AfterExecuteOperationTransaction(AfterExecuteOperationTransaction e) {
            InvokePluginMethod("AfterExecuteOperationTransaction", e);
        }

        /// <summary>
        /// 开启事务事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void BeginOperationTransaction(BeginOperationTransactionArgs e) {
            InvokePluginMethod("BeginOperationTransaction", e);
        }

        /// <summary>
        /// 结束事务事件
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void EndOperationTransaction(EndOperationTransactionArgs e) {
            InvokePluginMethod("EndOperationTransaction", e);
        }

        /// <summary>
        /// 操作失败数据回滚
        /// </summary>
        /// <param name="e">事件参数</param>
        public virtual void RollbackData(OperationRollbackDataArgs e) {
            InvokePluginMethod("RollbackData", e);
        }

        /// <summary>
        /// 初始化操作结果
        /// </summary>
        /// <param name="result">操作结果</param>
        public virtual void InitializeOperationResult(IOperationResult result) {
            // The result object is stored so later events can read it through OperationResult.
            this.OperationResult = result;
        }

        #region 抽象方法

        /// <summary>
        /// 调用插件方法(无参数)
        /// </summary>
        /// <param name="name">方法名</param>
        /// <returns>返回方法返回结果对象</returns>
        protected virtual object InvokePluginMethod(string name) {
            return null;
        }

        /// <summary>
        /// 调用插件方法(有参数)
        /// </summary>
        /// <param name="name">方法名</param>
        /// <param name="args">参数</param>
        /// <returns>返回方法返回结果对象</returns>
        protected virtual object InvokePluginMethod(string name, object args) {
            return null;
        }

        /// <summary>
        /// Placed in the same region as the invoke helpers, but it is an ordinary virtual event
        /// like the others.
        /// </summary>
        public virtual void AfterExecuteValidate(AfterExecuteValidateArgs e) {
            InvokePluginMethod("AfterExecuteValidate", e);
        }

        #endregion
    }
}
