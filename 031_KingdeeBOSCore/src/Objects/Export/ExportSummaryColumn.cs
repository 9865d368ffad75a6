namespace Kingdee.BOS.Core.Objects.Export
{
    /// <summary>
    /// 汇总参数
    /// </summary>
    [System.Serializable]
    public class ExportSummaryColumn
    {
        /// <summary>
        /// 列的唯一标识
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// 汇总方式 3:sum ，4：Avg
        /// </summary>
        public int SummaryType { get; set; }

        /// <summary>
        /// 汇总值
        /// </summary>
        public decimal SummaryValue { get; set; }

        /// <summary>
        /// 精度
        /// </summary>
        public int Precision { get; set; }

    }
}
