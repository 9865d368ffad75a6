using Kingdee.BOS.Cache;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.MessageCenter
{
    /// <summary>
    /// 非消息推送触发对象
    /// </summary>
    internal class NoTriggerMsgOperation
    {
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="operationId">单据操作ID</param>
        /// <param name="formId">单据标识</param>
        /// <param name="operationCode">操作代码</param>
        public NoTriggerMsgOperation(long operationId,String formId,String operationCode)
        {
            // Holds one form operation, identified by id, form key and operation code, that is not
            // to trigger message push.
            this.OperationId = operationId;
            this.FormId = formId;
            this.OperationCode = operationCode;
        }
        /// <summary>
        /// 单据操作ID
        /// </summary>
        public Int64 OperationId
        {
            get;
            set;
        }
        /// <summary>
        /// 单据标识
        /// </summary>
        public String FormId
        {
            get;
            set;
        }
        /// <summary>
        /// 操作代码
        /// </summary>
        public String OperationCode
        {
            get;
            set;
        }        
    }
}
