/*
 * Defines three message-center log records on BaseLogInfo: a user's action on an operations
 * message, a run of the execution plan for such a message, and a bill reached through messages.
 * Each constructor only forwards invokingId, and every other field is set afterwards through its
 * property.
 */
using System;

namespace Kingdee.BOS.BusinessEntity.OSS.LogModel
{
    /// <summary>
    /// 消息中心运营消息日志（用户对一条运营消息的操作）
    /// </summary>
    [Serializable]
    public class MessageCenterYunYingInfo : BaseLogInfo
    {
        public MessageCenterYunYingInfo(long invokingId)
            : base(invokingId)
        {
        }

        public string UID { get; set; }

        public string ClientType { get; set; }

        public string EventType { get; set; }

        public string MesID { get; set; }

        public string NavUrl { get; set; }

        public string MsgSettingFID { get; set; }

        public string MsgTemplateFID { get; set; }

        public string MsgSource { get; set; }

        /// <summary>
        /// ActTime is a plain DateTime with no kind enforced here, so the caller decides whether it
        /// is local time or UTC.
        /// </summary>
        public DateTime ActTime { get; set; }
    }

    /// <summary>
    /// 消息中心运营消息执行计划日志
    /// </summary>
    [Serializable]
    public class MessageCenterYunYingExecPlanInfo : BaseLogInfo
    {
        public MessageCenterYunYingExecPlanInfo(long invokingId)
            : base(invokingId)
        {
        }

        public string UID { get; set; }

        public string MsgSettingFID { get; set; }

        public string MsgTemplateFID { get; set; }

        public DateTime ActTime { get; set; }
    }

    /// <summary>
    /// 单据到达来源日志（消息带来的单据）
    /// </summary>
    [Serializable]
    public class MessageCenterArriveSourceInfo : BaseLogInfo
    {
        public MessageCenterArriveSourceInfo(long invokingId)
            : base(invokingId)
        {
        }

        public string UID { get; set; }

        public string ClientType { get; set; }

        public string EventType { get; set; }

        /// <summary>
        /// MesIDs holds its ids in one string, and no separator or format is enforced here.
        /// </summary>
        public string MesIDs { get; set; }

        public string SourceID { get; set; }

        public string SourceNumber { get; set; }

        public string SourceName { get; set; }

        public DateTime ActTime { get; set; }
    }
}
