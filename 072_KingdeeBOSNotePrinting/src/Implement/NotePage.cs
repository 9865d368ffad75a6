using Kingdee.BOS.NotePrinting.ReportOne.Print.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Print.Engine;

namespace Kingdee.BOS.NotePrinting.Implement
{
	/// <summary>
	/// NotePage
	/// </summary>
	public class NotePage
	{
		/// <summary>
		/// Xaml
		/// </summary>
		public string Xaml;

		/// <summary>
		/// RuntimeModel
		/// </summary>
		public RuntimeModel RuntimeModel;

		/// <summary>
		/// R1PrintInfo
		/// </summary>
		public R1PrintInfo R1PrintInfo;

		/// <summary>
		/// 单据Id
		/// </summary>
		public string BillId;

		/// <summary>
		/// 模板Id
		/// </summary>
		public string TemplateId;

		/// <summary>
		/// 序号（第x个单据）
		/// </summary>
		public int Index;

		/// <summary>
		/// 打印页序（第x张Xaml）
		/// </summary>
		public int PageSeq;

		/// <summary>
		/// PrintJobItemId
		/// </summary>
		public string PrintJobItemId;
	}
}
