/*
 * Creates the parts of a layout grid: LayoutGridCell for cells, LayoutGridColumn for columns and
 * LayoutGridRow for rows. The row type is checked, and only one type is accepted.
 */
namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid.LayoutGrid
{
	public class LayoutGridFactory : Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.IGridsFactory
	{
		public Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.AbstractCell createCell()
		{
			return new LayoutGridCell();
		}

		public Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.AbstractColumn createColumn()
		{
			return new LayoutGridColumn();
		}

		public Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.AbstractRow createRow(int type, int size)
		{
			// Only row type 1 is accepted, and the size is passed to the new row. Any other type
			// throws ArgumentException with a message loaded through ResManager.
			if (type == 1)
			{
				return new LayoutGridRow(size);
			}
			else
			{
				throw new System.ArgumentException(Kingdee.BOS.Resource.ResManager.LoadKDString("\u7c7b\u578b\u9519\u8bef", "002024030006838", Kingdee.BOS.Resource.SubSystemType.BOS, new object[0]));
			}
		}

		/// <summary>
		/// Returns a new factory on every call. The factory keeps no fields, so all instances
		/// behave alike.
		/// </summary>
		public static LayoutGridFactory getLayoutGridFactory()
		{
			return new LayoutGridFactory();
		}
	}
}
