using System;

namespace Kingdee.BOS.BusinessEntity.CloudHealthCenter
{
    /// <summary>
    /// Size figures for one table. The long sizes and the _Desc display strings are set separately,
    /// and setting one never updates the other. RowSize is decimal, so fractional values are kept.
    /// </summary>
    [Serializable]
    public class TableSizeInfo
    {
        /// <summary>
        /// 表名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 行数
        /// </summary>
        public int RowCount { get; set; }
        /// <summary>
        /// 为表中行分配的总保留空间
        /// </summary>
        public long ReservedSize { get; set; }
        /// <summary>
        /// 数据使用的空间量
        /// </summary>
        public long DataSize { get; set; }
        /// <summary>
        /// 索引使用的空间量
        /// </summary>
        public long IndexSize { get; set; }
        /// <summary>
        /// 表中为保留行使用的未使用空间量。
        /// </summary>
        public long UnUsedSize { get; set; }
        /// <summary>
        /// 单行大小
        /// </summary>
        public decimal RowSize { get; set; }
        /// <summary>
        /// 数据使用的空间量
        /// </summary>
        public string DataSize_Desc { get; set; }
        /// <summary>
        /// 索引使用的空间量
        /// </summary>
        public string IndexSize_Desc { get; set; }
        /// <summary>
        /// 表中为保留行使用的未使用空间量
        /// </summary>
        public string UnUsedSize_Desc { get; set; }
    }
}
