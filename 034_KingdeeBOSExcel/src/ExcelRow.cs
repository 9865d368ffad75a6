/*
 * Fixed-size row of cell values, each with an optional CellStyle, kept in two parallel arrays
 * sized by the constructor.
 */
namespace Kingdee.BOS.Excel
{
    public class ExcelRow : IExcelRow
    {
        private object[] cells;
        private CellStyle[] cellStyles;

        /// <summary>
        /// Both arrays have the same length, so any index valid for a value is valid for its style;
        /// an index outside 0 to cellCount - 1 throws IndexOutOfRangeException.
        /// </summary>
        public ExcelRow(int cellCount)
        {
            cells = new object[cellCount];
            cellStyles = new CellStyle[cellCount];
        }

        public object GetCellValue(int cellIndex)
        {
            return this[cellIndex];
        }

        /// <summary>
        /// 行高
        /// </summary>
        public int Height { get; set; }

        /// <summary>
        /// 获取或设置单元格值
        /// </summary>
        public object this[int cellIndex]
        {
            get { return this.cells[cellIndex]; }
            set { this.cells[cellIndex] = value; }
        }

        /// <summary>
        /// 获取行中有多少个单元格
        /// </summary>
        public int CellCount
        {
            // Taken from the value array, so it cannot change after construction.
            get { return this.cells.Length; }
        }

        /// <summary>
        /// 设置单元格样式
        /// </summary>
        /// <param name="cellIndex"></param>
        /// <param name="style"></param>
        public void SetCellStyle(int cellIndex, CellStyle style)
        {
            this.cellStyles[cellIndex] = style;
        }

        /// <summary>
        /// 获取单元格样式
        /// </summary>
        /// <param name="cellIndex"></param>
        /// <returns></returns>
        public CellStyle GetCellStyle(int cellIndex)
        {
            // Null for a cell whose style was never set, and ExcelBuilder then writes the raw
            // value unformatted.
            return this.cellStyles[cellIndex];
        }
    }
}
