/*
 * Declares one property page: it supplies a KDPanel and a title, loads its controls from selected
 * element paths, writes them back, checks input through verify, and takes a context plus tab enter
 * and leave notices.
 */
using Kingdee.BOS.NotePrinting.Ctrl.Common;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property
{
	/// <summary>
	/// 属性面板的接口
	///
	/// 说明:
    /// updateElementValue返回了元素
    /// PrepareCtrlValue返回已经选中的元素
    /// PrepareSupplyValue返回与元素相关的其它值
    /// 
	/// </summary>
	public interface IPropertyPanel
	{
		/// <summary>
		/// 论文格式主副标题
		/// </summary>
		string GetTitle();

		KDPanel GetPanel();

		void PrepareCtrlValue(ElementPath[] eps);

		void updateElementValue(ElementPath[] eps);

		void PrepareSupplyValue(PageContainer core, ElementPath[] eps);

		bool verify();

		void setContext(object context);

		void outTab();

		void intoTab();
	}
}
