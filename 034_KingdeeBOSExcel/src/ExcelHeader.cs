/*
 * Holds the header rows for ExcelBuilder and a per-column width array whose length is fixed by the
 * constructor's cellCount.
 */
using System.Collections.Generic;

namespace Kingdee.BOS.Excel
{
    public class ExcelHeader
    {
        private int[] arrWidth;

        public List<IExcelRow> Rows { get; set; }

        public int CellCount { get; set; }

        public ExcelHeader(int cellCount)
        {
            Rows = new List<IExcelRow>();
            this.arrWidth = new int[cellCount];
            this.CellCount = cellCount;
        }

        public int GetColumnWidth(int columnIndex)
        {
            var i = this.arrWidth[columnIndex];
            if (i == 0)
            {
                // A stored width of 0 means unset and reads as 100; an index outside 0 to
                // cellCount - 1 throws.
                return 100;
            }
            return i;
        }

        public void SetColumnWidth(int columnIndex, int width)
        {
            this.arrWidth[columnIndex] = width;
        }
    }
}
