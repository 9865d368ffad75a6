namespace Kingdee.BOS.Core.DynamicForm.OperationWebService
{
	/// <summary>
	/// 单据操作WebService接口
	/// </summary>
	public interface IOperationWebService
	{
		/// <summary>
		/// 初始化
		/// </summary>
		/// <param name="serviceContext">Web服务上下文</param>
		void Initialize(WebServiceContext serviceContext);

		/// <summary>
		/// 执行操作
		/// </summary>
		void Execute();
	}
}
