using Kingdee.BOS.Orm;

namespace Kingdee.BOS.Core.DynamicForm.Business
{
	/// <summary>
	/// 业务策略接口
	/// </summary>
	public interface IDataPolicy
	{
		/// <summary>
		/// 上下文对象
		/// </summary>
		Context Ctx { get; set; }

		/// <summary>
		/// 业务策略的执行结果
		/// </summary>
		IOperationResult PolicyExecuteResult { get; set; }

		/// <summary>
		/// 业务策略的参数设置
		/// </summary>
		OperateOption ParmOption { get; set; }

		/// <summary>
		/// 初始化业务策略
		/// </summary>
		/// <param name="ctx">上下文</param>
		/// <param name="paramOption">参数设置</param>
		/// <param name="operationResult">执行结果</param>
		void InitOption(Context ctx, OperateOption paramOption, IOperationResult operationResult);

		/// <summary>
		/// 执行业务策略
		/// </summary>
		void Execute();
	}
}
