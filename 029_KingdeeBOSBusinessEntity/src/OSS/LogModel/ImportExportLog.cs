/*
 * Holds one batch import or export log record. The constructor sends invokingId to BaseLogInfo and
 * sets every property, including the inherited DBID.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.OSS.LogModel
{
    /// <summary>
    /// 批量引入引出日志
    /// </summary>
    [Serializable]
    public class ImportExportLog : BaseLogInfo
    {
        /// <summary>
        /// The parameter order differs from the property order, because dbId and userId come last,
        /// after formName. Positional callers must follow the parameter order.
        /// </summary>
        public ImportExportLog(int invokingId, string opName, string opType, long totalRowCount, long operateConsume, string formId, string formName, string dbId, long userId)
            : base(invokingId)
        {
            // The operation name and type are kept as free text, not as an enum.
            this.OperateName = opName;
            this.OperateType = opType;
            this.TotalRowCount = totalRowCount;
            this.OperateConsume = operateConsume;
            this.FormId = formId;
            this.FormName = formName;
            this.DBID = dbId;
            this.UserId = userId;
        }

        public string OperateName { get; set; }

        public string OperateType { get; set; }

        public long TotalRowCount { get; set; }

        /// <summary>
        /// 耗时
        /// </summary>
        public long OperateConsume { get; set; }

        public string FormId { get; set; }

        public string FormName { get; set; }

        public long UserId { get; set; }
    }
}
