namespace Kingdee.BOS.Core.DynamicForm.Expression
{
	/// <summary>
	/// 表达式项目类别
	/// </summary>
	public enum Enu_ExpressItemType
	{
		/// <summary>
		/// 字段
		/// </summary>
		Enu_Field,
		/// <summary>
		/// 函数
		/// </summary>
		Enu_Function,
		/// <summary>
		/// 常量
		/// </summary>
		Enu_Const,
		/// <summary>
		/// 变量
		/// </summary>
		Enu_Var,
		/// <summary>
		/// 比较
		/// </summary>
		Enu_Compare,
		/// <summary>
		/// 操作
		/// </summary>
		Enu_Operate,
		/// <summary>
		/// 逻辑
		/// </summary>
		Enu_Logic,
		/// <summary>
		/// 括号
		/// </summary>
		Enu_Bracket
	}
}
