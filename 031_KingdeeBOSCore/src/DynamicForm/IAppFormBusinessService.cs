using System.Collections.Generic;
using System.ServiceModel;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// Server-side form business extension; each transaction step is a separate call.
    /// </summary>
    public interface IAppFormBusinessService
	{
        /// <summary>
        /// When true, ActionPoint says at which step the service runs.
        /// </summary>
        bool SupportActionPoint { get; }

        int ActionPoint { get; }

        /// <summary>
        /// 服务端业务扩展类是否支持批量业务
        /// </summary>
        bool RequestBatchProcess { get; }

        /// <summary>
        /// 设置需要的属性字段
        /// </summary>
        /// <param name="fieldKeys">key列表</param>
        void PreparePropertys(List<string> fieldKeys);

        /// <summary>
        /// 服务端处理前执行
        /// </summary>
        void DoActionBeforeTransaction(AppServiceNoTransArgs e);
        
        /// <summary>
		/// 服务端调用函数
		/// </summary>
		/// <param name="e">处理服务端数据</param>
		void DoAction(AppBusinessServiceArgs e);

        /// <summary>
		/// 服务端处理后执行
		/// </summary>
		void DoActionAfterTransaction(AppServiceNoTransArgs e);

        /// <summary>
        /// 验证控制台中输入的公式是否有效
        /// </summary>
        /// <returns></returns>
        bool ValidateExpression(AppBusinessServiceArgs e);

        /// <summary>
        /// 初始化本地上下文变量
        /// </summary>
        /// <param name="e">处理数据</param>
        void InitializeContext(InitializeContextEventArgs e);

        /// <summary>
        /// 当服务端业务处理失败且产生回滚动作后同步数据
        /// </summary>
        /// <param name="e"></param>
        void RollbackData(OperationRollbackDataArgs e);

        /// <summary>
        /// 批量服务端调用函数
        /// </summary>
        /// <param name="e"></param>
        void DoActionBatch(AppBusinessServiceArgs e);

        /// <summary>
        /// Called after processing to release resources.
        /// </summary>
        void Dispose();
    }
}
