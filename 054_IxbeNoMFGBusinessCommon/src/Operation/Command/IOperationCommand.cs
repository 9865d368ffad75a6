using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Orm;

namespace IxbeNo.MFG.BusinessCommon.Operation.Command
{
    /// <summary>
    /// 单据操作命令方法接口
    /// </summary>
    public interface IOperationCommand
    {
        /// <summary>
        /// 单据主体标识
        /// </summary>
        string EntityKey { get; set; }

        /// <summary>
        /// 单据的操作标识
        /// </summary>
        FormOperation FormOperation { get; set; }

        /// <summary>
        /// 操作选项
        /// </summary>
        OperateOption Option { get; set; }

        /// <summary>
        /// 配置/自定义参数
        /// </summary>
        List<KeyValuePair<string, string>> ListConfigParms { get; set; }

        /// <summary>
        /// 单据界面对象
        /// </summary>
        IDynamicFormView View { get; }

        /// <summary>
        /// 具体执行命令
        /// </summary>
        /// <returns>返回 true：操作成功；false：操作失败</returns>
        bool Execute();

        /// <summary>
        /// 获取一个新的实例
        /// </summary>
        /// <returns>IOperationCommand</returns>
        IOperationCommand GetNewInstance();

        /// <summary>
        /// 初始化命令时进行一些参数的初始化
        /// </summary>
        void Initialize(IDynamicFormView view);
    }
}
