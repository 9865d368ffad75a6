namespace Kingdee.BOS.Core.DynamicForm.Function
{
	/// <summary>
	/// 表达式函数加载器接口
	/// </summary>
	public interface IFunctionLoader
	{
		/// <summary>
		/// 解析表达式，返回对应的函数
		/// </summary>
		/// <param name="expr">表达式</param>
		/// <returns>函数对象</returns>
		IFunction ParseFunction(string expr);
	}
}
