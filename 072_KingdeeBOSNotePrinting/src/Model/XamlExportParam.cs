using Kingdee.BOS.NotePrinting.XamlExport;
using System.IO;
using System.Text;
using DevExpress.XtraPrinting;

namespace Kingdee.BOS.NotePrinting.Model
{
	/// <summary>
	/// 输出xaml
	/// </summary>
	public sealed class XamlExportParam
	{
		/// <summary>
		/// 输出xaml到的输出流
		/// </summary>
		internal Stream Stream { get; set; }

		/// <summary>
		/// Xaml所导出的页包含的数据
		/// </summary>
		internal Page Page { get; set; }

		/// <summary>
		/// 当前页的编号
		/// </summary>
		internal int PageNumber { get; set; }

		/// <summary>
		/// 所有页总数
		/// </summary>
		internal int PageCount { get; set; }

		/// <summary>
		/// PaintOrder
		/// </summary>
		internal XamlCompatibility Compatibility { get; set; }

		/// <summary>
		/// Assembly name written into the exported markup; it is only carried here, and its use
		/// lies outside this class.
		/// </summary>
		internal string TargetAssemblyName { get; set; }

		/// <summary>
		/// 明细是否包含bom字段
		/// </summary>
		internal  bool IsRemoveBom { get; set; }

		/// <summary>
		/// 获取总的xml字符串
		/// </summary>
		internal  StringBuilder StrXml { get;set;}
	}
}
