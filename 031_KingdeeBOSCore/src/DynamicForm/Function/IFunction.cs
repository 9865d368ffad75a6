namespace Kingdee.BOS.Core.DynamicForm.Function
{
	/// <summary>
	/// 单据表达式函数接口
	/// </summary>
	public interface IFunction
	{
		/// <summary>
		/// 参数值提供者
		/// </summary>
		IFuncParamValueProvider ParamValueProvider { get; set; }

		/// <summary>
		/// 执行函数，返回处理结果
		/// </summary>
		/// <returns>处理的结果</returns>
		object Eval();

		/// <summary>
		/// 初始化函数
		/// </summary>
		/// <param name="parameters">参数表</param>
		void Initialize(string[] parameters);
	}
}
