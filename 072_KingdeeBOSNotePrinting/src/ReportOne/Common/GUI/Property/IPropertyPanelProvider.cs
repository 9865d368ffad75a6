/*
 * Chooses the property panels to show for a set of element paths.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element;

namespace Kingdee.BOS.NotePrinting.ReportOne.Common.GUI.Property
{
	public interface IPropertyPanelProvider
	{
		IPropertyPanel[] getPanels(ElementPath[] elePaths);
	}
}
