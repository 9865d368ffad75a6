using System.Windows.Forms;
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Core;
using Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Loop
{
    /// <summary>

    /// Description of PanelLoopContainer.

    /// </summary>

    public class PanelLoopContainer // 原类名称：PanelTableSheet
		: AbstractPropertyPanel
	{
		/// <summary>

		/// 创建新的面板模型

		/// </summary>

		public PanelLoopContainer()
		{
		}
		
	}
}
