/*
 * Declares a grid whose columns, rows and single cells are read and written by index as untyped
 * objects, and that can append rows.
 */
namespace Kingdee.BOS.PrintModel.ReportOne.Form.Engine.X.Common
{
	public interface IGrid
	{
		int getColCount();
		void setColCount(int x);
		object getCol(int colIdx);
		void setCol(int colIdx, object obj);

		int getRowCount();
		void setRowCount(int x);
		object getRow(int rowIdx);
		void setRow(int rowIdx, object obj);
		int addRow(object obj);

		object getCell(int rowIdx, int colIdx);
		void setCell(int rowIdx, int colIdx, object obj);
	}
}
