/*
 * Holds the outcome of checking one bill: its ids, number and status, its print-count limit and
 * counts, the ignore setting, and a message.
 */
namespace Kingdee.BOS.Core.NotePrint
{
    public class ValidationResult
    {
        /// <summary>
        /// Success depends only on Message. A null or empty message means success, while any other
        /// text, even a single space, means failure, so a non-empty Message is what makes a result
        /// fail.
        /// </summary>
        public bool IsSuccess
        {
            get { return Message == null || Message.Length == 0; }
        }

        /// <summary>单据内码</summary>
        public string BillId { get; set; }

        /// <summary>单据类型ID</summary>
        public string BillTypeId { get; set; }

        /// <summary>消息</summary>
        public string Message { get; set; }

        /// <summary>是否控制打印次数</summary>
        public bool IsControlPrintCount { get; set; }

        /// <summary>最大打印次数</summary>
        public int MaxPrintCount { get; set; }

        /// <summary>打印次数</summary>
        public int PrintedCount { get; set; }

        /// <summary>单据状态</summary>
        public string DocStatus { get; set; }

        /// <summary>单据编码</summary>
        public string BillNo { get; set; }

        /// <summary>忽略校验</summary>
        public IgnoreType ValidateIgnoreType { get; set; }

        /// <summary>打印后操作次数</summary>
        public int PrintActionCount { get; set; }

        /// <summary>
        /// 是否成功获取已打印次数信息
        /// </summary>
        public bool IsSuccessGetPrintedCount { get; set; }
    }
}
