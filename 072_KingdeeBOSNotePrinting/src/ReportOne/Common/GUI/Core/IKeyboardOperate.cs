namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core
{
	/// <summary>
	/// 键盘操作
	/// </summary>

	public interface IKeyboardOperate
	{
		/// <summary>
		/// 响应键盘删除键
		/// </summary>
		bool keyboardDeletePressed();
	}
}
