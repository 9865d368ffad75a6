/*
 * A mutable row and column pair kept in a Point, with X holding the row and Y the column;
 * MergeHelper uses it to point at a merged cell's anchor.
 */
using System.Drawing;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.SimpleDataGrid.Merge
{
    public class RowColIdx
    {
		private Point _value = new Point();

		public RowColIdx(int r, int c)
		{
			setRow(r);
			setCol(c);
		}

		public void setRow(int r)
		{
			_value.X = r; 
		}

		public int getRow()
		{
			return _value.X;
		}

		public void setCol(int c)
		{
			_value.Y = c; 
		}

		public int getCol()
		{
			return _value.Y;
		}
	}
}
