namespace Kingdee.BOS.Core.NotePrint
{
    /// <summary>
    /// 票据打印记录实体
    /// </summary>
    public class NotePrintActionInfo
    {
        /// <summary>
        /// 打印分发记录
        /// </summary>
        public string CurrentPagesSendId
        {
            // A plain holder that links a print-distribution record to a bill and its print
            // status.
            get;
            set;
        }
        /// <summary>
        /// 单据ID
        /// </summary>
        public string BillId
        {
            get;
            set;
        }
        /// <summary>
        /// 状态
        /// </summary>
        public PrintActionStatus ActionStatus
        {
            get;
            set;
        }
    }
}
