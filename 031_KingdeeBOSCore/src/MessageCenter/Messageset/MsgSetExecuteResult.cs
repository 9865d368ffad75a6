/*
 * Data holders for one run of a message setting: a summary plus per-receiver send details.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.MessageCenter.Messageset
{
    /// <summary>
    /// 消息配置的一次执行结果
    /// </summary>
    public class MsgSetExecuteResult
    {
        public string MsgSetId { get; set; }

        public string ObjectTypeId { get; set; }

        /// <summary>
        /// 执行状态（"0"成功）
        /// </summary>
        public string ExecuteStatus { get; set; }

        /// <summary>
        /// Execution time and executor id are stored as given. Nothing here validates or fills
        /// them.
        /// </summary>
        public DateTime ExecuteTime { get; set; }

        /// <summary>
        /// 执行人
        /// </summary>
        public long Executor { get; set; }

        public string MsgLevel { get; set; }

        public string ExecuteInfo { get; set; }

        /// <summary>
        /// 各接收人的发送明细
        /// </summary>
        public List<MsgSetExecuteRstDetail> ExecuteResultDetail { get; set; }
    }

    /// <summary>
    /// 消息配置执行结果的发送明细
    /// </summary>
    public class MsgSetExecuteRstDetail
    {
        /// <summary>
        /// Receiver id is an int here, while sender id is a long.
        /// </summary>
        public int ReceiverId { get; set; }

        public DateTime ReceiveTime { get; set; }

        public long SenderId { get; set; }

        /// <summary>
        /// 消息渠道（逗号分隔）
        /// </summary>
        public string MessageChannel { get; set; }

        public string SendStatus { get; set; }

        public string Description { get; set; }
    }
}
