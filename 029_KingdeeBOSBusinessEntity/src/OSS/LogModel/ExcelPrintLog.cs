/*
 * Records an Excel printing operation: the constructor passes logType to BaseLogInfo and fills in
 * the user, database, form and operation type.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.OSS.LogModel
{
    /// <summary>
    /// Excel打印日志
    /// </summary>
    [Serializable]
    public class ExcelPrintLog : BaseLogInfo
    {
        public ExcelPrintLog(long logType, long userId, string dbId, string formId, string formName, ExcelPrintOperationType operationType)
            : base(logType)
        {
            this.UserId = userId;
            // DBID is not declared here, so it is a member inherited from BaseLogInfo.
            this.DBID = dbId;
            this.FormId = formId;
            this.FormName = formName;
            this.OperationType = operationType;
        }

        public long UserId { get; set; }

        public string FormId { get; set; }

        public string FormName { get; set; }

        public ExcelPrintOperationType OperationType { get; set; }
    }
}
