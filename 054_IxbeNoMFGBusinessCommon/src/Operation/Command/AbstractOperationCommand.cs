/*
 * Base class for command-line operations that run against a form view. Initialize must be called
 * before Execute, because it is the only place that sets View (its setter is private) and creates
 * a fresh OperateOption. Subclasses return a new instance from GetNewInstance and read their
 * settings from ListConfigParms and the other properties.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;
using System.Collections.Generic;

namespace IxbeNo.MFG.BusinessCommon.Operation.Command
{
    /// <summary>
    /// 命令行操作
    /// </summary>
    public abstract class AbstractOperationCommand : IOperationCommand
    {
        /// <summary>
        /// 出口参数
        /// </summary>
        public string EntityKey { get; set; }
        /// <summary>
        /// 操作/按钮元数据
        /// </summary>
        public FormOperation FormOperation { get; set; }

        /// <summary>
        /// Replaced with a new option on every Initialize, so options do not carry over between
        /// runs.
        /// </summary>
        public OperateOption Option { get; set; }
        /// <summary>
        /// 将命令行配置消息转换成KeyVlaue对的集合
        /// </summary>
        public List<KeyValuePair<string, string>> ListConfigParms { get; set; }
        /// <summary>
        /// 当前视图
        /// </summary>
        public IDynamicFormView View { get; private set; }
      
        /// <summary>
        /// 初始化命令
        /// </summary>
        /// <param name="view"></param>
        public void Initialize(IDynamicFormView view)
        {
            // A subclass's Execute relies on View being set here.
            this.View = view;
            this.Option = OperateOption.Create();
        }

        public abstract IOperationCommand GetNewInstance();

        public abstract bool Execute();
    }
}
