namespace Kingdee.BOS.IBPM.Model
{
	/// <summary>
	/// 表达式绑定接口
	/// </summary>
	public interface IExpressionBinder
	{
		/// <summary>
		/// 获取数据为null为默认值
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		bool TryGetMember(string key, out object value);

		/// <summary>
		/// 设置新值
		/// </summary>
		/// <param name="key"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		bool TrySetMember(string key, object value);
	}
}
