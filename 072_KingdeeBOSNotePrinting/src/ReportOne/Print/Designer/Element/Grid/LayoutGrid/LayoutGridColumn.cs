/*
 * Describes a layout grid column: the property panels shown for it, an empty list of unsupported
 * property keys, and its element type code.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid
{
	public class LayoutGridColumn : Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.AbstractColumn, Kingdee.BOS.NotePrinting.ReportOne.Common.Element.IPropertyUnsupported
	{
		/// <summary>
		/// Uses the same panel set as a layout cell and row, with the column-specific panel first.
		/// </summary>
		public override System.String[] GetPropertyPanelKeys(Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO.ICompositeObject co)
		{
			return new System.String[]{Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider.R1PrintPropertyPanelProvider.LGridColumn, Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider.R1PrintPropertyPanelProvider.TextFormat, Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider.R1PrintPropertyPanelProvider.Style, Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider.R1PrintPropertyPanelProvider.Border, Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider.R1PrintPropertyPanelProvider.ElementCommon};
		}

		public System.Collections.IList getUnsupportedPropertyKeys()
		{
			// A new empty list is returned, so, unlike a layout cell, a column marks no property
			// key as unsupported, not even NSP_NoPrint.
			System.Collections.ArrayList lst = new System.Collections.ArrayList();
			return lst;
		}

		public override int ElementType
		{
			get
			{
				return 6004;
			}

		}
	}
}
