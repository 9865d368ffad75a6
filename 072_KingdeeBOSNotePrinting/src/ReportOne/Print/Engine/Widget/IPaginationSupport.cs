namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget
{
	/// <summary>
	///　打印组件分页绘制接口
	/// 对分页符，表格，容器支持
	/// </summary>	

	public interface IPaginationSupport
	{
        /// <summary>
        /// True once the widget has finished output across pages.
        /// </summary>
        bool IsOutputEnd();
	}
}
