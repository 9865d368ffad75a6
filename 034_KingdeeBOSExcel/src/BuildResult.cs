using System.Collections.Generic;

namespace Kingdee.BOS.Excel
{
    /// <summary>
    /// 构建单个Sheet的Excel的结果
    /// </summary>
    public class BuildResult
    {
        /// <summary>
        /// 数据行数量
        /// </summary>
        public int RowCount { get; set; }

        /// <summary>
        /// 是否没有可导出的Sheet
        /// </summary>
        public bool NoSheet { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 是否因为行数过大而中断
        /// </summary>
        public bool IsBreak { get; set; }

        /// <summary>
        /// 导出的摘要信息
        /// </summary>
        public string Message { get; set; }
    }

    /// <summary>
    /// Excel导出的Sheet结果
    /// </summary>
    internal class SheetBuildResult : BuildResult
    {
        /// <summary>
        /// 是否加载了所有数据行
        /// </summary>
        public bool IsAllDataRowsLoaded { get; set; }
        
        /// <summary>
        /// 是否因为行数过大而中断
        /// </summary>
        public bool IsMaxRowCount { get; set; }

        /// <summary>
        /// 未处理过的行数据
        /// </summary>
        public IList<IExcelRow2> RawDataRows { get; set; }

        /// <summary>
        /// Not read or written anywhere in the shown code.
        /// </summary>
        public bool IsRemove { get; set; }
    }

    /// <summary>
    /// Excel列格式化信息
    /// </summary>
    public class CellStyle
    {
        /// <summary>
        /// Excel单元格类型
        /// </summary>
        public ExcelCellType CellType { get; set; }
        /// <summary>
        /// 数值类型的格式
        /// </summary>
        public string Format { get; set; }
    }
}
