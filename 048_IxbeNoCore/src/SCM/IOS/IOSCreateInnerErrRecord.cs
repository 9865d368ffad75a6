namespace IxbeNo.Core.SCM.IOS
{
    /// <summary>
    /// Error record for one document that failed to produce its internal-trade counterpart; every
    /// field is plain text and nothing here checks any of them.
    /// </summary>
    public class IOSCreateInnerErrRecord
    {
        /// <summary>
        /// 源业务单据Id
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 目标业务单据
        /// </summary>
        public string TargetFormId { get; set; }

        /// <summary>
        /// 错误描述
        /// </summary>
        public string ErrMessage { get; set; }

        /// <summary>
        /// 业务单据类型
        /// </summary>
        public string FormId { get; set; }
    }
}
