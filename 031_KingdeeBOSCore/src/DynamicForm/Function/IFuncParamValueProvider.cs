namespace Kingdee.BOS.Core.DynamicForm.Function
{
	/// <summary>
	/// 表达式函数参数值提供者接口
	/// </summary>
	public interface IFuncParamValueProvider
	{
		/// <summary>
		/// 提供参数的值
		/// </summary>
		/// <param name="key">参数的关键字</param>
		/// <returns>参数的值</returns>
		object ProvideValue(string key);
	}
}
