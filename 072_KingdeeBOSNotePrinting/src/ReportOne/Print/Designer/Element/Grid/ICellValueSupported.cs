/*
 * Gives an element a readable and replaceable ICellValue as its content.
 */
using Kingdee.BOS.NotePrinting.ReportOne.Common.Element.Grid.CellValue;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Designer.Element.Grid
{
	public interface ICellValueSupported
	{
		ICellValue getValue();

		void setValue(ICellValue value);
	}
}
