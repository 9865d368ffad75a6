namespace Kingdee.BOS.Excel
{
    /// <summary>
    /// The builder handles only Numeric, Currency and Image specially; other values are written
    /// directly.
    /// </summary>
    public enum ExcelCellType
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknown = -1,

        /// <summary>
        /// 数字
        /// </summary>
        Numeric = 0,

        /// <summary>
        /// 字符串
        /// </summary>
        String = 1,

        /// <summary>
        /// 公式
        /// </summary>
        Formula = 2,

        /// <summary>
        /// 空值
        /// </summary>
        Blank = 3,

        /// <summary>
        /// 布尔值
        /// </summary>
        Boolean = 4,

        /// <summary>
        /// 错误
        /// </summary>
        Error = 5,

        /// <summary>
        /// 图片
        /// </summary>
        Image = 6,

        /// <summary>
        /// 货币
        /// </summary>
        Currency = 7,

        /// <summary>
        /// 日期
        /// </summary>
        Date = 8,

        /// <summary>
        /// 数值（同Numeric）
        /// </summary>
        Number = Numeric
    }

    /// <summary>
    /// Rows used by the builder, which reads the value and style for each index below CellCount.
    /// </summary>
    public interface IExcelRow
    {
        object this[int cellIndex] { get; set; }

        int CellCount { get; }

        int Height { get; set; }

        object GetCellValue(int cellIndex);

        void SetCellStyle(int cellIndex, CellStyle style);

        CellStyle GetCellStyle(int cellIndex);
    }
}
