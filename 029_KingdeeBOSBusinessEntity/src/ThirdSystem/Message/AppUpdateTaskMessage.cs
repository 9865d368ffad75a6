/*
 * Describes a status change for a pushed task message: bizId and msgId identify the task, status
 * holds its new TaskMessageStatus, and AppBaseMessage supplies the shared fields.
 */
using System;
using Kingdee.BOS.BusinessEntity.ThirdSystem.Message;

namespace Kingdee.BOS.BusinessEntity.ThirdSystem.Message
{
    [Serializable]
    public class AppUpdateTaskMessage : AppBaseMessage
    {
        /// <summary>
        /// 业务ID
        /// </summary>
        public string bizId { get; set; }
        /// <summary>
        /// 任务消息ID
        /// </summary>
        public string msgId { get; set; }
        /// <summary>
        /// 任务状态
        /// </summary>
        public TaskMessageStatus status { get; set; }
    }
}
