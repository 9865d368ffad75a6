using System;

namespace Kingdee.BOS.Core.DynamicForm
{
	/// <summary>
	/// 消息框关闭的图标
	/// </summary>
	public enum MessageBoxResult
	{
		/// <summary>
		/// 无返回值
		/// </summary>
		None,
		/// <summary>
		/// 确定
		/// </summary>
		OK = 1,
		/// <summary>
		/// 取消
		/// </summary>
		Cancel,
		/// <summary>
		/// 放弃
		/// </summary>
		Abort,
		/// <summary>
		/// 重试
		/// </summary>
		Retry,
		/// <summary>
		/// 忽略
		/// </summary>
		Ignore,
		/// <summary>
		/// 是
		/// </summary>
		Yes,
		/// <summary>
		/// 否
		/// </summary>
		No
	}

	/// <summary>
	/// 消息框上按钮类型
	/// </summary>
	public enum MessageBoxOptions
	{
		/// <summary>
		/// 仅显示"确定"按钮
		/// </summary>
		OK,

		/// <summary>
		/// 显示"确定"和"取消"按钮
		/// </summary>
		OKCancel,

		/// <summary>
		/// 显示"放弃"、"重试"和"忽略"按钮
		/// </summary>
		AbortRetryIgnore,

		/// <summary>
		/// 显示"是"、"否"和"取消"按钮
		/// </summary>
		YesNoCancel,

		/// <summary>
		/// 显示"是"和"否"按钮
		/// </summary>
		YesNo,

		/// <summary>
		/// 显示"重试"和"取消"按钮
		/// </summary>
		RetryCancel,

		/// <summary>
		/// 显示"确定"和"取消"按钮
		/// </summary>
		ConfirmCancle,
	    Default = 7
	}

	/// <summary>
	/// 消息框类型
	/// </summary>
	public enum MessageBoxType
	{
		/// <summary>
		/// 通知
		/// </summary>
		Notice,
		/// <summary>
		/// 建议
		/// </summary>
		Advise,
		/// <summary>
		/// 提问OK功能已过时，请使用ConfirmCancle
		/// </summary>
		[Obsolete]
		AskOK,
		/// <summary>
		/// 提问OK功能已过时，请使用ConfirmCancle
		/// </summary>
		[Obsolete]
		AskYes,
		/// <summary>
		/// 错误
		/// </summary>
		Error,
	    Advert = 5,
	    NormalMessage = 6,
	    SimpleMessageBox = 7,
	    /// <summary>信息（同Notice）</summary>
	    Information = Notice,
	    /// <summary>询问. 8 is the next free number, chosen without evidence.</summary>
	    Question = 8,
	    /// <summary>显示. 9 is the next free number, chosen without evidence.</summary>
	    Display = 9,
	    /// <summary>普通文本. 10 is the next free number, chosen without evidence.</summary>
	    Plain = 10,
	    /// <summary>警告. 11 is the next free number, chosen without evidence.</summary>
	    Warning = 11
	}
}
