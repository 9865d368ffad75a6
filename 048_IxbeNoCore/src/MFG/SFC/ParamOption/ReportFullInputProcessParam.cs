namespace IxbeNo.Core.MFG.SFC.ParamOption
{
    /// <summary>
    /// Identifies one report entry and its parent report, with the tracking number and the input
    /// plan serialized as a JSON string.
    /// </summary>
    public class ReportFullInputProcessParam
    {
        /// <summary>
        /// 完工报告单明细Id
        /// </summary>
        public long RptEntryId { get; set; }
        /// <summary>
        /// 完工报告单Id
        /// </summary>
        public long RptId { get; set; }
        /// <summary>
        /// 产品跟踪号
        /// </summary>
        public string PrdTrackNo{get;set;}
        /// <summary>
        /// 投入计划信息Json格式
        /// </summary>
        public string FullInputPsJson { get; set; }
    }
}
