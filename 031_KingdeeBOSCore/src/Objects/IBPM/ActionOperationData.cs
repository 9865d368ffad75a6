using System;

namespace Kingdee.BOS.Core.Objects.IBPM
{
    /// <summary>
    /// Identifies an operation by FormId and either OperationId or OperationCode; KeyValues holds
    /// several keys joined with semicolons.
    /// </summary>
    [Serializable]
    public class ActionOperationData
    {
        /// <summary>
        /// 功能标识(必录)
        /// </summary>
        public string FormId { get; set; }
        /// <summary>
        /// 操作ID(操作编码和操作ID必录一个)
        /// </summary>
        public long OperationId { get; set; }
        /// <summary>
        /// 操作编码(操作编码和操作ID必录一个)
        /// </summary>
        public string OperationCode { get; set; }
        /// <summary>
        /// 使用该操作的Key集合(目前如e.g:主表为单据头,多个Key值用;分割)
        /// </summary>
        public string KeyValues { get; set; }


    }
}
