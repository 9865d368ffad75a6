/*
 * Logs template-print operations by user, form and template, with a run count and the elapsed
 * time.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.OSS.LogModel
{
    /// <summary>
    /// 套打操作日志
    /// </summary>
    [Serializable]
    public class NotePrintLog : BaseLogInfo
    {
        public NotePrintLog(int invokingId)
            : base(invokingId)
        {
        }

        public long UserId { get; set; }

        public string FormId { get; set; }

        public string TemplateId { get; set; }

        /// <summary>
        /// 操作类型（NotePrintBehaviorType）
        /// </summary>
        public int OperationType { get; set; }

        /// <summary>
        /// 执行次数
        /// </summary>
        public long TotalRunCnt { get; set; }

        /// <summary>
        /// 耗时
        /// </summary>
        public long ElapsedTime { get; set; }
    }
}
