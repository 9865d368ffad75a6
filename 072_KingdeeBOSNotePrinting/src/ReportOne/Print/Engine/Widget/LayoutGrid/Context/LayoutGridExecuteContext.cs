/*
 * Keeps pagination state for a layout grid run: the last recorded row index, which stops one row
 * index from being recorded twice in a row with checking on, and a row held for later output.
 */
using Kingdee.BOS.Resource;
using System;
using System.Text;

namespace Kingdee.BOS.NotePrinting.ReportOne.Print.Engine.Widget.LayoutGrid.Context
{
	public class LayoutGridExecuteContext : ExecuteContext, IPaginationContext
	{
		/// <summary>
		/// -1 means no row is recorded yet, and the repeat check skips it.
		/// </summary>
		private int _rowCursorMemo = -1;

		private PWLayoutGridRow _rowDelayOutput;

		public LayoutGridExecuteContext()
		{
		}

		public void setRowCursorMemo(int rowIndex, bool toCheck)
		{
			// For example, with memo 5, calling (5, true) throws, while (5, false) or (6, true)
			// just stores the index.
			if (toCheck && this._rowCursorMemo != -1 && this._rowCursorMemo == rowIndex)
			{
				StringBuilder stringBuilder = new StringBuilder();
				stringBuilder.Append(ResManager.LoadKDString("不可能总是这一行要求分页，会死循环的！", "002024030007213", SubSystemType.Plugin, new object[0]));
				stringBuilder.Append(ResManager.LoadKDString("这可能是模板设计不合理造成的，也可能是R1-Print引擎的错。", "002024030007216", SubSystemType.Plugin, new object[0]));
				stringBuilder.Append(ResManager.LoadKDString(" 行：", "002024030007219", SubSystemType.Plugin, new object[0]));
				stringBuilder.Append(rowIndex);
				throw new Exception(stringBuilder.ToString());
			}
			this._rowCursorMemo = rowIndex;
		}

		public int getRowCursorMemo()
		{
			return this._rowCursorMemo;
		}

		public void setRowDelayOutput(PWLayoutGridRow outputRow)
		{
			this._rowDelayOutput = outputRow;
		}

		public PWLayoutGridRow getRowDelayOutput()
		{
			return this._rowDelayOutput;
		}

		/// <summary>
		/// Clears only the row memo; the delayed output row is kept.
		/// </summary>
		public void ResetState()
		{
			this._rowCursorMemo = -1;
		}

		public void Relive()
		{
		}

		public void Dead()
		{
		}

		/// <summary>
		/// Relive and Dead do nothing, so both flags stay false.
		/// </summary>
		public bool IsDead => false;

		public bool IsRequestRelive => false;
	}
}
