/*
 * Defines a layout grid row whose size goes to the base normal-row constructor. It adds a
 * localised type prompt, the row's property panels and an element type code. Its getGridsFactory
 * override returns LayoutGridFactory, which links the row to layout grid cells, columns and type-1
 * rows.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid
{
	public class LayoutGridRow : Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.Biz.AbstractNormalRow
	{
		public LayoutGridRow(int size) : base(size)
		{
		}

		public override System.String GetTypePrompt()
		{
			// The prompt text is loaded through ResManager by its resource key rather than kept as
			// a fixed string.
			return Kingdee.BOS.Resource.ResManager.LoadKDString("\u884C", "002024030012220", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]);
		}

		public override System.String[] GetPropertyPanelKeys(Kingdee.BOS.NotePrinting.ReportOne.Common.Model.IO.ICompositeObject co)
		{
			// Uses the same panel set as a layout cell and column, with the row-specific panel
			// first.
			return new System.String[]{Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider.R1PrintPropertyPanelProvider.LGridRow, Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider.R1PrintPropertyPanelProvider.TextFormat, Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider.R1PrintPropertyPanelProvider.Style, Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider.R1PrintPropertyPanelProvider.Border, Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.GUI.Property.Provider.R1PrintPropertyPanelProvider.ElementCommon};
		}

		protected override Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.IGridsFactory getGridsFactory()
		{
			// A new, stateless factory is returned on every call.
			return LayoutGridFactory.getLayoutGridFactory();
		}

		public override int ElementType
		{
			get
			{
				return 6005;
			}

		}
	}
}
