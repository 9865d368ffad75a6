/*
 * Declares a print widget: type, id, rectangle, style, fill and print flags, pre-draw and
 * post-draw scripts, barcode and cell code prefix and suffix strings, and links to two parent
 * containers. Execute takes an IWidgetExecuteHelper, which carries the data helper and script
 * runner, and returns an IPrintWidget; the owning container and the container after output are
 * held in separate properties.
 */
using Kingdee.BOS.NotePrinting.ZENTEDEX.Style;
using Kingdee.BOS.NotePrinting.ReportOne.Common;
using Rectangle = System.Drawing.Rectangle;


namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget
{
	/// <summary>
	/// 打印组件接口
	/// </summary> 
	
	public interface IPrintWidget
	{
        /// <summary>
        /// 组件类型
        /// </summary>
        string WidgetType
        {
            get;
            set;
        }

        /// <summary>
        /// id,标志一个组件
        /// </summary>
        string ID
        {
            get;
            set;
        }

        /// <summary>
        /// 水平填充　
        /// </summary>
        bool IsHorizontalFill
        {
            get;
            set;
        }

        /// <summary>
        /// 垂直填充　
        /// </summary>
        bool IsVerticalFill
        {
            get;
            set;
        }

        /// <summary>
        /// 矩形区域
        /// </summary>
        Rectangle Rectangle
        {
            get;
            set;
        }

        /// <summary>
        /// 风格
        /// </summary>
        Style Style
        {
            get;
            set;
        }

		/// <summary>
		/// Returns a StyleAccess next to the Style property.
		/// </summary>
		StyleAccess getStyleAccess();

        /// <summary>
        /// 是否打印
        /// </summary>
        bool IsPrintable
        {
            get;
            set;
        }

        /// <summary>
        /// 绘制之前预处理脚本
        /// </summary>
		string PreScript
        {
			get;
			set;
        }

		/// <summary>
		/// dscPrint,仅打印数据
		/// </summary>
		bool IsPrintDataOnly
		{
			get;
			set;
		}
		
		/// <summary>
		/// 绘制之后脚本
		/// </summary>
		string Script
        {
			get;
			set;
        }

		/// <summary>
		/// Returns a new widget typed as IPrintWidget, so callers cast for concrete members.
		/// </summary>
		IPrintWidget Copy();
		
		IPrintWidget Execute(IWidgetExecuteHelper helper);
		
		ExecuteContext GetContext();

		/// <summary>
		/// Returns the PWPage the widget is output on, and GetOutputedParent gives its parent as a
		/// TreePath in the output tree.
		/// </summary>
		PWPage GetOwnerOutputPage();

		/// <summary>
		/// 找取输出树路径结构之父亲元素.
		/// </summary>
		TreePath GetOutputedParent();

		/// <summary>
		/// Barcode and cell code each have separate prefix and suffix get and set pairs; the
		/// WhiteSpaceIgnoreBarCode and WhiteSpaceIgnoreCellCode flags below sit with them.
		/// </summary>
		void setPreBarCode(string preCode);
		string getPreBarCode();
		void setSufBarCode(string sufCode);
		string getSufBarCode();
		void setPreCellCode(string preCode);
		string getPreCellCode();
		void setSufCellCode(string sufCode);
		string getSufCellCode();

        /// <summary>
        /// 父级容器
        /// </summary>
        IPrintWidgetContainer WidgetContainer
        {
            get;
            set;
        }

        /// <summary>
        /// 输出后的父级容器
        /// </summary>
        IPrintWidgetContainer OutputWidgetContainer
        {
            get;
            set;
        }

		/// <summary>
		/// V2.1.2.129　 .NET版本 PDF输出时拉伸打印机输出效果解决
		/// </summary>
		bool IsUseStretchInPdfExport
		{
			get;
			set;
		}

		/// <summary>
		/// 控件自动换行版本
		/// </summary>
		int WrapWordVersion
		{
			// Held as an int, while a WrapWordVersion enum with values Default 0 through Microsoft
			// 3 exists in the print common namespace.
			get;
			set;
		}

        /// <summary>
        /// 判断是否打印日志记录控件。
        /// dateTime : 2014-10-26 
        /// </summary>
        bool CanPrint();

		string TemplateId
		{
			get;
			set;
		}

        bool WhiteSpaceIgnoreCellCode
        {
            get;
            set;
        }

        bool WhiteSpaceIgnoreBarCode
        {
            get;
            set;
        }
    }
}
