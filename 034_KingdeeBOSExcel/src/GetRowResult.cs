/*
 * Carries rows into sheet writing. GetRowsResult2 is one batch handed back by the row callback
 * that SheetBuilder.Build calls in a loop, with flags to go on, stop or drop the sheet. ExcelRow2
 * keeps one row's values and cell styles in arrays whose size is fixed at construction.
 * ExcelHeader2 holds the header rows and per-column widths, and reports 100 as the width of any
 * column never set.
 */
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Data;

namespace Kingdee.BOS.Excel
{
    /// <summary>
    /// Build checks RemoveSheet first, then IsBreak, and either one ends its loop before this
    /// batch's rows are written; HasNext false lets this batch be written and then ends the loop.
    /// </summary>
    public class GetRowsResult2
    {
        public bool HasNext { get; set; }

        public bool IsBreak { get; set; }

        public IList<IExcelRow2> Rows { get; set; }

        public DataSet RowDataSet { get; set; }

        /// <summary>
        /// 当移除该工作表(sheet)的时候，设置为true
        /// </summary>
        public bool RemoveSheet { get; set; }
    }

    /// <summary>
    /// Excel行
    /// </summary>
    public class ExcelRow2 : IExcelRow2
    {

        /// <summary>
        /// [列序号]=值
        /// </summary>
        private object[] cells;

        /// <summary>
        /// [列序号]=CellStyle
        /// </summary>
        private CellStyle[] cellStyles;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="cellCount">列数量</param>
        public ExcelRow2(int cellCount)
        {
            // Both arrays have cellCount slots, so valid indexes run from 0 to cellCount - 1 and
            // any other index throws IndexOutOfRangeException; CellCount returns this length, and
            // SheetBuilder writes exactly that many cells for the row.
            cells = new object[cellCount];
            cellStyles = new CellStyle[cellCount];
            ColumnSpanDictionary = new Dictionary<int, int>();
            RowSpanDictionary = new Dictionary<int, int>();
        }

        public object GetCellValue(int cellIndex)
        {
            return this[cellIndex];
        }

        /// <summary>
        /// Stays 0 unless a caller sets it.
        /// </summary>
        public int Height
        {
            get;
            set;
        }

        public object this[int cellIndex]
        {
            get
            {
                return cells[cellIndex];
            }
            set
            {
                cells[cellIndex] = value;
            }
        }

        /// <summary>
        /// 列数量
        /// </summary>
        public int CellCount
        {
            get { return cells.Length; }
        }

        public Dictionary<int, int> ColumnSpanDictionary { get; set; }

        public Dictionary<int, int> RowSpanDictionary { get; set; }

        /// <summary>
        /// 设置单元格样式
        /// </summary>
        /// <param name="cellIndex"></param>
        /// <param name="style"></param>
        public void SetCellStyle(int cellIndex, CellStyle style)
        {
            cellStyles[cellIndex] = style;
        }

        /// <summary>
        /// 获取单元格样式
        /// </summary>
        /// <param name="cellIndex"></param>
        /// <returns></returns>
        public CellStyle GetCellStyle(int cellIndex)
        {
            return cellStyles[cellIndex];
        }
    }

    /// <summary>
    /// Excel表头
    /// </summary>
    public class ExcelHeader2
    {
        /// <summary>
        /// Excel行集
        /// </summary>
        public List<IExcelRow2> Rows
        {
            get;
            set;
        }

        /// <summary>
        /// 列数量
        /// </summary>
        public int CellCount
        {
            get;
            set;
        }

        /// <summary>
        /// [列序号]=宽度
        /// </summary>
        private int[] arrWidth;


        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="cellCount"></param>
        public ExcelHeader2(int cellCount)
        {
            Rows = new List<IExcelRow2>();
            // Every width starts at 0, which GetColumnWidth reports as 100.
            arrWidth = new int[cellCount];
            CellCount = cellCount;
        }

        /// <summary>
        /// 获取列宽度
        /// </summary>
        /// <param name="columnIndex">列序号</param>
        public int GetColumnWidth(int columnIndex)
        {
            // Only 0 maps to the default; any other stored width, negative ones included, is
            // returned as it is.
            int w = arrWidth[columnIndex];
            if (w == 0)
            {
                return 100;
            }
            return w;
        }

        /// <summary>
        /// 设置列宽度
        /// </summary>
        /// <param name="columnIndex">列序号</param>
        /// <param name="width">宽度</param>
        public void SetColumnWidth(int columnIndex, int width)
        {
            arrWidth[columnIndex] = width;
        }
    }
}
