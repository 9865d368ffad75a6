namespace Kingdee.BOS.Core.Objects.InputOutput
{
    /// <summary>
    /// Summary of one export run; TotalRows and TotalBills count separately because a bill can span
    /// many rows.
    /// </summary>
    public class ExportRecordParameter
    {
        /// <summary>
        /// 标识
        /// </summary>
        public string FormId { get; set; }

        /// <summary>
        /// 总行数
        /// </summary>
        public int TotalRows { get; set; }

        /// <summary>
        /// 总单据数
        /// </summary>
        public int TotalBills { get; set; }

        /// <summary>
        /// 记录id
        /// </summary>
        public long RecordId { get; set; }

        /// <summary>
        /// 附加参数
        /// </summary>
        public string MessageData { get; set; }

    }
}
